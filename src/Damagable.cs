/*
 * DamageIndo carries one hit's amount, point, force, type and collider; Damagable holds a Health
 * value and applies such hits to it. TakeDamage scales the amount by a multiplier from an
 * IDamagable on the same object. When health reaches zero it calls that component's OnDestroyed
 * once. Register sets the starting health and is accepted only once per component.
 */
using System;
using System.Linq;
using UnityEngine;

public struct DamageIndo
{
   public readonly float Amount;
   public readonly Vector2 Point;
   public readonly Vector2 Force;
   public readonly DamageType Type;
   public readonly Collider2D Collider;
   public bool IsHeadshot
   {
      get
      {
         // Only Hit damage can be a headshot, and checking it reads Collider.name, so a Hit built
         // with a null collider fails here.
         return Type == DamageType.Hit && 
                Collider.name.Contains("Head");
      }
   }

   public DamageIndo(float amount, Vector2 point, Vector2 force, DamageType type, Collider2D collider)
   {
      Amount = amount;
      Point = point;
      Force = force;
      Type = type;
      Collider = collider;
   }
}

[DisallowMultipleComponent]
public class Damagable : MonoBehaviour
{
   public bool IgnoreBullets;

   IDamagable _damagable;
   bool _registred;
   bool _destroyed;
   
   public float Health { get; set; }

   void Start()
   {
      _damagable = GetComponent<IDamagable>();
   }

   public void TakeDamage(DamageIndo damage)
   {
      if(_destroyed)
         return;

      // _damagable is looked up in Start, so a hit arriving before Start uses a multiplier of 1;
      // for example, an explosion multiplier of 20 turns an amount of 10 into 200, which the clamp
      // then brings to 0.
      var multiplier = _damagable == null ? 1 : _damagable.OnDamaged(damage);

      Health -= damage.Amount * multiplier;
      // Health is kept within 0 to 100 after every hit, even a zero-damage one, so a Register
      // value above 100 drops to 100 at the first hit.
      Health = Mathf.Clamp(Health, 0, 100);

      // _destroyed is set before OnDestroyed runs, so a TakeDamage that arrives during or after
      // destruction returns early. Without an IDamagable, health can sit at zero and nothing is
      // destroyed.
      if(Mathf.Approximately(Health, 0) && _damagable != null)
      {
         _destroyed = true;
         _damagable.OnDestroyed(damage);
      }
   }

   public void Register(float health, bool dynamicLayer = false)
   {
      if(_registred)
      {
         Debug.LogError(name +  " caused: Register called few times on the same object", this);
         return;
      }

      _registred = true;
      Health = health;
   }

   /// <summary>
   /// Adds a Damagable to the object if it has none, then registers it with the given health.
   /// </summary>
   public static Damagable Register(GameObject go, float health)
   {
      var dam = go.GetOrAddComponent<Damagable>();
      dam.Register(health);

      return dam;
   }
}
