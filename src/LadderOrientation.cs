/*
 * Ladder orientation options, with SetOne as the zero default, then left, right and central.
 */
using UnityEngine;

public enum LadderOrientation
{
    SetOne,
    PlayerAtLeft,
    PlayerAtRight,
    Central
}
