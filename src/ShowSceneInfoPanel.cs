/*
 * Behavior tree action that opens the level info panel on start and succeeds on update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class ShowSceneInfoPanel : Action
{
    public override void OnStart()
    {
        GameManager.Interface.LevelInfoPanel.Show();
    }
    public override TaskStatus OnUpdate()
    {   

        return TaskStatus.Success;
    }
}
