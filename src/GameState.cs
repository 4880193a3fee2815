/*
 * Two game states, gameplay or paused; Gameplay is the zero default.
 */
using UnityEngine;

public enum GameState
{
    Gameplay,
    Pause
}
