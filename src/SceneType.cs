/*
 * Three scene kinds, road, civil station and hostile, with Road as the zero default.
 */
using UnityEngine;

public enum SceneType
{
    Road,
    CivilStation,
    Hostile,
}
