/*
 * Behavior tree action that tweens an object's x to a target's x at a fixed speed, and can hold
 * the tree Running until a timer ends, optionally earlier than the tween.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using UnityEngine;

[TaskCategory("Level Logic")]

public class TweenTo : Action {

	public bool WaitTillFinished;
    
	public SharedGameObject ToTween;
    public SharedGameObject TweenToPosition;
	public float FinishEarlier;
	private bool _finished = false;

    /// <summary>
    /// Used as a speed in units per second, for example a distance of 14 gives a 2 second tween.
    /// </summary>
    public float TimeToDistance=7;


    public override void OnStart()
    {
        float distance = Mathf.Abs(ToTween.Value.transform.position.x - TweenToPosition.Value.transform.position.x);
        float time = distance / TimeToDistance;
        ToTween.Value.transform.DOMoveX(TweenToPosition.Value.transform.position.x, time);
        StartCoroutine (TillFinished (time));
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
		// FinishEarlier shortens only the wait, for example 2 minus 0.5 lets the tree continue
		// after 1.5 seconds.
		yield return new WaitForSeconds (time - FinishEarlier);
		_finished = true;
    }
}
