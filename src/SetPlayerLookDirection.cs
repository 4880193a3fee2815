/*
 * Behavior tree action that flips the player only when the current facing differs from
 * LookAtRight, so a repeated run does nothing.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class SetPlayerLookDirection : Action
{
    public bool LookAtRight;
    public override TaskStatus OnUpdate()
    {
        if(GameManager.Player.IsFacingRight != LookAtRight)
            GameManager.Player.FlipDirection();

        return TaskStatus.Success;
    }
}
