/*
 * Behavior-tree condition that succeeds only when a player is detected and the Enemy's
 * PlayerIsLost check returns true; without detection it fails before that check runs.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class IsLostOnLadder : Conditional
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
        if (!_creature.PlayerDetected) return TaskStatus.Failure;

        if (_creature.PlayerIsLost())
            return TaskStatus.Success;
        else
            return TaskStatus.Failure;
    }
}
