using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class Explode : Action
{
    private EnemyExplodable _creature;

    public override void OnAwake()
    {
        _creature = Owner.GetComponent<EnemyExplodable>();
    }

    public override TaskStatus OnUpdate()
    {
        if (!_creature.Enemy.PlayerDetected) return TaskStatus.Failure;
        if (!_creature.Enemy.IsPlayerInAttackRange) return TaskStatus.Failure;

        // Detonation goes through OnDead with false; this task fails unless the player is detected
        // and in attack range.
        _creature.OnDead(false);

        return TaskStatus.Success;
    }
}
