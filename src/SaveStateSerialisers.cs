/*
 * Serializable records of saved state, one for dynamic scene objects with transform, interaction,
 * destructible and trigger flags, and one for enemies with type, position, spawn, facing, health,
 * detection and death state.
 */
using UnityEngine;

[System.Serializable]
public class DynamicObjectSaveState
{
    public string Name;
    public Vector3 Position;
    public Vector3 Rotation;

    public bool InteractedListener;
    public int InteractedListenerKey;
    public bool DisabledInteractive;

    public bool Destructible;
    public bool DestructibleDestroyed;
    public Vector2 DestructibleForce;

    public bool DisabledEventTrigger;
}

[System.Serializable]
public class EnemySaveState
{
    public string Name;
    public EnemyType Type;
    public Vector3 Position;
    public bool Spawned;
    public string DeadAnimation;
    public bool IsFacingRight;
    public float Health;
    public bool PlayerDetected;
    public bool IsDead;
}
