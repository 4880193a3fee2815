/*
 * Behavior tree action that shows or hides the player as a whole, toggling input, turning, sprite
 * alpha and the touch zone together.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class SetPlayerActive : Action
{
    /// <summary>
    /// This is static, so the last run of any instance sets it for all readers.
    /// </summary>
    public static bool PlayerIsActive = true;
    public bool Active;
    public override TaskStatus OnUpdate()
    {
        PlayerIsActive = Active;
        GameManager.Player.InputDisabled =! Active;
        GameManager.Player.TurnDisabled = !Active;
        var renderers = GameManager.Player.gameObject.GetComponentsInChildren<SpriteRenderer>();
        
        // Alpha 0 hides the sprites without disabling their objects.
        System.Array.ForEach(renderers, s => s.SetAlpha(Active ? 1 : 0));
		GameManager.Player.TouchZone.Disabled = !Active;
        return TaskStatus.Success;
    }
}
