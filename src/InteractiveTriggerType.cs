/*
 * Interactive trigger modes; Repetitive comes first, so it is the zero default.
 */
using UnityEngine;

public enum InteractiveTriggerType
{
    Repetitive,
    DisableOnInteract,
    DestroyOnInteract,
    Disabled
  
}
