/*
 * Behavior tree action that tells the camera which transform to follow, instantly or not, then
 * succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("If _followBy is null camera _followBy will be set to null")]
[TaskCategory("Level Logic")]

public class SetCameraFollowBy : Action
{
    public bool Instant;

    public SharedGameObject FollowBy;//camera will follow this 

    public bool FollowByPlayer;
   
    public override TaskStatus OnUpdate()
    {
       
        // An empty FollowBy yields null, so the camera is given no target.
        var follow = FollowBy.Value == null ? null : FollowBy.Value.transform;
        // FollowByPlayer overrides whatever FollowBy holds.
        if (FollowByPlayer)
            follow = GameManager.Player.transform;

        GameManager.Camera.SetFollowBy(follow, Instant);

        return TaskStatus.Success;
    }

    
}
