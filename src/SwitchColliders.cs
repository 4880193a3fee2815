/*
 * Behavior tree action that turns the player's colliders on or off, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class SwitchColliders : Action
{
    public bool On;
    public override TaskStatus OnUpdate()
    {

        GameManager.Player.SwitchColliders(On);   

        return TaskStatus.Success;
    }
}
