/*
 * Behavior tree action that runs the interface fader toward fully shown or hidden, optionally
 * fast, and can keep the tree Running until the fade coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("Level Logic")]

public class ScreenFade : Action
{
	public bool WaitTillFinished;

	public bool FadeIn;
	public bool FastFade;

    
	private bool _finished = false;

    public override void OnStart()
    {
        // The fade starts once per task start, and each run waits for its own fade.
        _finished = false;
        StartCoroutine(Fade());
    }

    public override TaskStatus OnUpdate()
    {

        // With WaitTillFinished off, the task succeeds on its first update while the fade
        // continues.
        if (WaitTillFinished && !_finished)
            return TaskStatus.Running;
        else
            return TaskStatus.Success;
    }

    IEnumerator Fade()
    {
        // FadeIn selects a target of 1 and otherwise 0, and the coroutine sets the finished flag
        // only after the fader's coroutine returns.
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(FadeIn ? 1 : 0, 0f, FastFade, false));
        _finished = true;
    }
}
