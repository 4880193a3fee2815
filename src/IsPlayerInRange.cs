/*
 * Behavior-tree condition that succeeds when the detected player is within Range along the x axis
 * only, ignoring vertical distance; it fails when no player is detected.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class IsPlayerInRange : Conditional
{
    public SharedFloat Range;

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
        // Draws a Scene-view debug line from enemy to player on every evaluation.
        Debug.DrawLine(_creature.transform.position, _creature.DetectedPlayer.transform.position);
        // A gap equal to Range still passes, e.g. a gap of 2.0 with Range 2.0 succeeds.
        if (Mathf.Abs(_creature.transform.position.x - _creature.DetectedPlayer.transform.position.x) > Range.Value) return TaskStatus.Failure;

        return TaskStatus.Success;
    }
}
