/*
 * Behavior tree action that opens the passenger result panel when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class ShowPassangersResult : Action
{
    public override void OnStart()
    {
        GameManager.Interface.PassangersResultController.Show();
    }
}
