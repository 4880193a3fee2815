/*
 * Pins the player's local position while a shared flag is set: locking stores the current local
 * position and starts a per-frame coroutine, and unlocking clears the flag, which ends the
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("While not unlocked, Player local position wont be changed")]
[TaskCategory("Level Logic")]

public class LockLocalPosition : Action
{
    public SharedBool LockedPosition;

    public bool Lock;

    private Vector3 _initPosition;

    public override TaskStatus OnUpdate()
    {
        // Returning early when nothing changes keeps a repeated lock from starting a second
        // coroutine or replacing the stored position.
        if (Lock==LockedPosition.Value)
            return TaskStatus.Success;

        LockedPosition.Value = Lock;

        if (Lock)
        {
            _initPosition = GameManager.Player.transform.localPosition;
            StartCoroutine(LockLogic());
        }

        return TaskStatus.Success;
    }
    IEnumerator LockLogic()
    {
        while (LockedPosition.Value)
        {
            GameManager.Player.transform.localPosition = _initPosition;
            yield return null;
        }
    }
}
