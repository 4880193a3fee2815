/*
 * Behavior-tree condition that succeeds when the owning Enemy has a restriction trigger set and is
 * facing toward it. A hard restrictor qualifies in every case, and a soft one only when
 * OnlyHardRestriction is false. The facing test is done by CheckRestrictionByMovement.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class IsRestricted : Conditional
{
    private Enemy _creature;
    /// <summary>
    /// When true, soft restrictor triggers are treated as no restriction.
    /// </summary>
    public bool OnlyHardRestriction;

    public override void OnAwake()
    {
        _creature = Owner.GetComponent<Enemy>();
        if (_creature == null)
        {
            Debug.LogError(FriendlyName + " caused: Behavior not found Enemy script in parent");
        }
    }

    public override TaskStatus OnUpdate()
    {
        // Without a current trigger there is nothing to restrict the enemy.
        if (_creature.RestrictionTrigger == null) return TaskStatus.Failure;

        var targetIsRestricted = _creature.RestrictionTrigger.Type == EventTriggerType.EnemyHardRestrictor;
        if (!OnlyHardRestriction && !targetIsRestricted)
        {
            targetIsRestricted = _creature.RestrictionTrigger.Type == EventTriggerType.EnemySoftRestrictor;
        }

        return (targetIsRestricted && CheckRestrictionByMovement()) ? TaskStatus.Success : TaskStatus.Failure;
    }

    private bool CheckRestrictionByMovement()
    {
        var restrictionZonePositionX = _creature.RestrictionTrigger.transform.position.x;
        // Positive when the trigger's transform is to the right, e.g. trigger at x 10 and enemy at
        // x 7 gives 3; a gap of exactly 0 counts as left.
        var restrictionZoneDistanceX = restrictionZonePositionX - _creature.transform.position.x;

        var restrictionIsRight = restrictionZoneDistanceX > 0;

        // Restricted when facing the zone: right toward a zone on the right, or left toward a zone
        // on the left.
        return _creature.IsFacingRight == restrictionIsRight;
    }
}
