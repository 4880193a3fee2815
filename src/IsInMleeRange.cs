/*
 * Behavior-tree condition that succeeds while the owning Enemy reports the player inside attack
 * range; it logs an error on wake-up if no Enemy component is found.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class IsInMleeRange : Conditional
{
    private Enemy _creature;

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
        return _creature.IsPlayerInAttackRange ? TaskStatus.Success : TaskStatus.Failure;
    }
}
