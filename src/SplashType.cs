/*
 * Two splash kinds, one for hitting walls and one for hitting enemies.
 */
using UnityEngine;

public enum SplashType
{
    SplashWall,
    SplashEnemy
}
