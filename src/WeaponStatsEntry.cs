/*
 * Weapon settings stored as an asset, grouping general, melee and shooting values such as range,
 * damage ranges, clip size, piercing, knockback wave size and camera shake.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu lets instances be created from Unity's Assets Create menu.
/// </summary>
[CreateAssetMenu]
[System.Serializable]
public class WeaponStatsEntry : ScriptableObject
{
    public string Name;
    public bool Automatic;

    [Space]
    public ItemType AmmoType;
    public float AttackRange = 8f;
    public float AttackTime=0.2f; //time to finish 1 attack
    [Separator("Melee")]
    public float MinMleeDamage = 10f;
    public float MaxMleeDamage = 20f;

    [Space]
    public float SuperhitChargeTime = 1.5f;
    public float SuperhitDamageRaito = 3f;
    
    [Separator("Shooting")]
    public float MinDamage = 10f;
    public float MaxDamage = 30f;
    
    [Space]
    public int BulletsPerShoot = 1;
    public float SpreadingOffset = 10f; //in angles
    public int ClipSize = 4;
    public float ReloadAnimationSpeed = 1f;
    public float PierceChance = 0.1f;
    public float PiercedDamageRate = .5f;

    [Space]
    public float WaveForceHeight = 2f;
    public float WaveForveWidth = 5f;

    [Space]
    public float ShakeBounds = 0.1f;
    public float ShakeTime = 0.1f;
  
}
