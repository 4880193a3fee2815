/*
 * Lists the five zombie kinds an enemy can be, plus None for no kind.
 */
using UnityEngine;

public enum EnemyType
{
    SlowZombie,
    ArmoredZombie,
    FastZombie,
    ExplosiveZombie,
    StrongZombie,

    None
}
