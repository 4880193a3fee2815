/*
 * Task kinds Return, Idle, Walk and Roar; Return is the zero default.
 */
using UnityEngine;

public enum TaskType
{
    Return,
    Idle,
    Walk,
    Roar
}
