/*
 * Behavior tree action that puts the player on the "ObstacleIgnore" layer when On is set,
 * otherwise on "Player".
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class PlayerObstacleIgnore : Action
{
	public bool On;

	public override TaskStatus OnUpdate()
	{
		GameManager.Player.gameObject.layer = LayerMask.NameToLayer(On?"ObstacleIgnore":"Player");
		return TaskStatus.Success;
	}
}
