/*
 * A breakable object that takes damage in one of two ways: through a Damagable registered with its
 * Health, or, in Listener mode, by breaking only when its InteractiveTriggerListener is notified.
 * Collisions turn the distance it has moved into damage, which is applied to both it and what it
 * hits; after Throw, any hit on a non-player deals a fixed amount. DestroyDestructable detaches
 * the Partickles sprites as loose physics pieces, explodes an attached Explodable, and strips
 * renderers, colliders, children and the rigidbody. Destruct wraps that with camera shake, a sound
 * and notification of the object's own listeners.
 */
using System;
using System.Linq;
using UnityEngine;
using SpriteColorFX;
using UnityQuery;

public class DestroyableObstackle : MonoBehaviour, IDamagable
{
   public bool Listener;
   public bool Destroyed { get; private set; }
   public float Health = 30;
   public float DamagePerMass = 20;
   public Vector2 ListenerDestructionForce;
   public SpriteRenderer[] Partickles;

   public bool OnlyMleeEffected;
   public bool OnlyBulletEffected;

   public Sound DestroySound;
   public Sound DamagedSound;

   InteractiveTriggerListener _trigger;
   Damagable _damagable;
   Explodable _explodable;
   SpriteRenderer _renderer;
   Rigidbody2D _body;
   Vector2 _latestPos;
   bool _throwed;
   /// <summary>
   /// Only Destruct sets this to false. Because DestroyDestructable passes it to Explode, a call to
   /// DestroyDestructable that does not go through Destruct explodes with true.
   /// </summary>
   bool _loadedState = true;

   /// <summary>
   /// The body is found lazily and cached. Once DestroyDestructable destroys it, this returns null,
   /// and OnCollisionEnter2D uses that to stop.
   /// </summary>
   Rigidbody2D RigidBody
   {
      get
      {
         if(_body == null)
            _body = GetComponent<Rigidbody2D>();

         return _body;
      }
   }

   void Awake()
   {
      _explodable = GetComponent<Explodable>();
      
      if(!Listener)
      {
         // Damagable.Register accepts only the first call per object, so Health here becomes the
         // starting health.
         _damagable = Damagable.Register(gameObject, Health);
      }
      else
      {
         _trigger = gameObject.InteractiveTriggerListener(false);   
      }

      _latestPos = transform.position;

      var item = GetComponent<Item>();
      _renderer = GetComponentInChildren<SpriteRenderer>();
      // Objects with an Explodable move to the BulletCollision layer. Coolers move, along with
      // their renderer's object, to a layer that ignores both characters and bullets.
      if(_explodable != null)
      {
         gameObject.layer = LayerMask.NameToLayer("BulletCollision");
         _explodable.IsBarrel = true;
      }
      else if(item != null && item.ItemType == ItemType.Cooler)
      {
         gameObject.layer = LayerMask.NameToLayer("NoCharsAndBulletsCollision");
         _renderer.gameObject.layer = LayerMask.NameToLayer("NoCharsAndBulletsCollision");
      }

      // The pieces start hidden, on a layer that ignores characters and drawn at sortingOrder 2;
      // they are shown only when the object is destroyed.
      for (int i = 0; i < Partickles.Length; i++)
      {
         var particle = Partickles[i];
         particle.gameObject.layer = LayerMask.NameToLayer("NoCharsCollision");
         particle.sortingOrder = 2;
         particle.gameObject.SetActive(false);
      }
   }

   void OnEnable()
   {
      if(!Listener)
         return;
      
      _trigger.Notified += TriggerOnNotified;
   }

   void OnDisable()
   {
      if(!Listener)
         return;
      
      _trigger.Notified -= TriggerOnNotified;
   }

   void TriggerOnNotified(int i, bool loaded)
   {
      // A notified listener breaks with zero as the point and the configured
      // ListenerDestructionForce.
      Destruct(Vector2.zero, ListenerDestructionForce);
   }

   void Destruct(Vector2 point, Vector2 force)
   {
      // Both OnDestroyed and a listener notification lead here, and the Destroyed flag makes the
      // destruction run only once.
      if(Destroyed)
         return;



      GameManager.Camera.Shake(0.1f, 0.1f);
      
      _loadedState = false;
      DestroyDestructable(point, force);

      GameManager.Audio.Play3D(DestroySound, transform.position);
      // Notifying its own listeners lets destruction chain: a listener obstacle that gets this
      // notification breaks and notifies in turn.
      gameObject.NotifyListeners();
   }

   public void DestroyDestructable(Vector2 point, Vector2 force)
   {
      Destroyed = true;
      ListenerDestructionForce = force;
      for (int i = 0; i < Partickles.Length; i++)
      {
         var particle = Partickles[i];
         particle.gameObject.SetActive(true);
         // Each piece is unparented before the child loop below destroys every remaining child, so
         // the pieces survive as free objects.
         particle.transform.parent = null;
         var coll = particle.gameObject.AddComponent<PartialCollision>();
         coll.FallChance = 0.7f;
         var body = particle.gameObject.AddComponent<Rigidbody2D>();
         body.AddForce(force, ForceMode2D.Impulse);
         // The spin is the opposite of the body's angular velocity, clamped to ±50; for example,
         // 120 gives a torque of -50. This reads the body before it is destroyed at the end of the
         // method.
         if(RigidBody != null)
            body.AddTorque(-Mathf.Clamp(RigidBody.angularVelocity, -50, 50));

         particle.GetComponent<Collider2D>().enabled = true;
      }
      
      DisableItem();

      if(_explodable != null)
      {
         _explodable.Explode(_loadedState);
      }

      var interactive = GetComponent<Interactive>();
      if(interactive != null)
         Destroy(interactive);

      var outline = GetComponentInChildren<SpriteColorOutline>();
      if(outline != null)
         Destroy(outline);

      if(_renderer != null)
         Destroy(_renderer);

      var spriteRenderer = GetComponent<SpriteRenderer>();
      if(spriteRenderer != null)
         Destroy(spriteRenderer);

      Array.ForEach(GetComponents<Collider2D>(), Destroy);

      foreach(Transform tr in transform)
      {
         Destroy(tr.gameObject);
      }

      Destroy(RigidBody);
   }

