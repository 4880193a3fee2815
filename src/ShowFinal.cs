/*
 * Behavior tree action that spawns the final screen prefab and fades its CanvasGroup in through a
 * coroutine.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class ShowFinal : Action
{
	public override void OnStart()
	{
		
	    var go = GameObject.Instantiate(GameManager.Interface.References.FinalGO);
	    var group = go.GetComponent<CanvasGroup>();

	    StartCoroutine(MyUI.FadeCanvas(group, true, fade: true));


	}
}
