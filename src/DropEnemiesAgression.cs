/*
 * Behavior tree action that finds each Enemy under the current scene's enemy holder, turns off its
 * player detection, and then succeeds at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class DropEnemiesAgression : Action
{
    public override TaskStatus OnUpdate()
    {
        var enemies = GameManager.CurrentScene.EnemiesHolder.GetComponentsInChildren<Enemy>();
        System.Array.ForEach(enemies, e =>
        {
            if (e == null)
                return;
            e.DisablePlayerDetection(true);
        });

        return TaskStatus.Success;
    }
}
