/*
 * Spawn origin choices of left, center or right, with Left as the zero default.
 */
using UnityEngine;

public enum SpawnOriginPosition
{
    Left,
    Center,
    Right
}
