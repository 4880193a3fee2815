/*
 * Behavior tree action that tweens an object along x by a fixed offset over a set time with
 * circular ease, and can keep the tree Running until that time passes.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using UnityEngine;

[TaskCategory("Level Logic")]

public class TweenToOffset : Action {

	public bool WaitTillFinished;
    
	public SharedGameObject ToTween;

    public float OffsetX;
    public float TimeToTween;
    
	private bool _finished = false;


    public override void OnStart()
    {
        // The destination is the current x plus OffsetX, measured when the task starts.
        ToTween.Value.transform.DOMoveX(ToTween.Value.transform.position.x + OffsetX, TimeToTween).SetEase(Ease.InOutCirc);
        StartCoroutine (TillFinished (TimeToTween));
    }

    public override TaskStatus OnUpdate()
    {
    
		if (WaitTillFinished && !_finished)
			return TaskStatus.Running;
		else
			return TaskStatus.Success;
    }

    IEnumerator TillFinished(float time)
    {
		// The wait uses the same duration as the tween, so the finished flag is set as the tween
		// ends.
		yield return new WaitForSeconds (time);
		_finished = true;
    }
}
