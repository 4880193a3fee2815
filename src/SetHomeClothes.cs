/*
 * Behavior tree action that switches the player's "HomeClothes" animator layer fully on or off
 * through its weight.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]
public class SetHomeClothes : Action
{
    public bool ClothesOn;

    public override TaskStatus OnUpdate()
    {
      

        var layerIndex = GameManager.Player.Animator.GetLayerIndex("HomeClothes");
        // A weight of 1 applies the layer completely and 0 removes its effect.
        GameManager.Player.Animator.SetLayerWeight(layerIndex, ClothesOn ? 1 : 0);
        return TaskStatus.Success;
    }
}
