/*
 * Contract for damageable objects: OnDamaged takes a DamageIndo and returns a float, OnDestroyed
 * receives the final one.
 */
using UnityEngine;

public interface IDamagable
{
    float OnDamaged(DamageIndo damage);
    void OnDestroyed(DamageIndo finalDamage);
}
