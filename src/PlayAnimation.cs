/*
 * Behavior tree action that plays a named animation through the AnimationListener found under a
 * shared object, succeeding immediately.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class PlayAnimation : Action
{
    public SharedGameObject GOWithAnimator;
    public string AnimationName;

    private AnimationListener _animationListener;

    public override void OnAwake()
    {       
    }


    public override TaskStatus OnUpdate()
    {
        // The listener is looked up on every update, so a changed GOWithAnimator value takes
        // effect.
        _animationListener = GOWithAnimator.Value.GetComponentInChildren<AnimationListener>();
        _animationListener.PlayAnimation(AnimationName);
        return TaskStatus.Success;
    }
}
