/*
 * Behavior tree action that moves the player's child sprite renderers to another sorting layer,
 * then succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class ChangeSortingLayer : Action
{
    public PlayerSortingLayer SortingLayer;

    public override TaskStatus OnUpdate()
    {
        var renderers = GameManager.Player.GetComponentsInChildren<SpriteRenderer>();
        // The enum member's name is used as the layer name, so member names must match sorting
        // layers defined in the project.
        System.Array.ForEach(renderers, r => r.sortingLayerName = SortingLayer.ToString());

        return TaskStatus.Success;
    }
}
