/*
 * Behavior-tree action that first turns the owning Enemy toward the detected player's x, then
 * starts its jump attack; it fails when no player is detected.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class Jump : Action
{
    private Enemy _creature;

    public override void OnAwake()
    {
        _creature = Owner.GetComponent<Enemy>();
    }

    public override TaskStatus OnUpdate()
    {
        if (!_creature.PlayerDetected) return TaskStatus.Failure;

        _creature.LookAtPoint(_creature.DetectedPlayer.transform.position.x);
        _creature.Jumper.PlayJumpAttack();

        return TaskStatus.Success;
    }
}
