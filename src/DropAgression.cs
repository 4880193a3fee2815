/*
 * Behavior-tree action that clears the owning Enemy's detected player and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Resets the value of Detected Player to null")]
public class DropAgression : BehaviorDesigner.Runtime.Tasks.Action
{
    private Enemy _current;

    public override void OnAwake()
    {
        _current = Owner.GetComponent<Enemy>();
    }

    public override TaskStatus OnUpdate()
    {
        _current.DetectedPlayer = null;
        return TaskStatus.Success;
    }
}
