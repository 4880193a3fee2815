/*
 * Behavior-tree action that makes an explodable enemy call its OnDead(false) once a player is
 * detected and within attack range, and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class Explode : Action
{
    private EnemyExplodable _explodable;

    public override void OnAwake()
    {
        _explodable = Owner.GetComponent<EnemyExplodable>();
    }

    public override TaskStatus OnUpdate()
    {
        if (!_explodable.Enemy.PlayerDetected) return TaskStatus.Failure;
        if (!_explodable.Enemy.IsPlayerInAttackRange) return TaskStatus.Failure;

        _explodable.OnDead(false);

        return TaskStatus.Success;
    }
}
