/*
 * Behavior-tree action that runs the owning Enemy horizontally toward the detected player and
 * stops once the x gap is within a slightly randomized attack range.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class ChasePlayer : Action
{
    public SharedFloat AttackRange;

    private Enemy _creature;

    public override void OnAwake()
    {
        _creature = Owner.GetComponent<Enemy>();
        // Lowers the range by up to 0.2 at random, e.g. 1.5 becomes a value between 1.3 and 1.5.
        AttackRange.Value = Random.Range(AttackRange.Value - 0.2f, AttackRange.Value);
    }

    public override TaskStatus OnUpdate()
    {
        // Speed is zeroed first, so failing or already being in range leaves the enemy standing.
        _creature.CurrentSpeed = 0;
        if (_creature.Stunned) return TaskStatus.Failure;
        if (!_creature.PlayerDetected) return TaskStatus.Failure;

        float playerDistanceX = _creature.DetectedPlayer.transform.position.x - transform.position.x;
        if (Mathf.Abs(playerDistanceX) > AttackRange.Value)
        {
            _creature.CurrentSpeed = playerDistanceX > 0 ? _creature.RunSpeed : _creature.RunSpeed * -1;
        }

        return TaskStatus.Success;
    }
}
