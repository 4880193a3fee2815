/*
 * Sight directions right or left, plus Random; Right is the zero default.
 */
using UnityEngine;

public enum SightOrientation
{
    Right,
    Left,
    Random
}
