/*
 * Trigger timing options OnEnter, OnStay and OnExit, with OnEnter as the zero default.
 */
using UnityEngine;

public enum TriggerType
{
    OnEnter,
    OnStay,
    OnExit
}
