/*
 * Behavior tree action that sets both the player's input lock and turning lock to the inverse of
 * Enabled, then succeeds immediately.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class ChangePlayerInputState : Action
{
    public bool Enabled;

    public override TaskStatus OnUpdate()
    {
        GameManager.Player.InputDisabled = !Enabled;
        GameManager.Player.TurnDisabled = !Enabled;

        return TaskStatus.Success;
    }
}