   void OnCollisionEnter2D(Collision2D collision)
   {
      if(collision == null || collision.gameObject == null || RigidBody == null)
         return;
      
      // distance is the movement since the last collision. OnCollisionStay2D resets the stored
      // position, so only a fresh impact after real travel counts.
      Vector2 current = transform.position;
      var distance = _latestPos - current;
      _latestPos = current;
      
      
      float amount;
      if(!_throwed)
      {
         if(distance.magnitude < 1)
            return;

         // Example: DamagePerMass 20, mass 2 and a move of 1.5 give 20 × 2 × 1.5 = 60. Any move
         // under 1 deals nothing.
         amount = DamagePerMass * RigidBody.mass * distance.magnitude;
      }
      else
      {
         // A thrown object never hurts the player, and it deals a fixed amount as if it had moved
         // 5 units; with DamagePerMass 20 and mass 1 that is 100.
         if(collision.gameObject.CompareTag("Player"))
            return;

         amount = DamagePerMass * RigidBody.mass * 5;
      }


      var point = collision.collider.bounds.ClosestPoint(transform.position);
      // The knockback force is the velocity divided by the mass.
      var force = RigidBody.velocity / RigidBody.mass;
      var hitDamagable = collision.transform.GetComponent<Damagable>();
      if(hitDamagable != null)
         hitDamagable.TakeDamage(new DamageIndo(amount, point, force, DamageType.Hit, collision.collider));

      var isGlass = collision.gameObject.name.Contains("Glass");
      // _damagable is null in Listener mode: a listener breaks only when notified.
      if(_damagable != null)
         _damagable.TakeDamage(new DamageIndo(amount, isGlass ? -point : point, force, DamageType.Hit, collision.collider));

      // Every collision that reaches this point casts a sound with range 4.
      var caster = gameObject.GetOrAddComponent<SoundCaster>();
      caster.Range = 4;
      caster.CastSound();
   }

   void OnCollisionStay2D(Collision2D coll)
   {
      ResetPosition();
   }

   public void ResetPosition()
   {
      _latestPos = transform.position;
   }

   public void Throw()
   {
      // Throwing clears the bullet-only restriction, so later hits of every type can damage the
      // object.
      OnlyBulletEffected = false;
      // Facing right gives an impulse of (25, 7), an offset of 0.3 and a torque of -30; facing
      // left mirrors all three.
      var impulseX = GameManager.Player.IsFacingRight ? 25 : -25;
      var offsetX = GameManager.Player.IsFacingRight ? 0.3f : -0.3f;
      var torque = GameManager.Player.IsFacingRight ? -30 : 30;
      
      DisableItem();
      transform.position = transform.position.OffsetX(offsetX);
      _throwed = true;
      gameObject.layer = LayerMask.NameToLayer("CharsCollision");

      // Only colliders on active objects move to the CharsCollision layer; inactive ones, such as
      // the hidden pieces, keep their layer.
      Array.ForEach(GetComponentsInChildren<Collider2D>(), c =>
      {
         if(c.gameObject.activeSelf)
            c.gameObject.layer = LayerMask.NameToLayer("CharsCollision");
      });

      // The stored position is reset after the sideways offset, so the offset does not count as
      // travel.
      ResetPosition();

      RigidBody.AddForce(new Vector2(impulseX, 7), ForceMode2D.Impulse);
      RigidBody.AddTorque(torque);
   }

   /// <summary>
   /// Returns the multiplier Damagable applies. Explosion returns 20 before the melee-only and
   /// bullet-only checks, so it affects every obstacle. A filtered-out type returns 0 with no
   /// sound. On an explodable object, any hit that passes starts its delayed explosion.
   /// </summary>
   public float OnDamaged(DamageIndo damage)
   {
      if(damage.Type == DamageType.Explosion)
         return 20;

      if(OnlyMleeEffected && damage.Type != DamageType.Mlee)
         return 0;

      if(OnlyBulletEffected && damage.Type != DamageType.Bullet)
         return 0;

      if(DamagedSound.IsNotEmpty())
         GameManager.Audio.Play3D(DamagedSound, transform.position);

      if(_explodable != null)
      {
         _explodable.StartDelayedExplode();
         DisableItem();
      }

      return 1f;
   }

   public void OnDestroyed(DamageIndo damage)
   {
      Destruct(damage.Point, damage.Force);
   }

   /// <summary>
   /// Removes the Item component and disables the trigger of any Interactive component, so the
   /// object can no longer be picked up or used.
   /// </summary>
   void DisableItem()
   {
      var item = GetComponent<Item>();
      if(item != null)
         Destroy(item);

      var interactive = GetComponent<Interactive>();
      if(interactive != null)
         interactive.Trigger.Disable();
   }
}
