/*
 * Names the kinds of event a trigger can carry, with None as the zero default.
 */
using UnityEngine;

public enum EventTriggerType
{
    None,
    NoMovement,
    Dead,
    Savegame,
    EnemySoftRestrictor,
    EnemyHardRestrictor,
    Stairs,
    Ladder,
    Notificator
}
