/*
 * Behavior tree action that reparents Child under Parent, or detaches it to the scene root when
 * Parent is null.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("If Parent is null, child parent will be set to null")]
[TaskCategory("Level Logic")]

public class SetParent : Action
{
    public Transform Child;
    public Transform Parent;

    public override TaskStatus OnUpdate()
    {
        // A missing Child is logged with the task's name and makes the task fail instead of
        // succeed.
        if (Child == null)
        {
            Debug.LogError(FriendlyName + " caused: Child is empty in SetParent Action");
            return TaskStatus.Failure;
        }

        Child.parent = Parent;

        return TaskStatus.Success;
    }
}
