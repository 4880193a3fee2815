/*
 * Behavior-tree action that plays the owning Enemy's attack only while a player is detected and
 * inside attack range, and fails otherwise so the tree can take another branch.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskDescription("Perform attack if ready or waits ")]
public class Attack : BehaviorDesigner.Runtime.Tasks.Action
{
    private Enemy _creature;

    public override void OnAwake()
    {
        _creature = Owner.GetComponent<Enemy>();
    }

    public override TaskStatus OnUpdate()
    {
        if (!_creature.PlayerDetected) return TaskStatus.Failure;
        if (!_creature.IsPlayerInAttackRange) return TaskStatus.Failure;

        _creature.PlayAttack();
        return TaskStatus.Success;
    }
}
