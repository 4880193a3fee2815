/*
 * Implements a held firearm that also makes melee attacks. It keeps a clip count against the
 * shared inventory, fires hitscan pellets with raycasts, and pushes or damages what sits in front
 * of the player. Each frame Update turns the aim transform and snaps the pixel-rotation children
 * to 6-degree steps, except while the weapon lies on the ground. Reload only switches on
 * IsReloading, which starts the player's reload animation. ApplyAmmoInsert or FillClip then moves
 * rounds from inventory into the clip. MeleeAttack runs a charge coroutine that sets
 * _superhitCharged, which InflictMeleeDamage later reads. Shoot and Reload share two empty-clip
 * flags that limit how often the empty popup appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DeadcowBox;
using I2.Loc;
using PixelArtRotation;
using UnityEngine;
using UnityEngine.Serialization;

public class Weapon : Item
{
    /// <summary>
    /// Stats is also reached by every WeaponMod child, which multiplies its fields in place, so
    /// spread, reload speed and pierce values read here already include active mods.
    /// </summary>
    [DisplayInspector(false)]
    [MustBeAssigned, Separator("Weapon Stats")]
    public WeaponStatsEntry Stats;

    /// <summary>
    /// Shoot plays this sound with a random pitch between 0.9 and 1.
    /// </summary>
    [Space(20)]
    public Sound ShootSounds;
    /// <summary>
    /// InflictMeleeDamage plays this when at least one hit landed. Otherwise it plays
    /// EmptyKickSounds, or the heavy swoosh after a charged superhit.
    /// </summary>
    public Sound MleeKickSounds;
    public Sound EmptyKickSounds;
    /// <summary>
    /// Played by Reload only when the inventory holds no ammo and one of the empty flags is still
    /// set.
    /// </summary>
    public Sound EmptySound;
    public Sound EquipSound;

    [Space]
    public Sound ReloadInsertSounds;
    public Sound ReloadBeforeInsertSounds;
    public Sound ReloadAfterInsertSounds;

    /// <summary>
    /// Optional. When it is null, SetTurn only updates the animator and leaves the sprites alone.
    /// </summary>
    [SerializeField]
    private SpriteRenderer _turnBasedSprite;

    [SerializeField]
    private Sprite _turnSprite;

    [SerializeField]
    private Sprite _turnDownSprite;

    [SerializeField]
    private Sprite _turnUpSprite;

    /// <summary>
    /// Raycasts and the shot light start here, while the visible line trail starts at _barrelPoint.
    /// </summary>
    [Space]
    [SerializeField]
    [MustBeAssigned]
    [Tooltip("Point where the bullet comes from. Keep it closer to hero")]
    [FormerlySerializedAs("ShootPoint")]
    private Transform _shootPoint;

    [Tooltip("Point where the bulet comes visually. Used to draw line trails")]
    [MustBeAssigned]
    [FormerlySerializedAs("BarrelPoint")]
    [SerializeField]
    private Transform _barrelPoint;

    [Tooltip("Point where shell spawned")]
    [SerializeField]
    [FormerlySerializedAs("ShellSpawnPoint")]
    [MustBeAssigned]
    private Transform _shellSpawnPoint;

    /// <summary>
    /// Each frame Rotate sets this transform's rotation to the hand's aim angle around the Z axis.
    /// </summary>
    [SerializeField]
    [MustBeAssigned]
    [Space]
    private Transform _rotate;

    /// <summary>
    /// The clip lengths serve only as timings in ChargeMeleeAttack. The start clip bounds the
    /// charge wait, and half the end clip is the recovery wait.
    /// </summary>
    [SerializeField]
    [MustBeAssigned]
    [Space]
    private AnimationClip _meleeStartClip;

    [SerializeField]
    [MustBeAssigned]
    private AnimationClip _meleeEndClip;

    [MustBeAssigned]
    public GameObject Shell;

    private PixelRotation[] _pixelatedRotations;
    private Animator _animator;
    private SoundCaster _soundCaster;
    private bool _isReloading;
    private WeaponMod[] _modifications;
    /// <summary>
    /// Awake builds these state hashes from Stats.Name, for example "Melee Pistol Hit", so the
    /// player's animator must contain states with exactly those names.
    /// </summary>
    private int _meleStartAnimation;
    private int _meleHitAnimation;
    private int _meleSuperhitAnimation;
    /// <summary>
    /// These one-shot flags are set by Shoot and cleared by Reload, so the empty sound and popup
    /// show once per trigger press instead of on every frame the trigger is held.
    /// </summary>
    private bool _showEmptyOnFirstShoot;
    private bool _showEmptyOnEmptyClip;
    /// <summary>
    /// This handle lets MeleeAttack stop a charge that is still running before it starts a new one.
    /// </summary>
    private Coroutine _chargeMeleeCoroutine;
    /// <summary>
    /// ChargeMeleeAttack sets this when charging ends. InflictMeleeDamage reads it to pick the
    /// damage multiplier and the miss sound.
    /// </summary>
    private bool _superhitCharged;

    [Space(20)]
    public float MleeHitForce = 20;

    public float ShootWaveForce = 10;

    /// <summary>
    /// This is both the overlap-circle radius and the divisor in the melee falloff, so a hit at
    /// this distance gets a force factor of 0.
    /// </summary>
    [SerializeField]
    private float _mleeForceRadius = .8f;

    [SerializeField]
    private float _mleePointYOffset = 0.1f;

    [SerializeField]
    private float _mleePointXOffset = 0.1f;

    /// <summary>
    /// Before the push direction is computed, the melee target point is moved this far toward the
    /// facing side, so the push comes from the front of the target.
    /// </summary>
    [SerializeField]
    private float _mleeImpulsXOffset = 0.8f;

    /// <summary>
    /// This counter is static, so every Weapon instance shares it. Shoot raises it once per trigger
    /// pull, not once per pellet.
    /// </summary>
    private static int _shootsCount = 0;

    /// <summary>
    /// Amount of bullets in clip
    /// </summary>
    public int Ammos { get; protected set; }

    public bool IsFull
    {
        // Full once the clip holds the upgraded size; a clip loaded above it (e.g. after its clip
        // mod is gone) counts as full too, so Reload does not start.
        get { return Ammos >= ActualClipSize; }
    }

    /// <summary>
    /// The setter does its work only on a real change. Turning it on plays "Reload &lt;Name&gt;" at
    /// the stat's speed, and turning it off resets the animator speed to 1.
    /// </summary>
    public bool IsReloading
    {
        get { return _isReloading; }
        set
        {
            // Without this guard, setting true again would restart the reload animation from the
            // beginning.
            if (_isReloading == value)
            {
                return;
            }
            _isReloading = value;
            if (value)
            {
                GameManager.Player.Animator.Play("Reload " + Stats.Name);
                GameManager.Player.Animator.speed = Stats.ReloadAnimationSpeed;
            }
            else
            {
                GameManager.Player.Animator.speed = 1f;
            }
            // The interrupt flag is the inverse of the new value. Starting a reload clears it, and
            // stopping one sets it so the animator leaves the reload state.
            GameManager.Player.Animator.SetBool(GameManager.AnimHash.ReloadInterruptedBool, !value);
        }
    }

    public bool IsInMelee { get; private set; }

    public Transform BarrelPoint
    {
        get { return _barrelPoint; }
    }

    /// <summary>
    /// The clip mod adds 2 rounds only for pistols and shotguns. For example, a shotgun with
    /// ClipSize 6 and a ModShotgunClip in the inventory holds 8.
    /// </summary>
    public int ActualClipSize
    {
        get
        {
            var clipUpgraded = ItemType == ItemType.Pistol && GameManager.Items.Have(ItemType.ModPistolClip) > 0 ||
                ItemType == ItemType.Shotgun && GameManager.Items.Have(ItemType.ModShotgunClip) > 0;
            return clipUpgraded ? Stats.ClipSize + 2 : Stats.ClipSize;
        }
    }

    /// <summary>
    /// OnAwake runs first. Stats must already be assigned here, because the melee hashes are built
    /// from its Name.
    /// </summary>
    void Awake()
    {
        OnAwake();
        _animator = GetComponentInChildren<Animator>();
        _soundCaster = GetComponent<SoundCaster>();
        _pixelatedRotations = GetComponentsInChildren<PixelRotation>();
        _meleStartAnimation = Animator.StringToHash("Melee " + Stats.Name + " Start");
        _meleHitAnimation = Animator.StringToHash("Melee " + Stats.Name + " Hit");
        _meleSuperhitAnimation = Animator.StringToHash("Melee " + Stats.Name + " Superhit");
        Ammos = 0;
        _modifications = GetComponentsInChildren<WeaponMod>();
    }

    void Update()
    {
        Rotate();
    }

    /// <summary>
    /// Returns the snapped angle of the first pixel-rotation child, or 0 when there is none.
    /// WeaponMod uses it to aim the drawn laser line.
    /// </summary>
    public int PixelatedRotationAngle
    {
        get
        {
            return _pixelatedRotations != null && _pixelatedRotations.Length > 0 && _pixelatedRotations[0] != null ? _pixelatedRotations[0].Angle : 0;
        }
    }

    /// <summary>
    /// A weapon lying on the ground keeps whatever rotation it had, because neither the pixel
    /// children nor _rotate are updated.
    /// </summary>
    void Rotate()
    {
        if (State == ItemState.OnGround)
        {
            return;
        }
        RotatePixelated();
        _rotate.rotation = Quaternion.AngleAxis(GameManager.Player.Hand.AimAngle, Vector3.forward);
    }

    void RotatePixelated()
    {
        if (_pixelatedRotations.IsNullOrEmpty())
        {
            return;
        }

        // A child without a LookAtRotation follows the hand's aim angle directly. Otherwise its
        // angle comes from its own pivot-to-target offset.
        for (int i = 0; i < _pixelatedRotations.Length; i++)
        {
            var rot = _pixelatedRotations[i];
            int ang;
            if (rot.LookAtRotation == null)
            {
                ang = (int)GameManager.Player.Hand.AimAngle;
            }
            else
            {
                Vector3 offset = rot.LookAtRotation.position - rot.RotationPivotPoint.position;
                // The vertical part is stretched by 1.5 before atan2, which makes the angle
                // steeper than the real geometry.
                offset = offset.SetY(offset.y * 1.5f);
                // When the player faces left, x is mirrored, so the angle stays in the unflipped
                // local frame.
                float x = GameManager.Player.IsFacingRight ? offset.x : offset.x * -1;
                ang = (int)(Mathf.Atan2(offset.y, x) * Mathf.Rad2Deg);
            }

            // Snaps down to a multiple of 6. For example, 47 % 6 = 5 gives 42. C# remainder keeps
            // the sign, so -47 gives -5 and snaps to -42, toward zero.
            int diff = ang % 6;
            ang = ang - diff;
            rot.Angle = ang;
        }
    }

    /// <summary>
    /// Does nothing while the item is hidden, already reloading, or at least full. The rounds
    /// themselves are moved later by ApplyAmmoInsert or FillClip, not here.
    /// </summary>
    public void Reload()
    {
        if (ItemHidden)
        {
            return;
        }
        if (IsReloading || IsFull)
        {
            return;
        }
        // Ammo in the inventory, not in the clip, decides whether a reload can start.
        bool noAmmo = GameManager.Items.Have(Stats.AmmoType) == 0;
        if (noAmmo)
        {
            // The first-shot flag is used up before the empty-clip flag. A trigger press therefore
            // gives at most one popup through each path.
            if (_showEmptyOnFirstShoot || _showEmptyOnEmptyClip)
            {
                if (_showEmptyOnFirstShoot)
                {
                    _showEmptyOnFirstShoot = false;
                }
                else
                {
                    _showEmptyOnEmptyClip = false;
                }
                if (EmptySound.IsNotEmpty())
                {
                    GameManager.Audio.Play(EmptySound, 1, 1, false);
                }

                GameManager.Interface.PopupText.ShowPopup(ScriptLocalization.Main.Empty);
            }
            return;
        }
        // This assignment goes through the property setter, which starts the reload animation.
        IsReloading = true;
    }

    /// <summary>
    /// The value is not clamped, so callers can push Ammos past ActualClipSize.
    /// </summary>
    public void AddAmmos(int amount)
    {
        Ammos += amount;
    }

    /// <summary>
    /// Example: clip size 8 with 3 loaded gives need 5. If Get for 5 returns false, it takes
    /// whatever Have reports instead, so with 2 left the clip ends at 5.
    /// </summary>
    public void FillClip()
    {
        int need = ActualClipSize - Ammos;

        // The method returns early when the clip is already exactly at ActualClipSize.
        if (need == 0)
        {
            return;
        }

        if (GameManager.Items.Get(Stats.AmmoType, need))
        {
            AddAmmos(need);
        }
        else
        {
            int rest = GameManager.Items.Have(Stats.AmmoType);
            GameManager.Items.Get(Stats.AmmoType, rest);
            AddAmmos(rest);
        }
    }

    /// <summary>
    /// Moves one round from inventory into the clip. Once the clip is full or the stock is used up,
    /// it sets the interrupt flag so the reload animation stops inserting.
    /// </summary>
    public void ApplyAmmoInsert()
    {
        GameManager.Items.Get(Stats.AmmoType, 1);
        AddAmmos(1);
        if (IsFull || GameManager.Items.Have(Stats.AmmoType) == 0)
        {
            GameManager.Player.Animator.SetBool(GameManager.AnimHash.ReloadInterruptedBool, true);
        }
    }

    /// <summary>
    /// Empties the clip and returns how many rounds it held. The inventory is not changed here.
    /// </summary>
    public int UnloadClip()
    {
        int unloaded = Ammos;
        Ammos = 0;
        return unloaded;
    }

    /// <summary>
    /// The attack starts only when the player is ready. It also cancels any reload and marks the
    /// weapon as in melee until the coroutine finishes.
    /// </summary>
    public void MeleeAttack()
    {
        if (!GameManager.Player.ReadyToAttack)
        {
            return;
        }
        GameManager.Player.ReadyToAttack = false;
        IsReloading = false;
        IsInMelee = true;
        // A leftover charge coroutine is stopped first, so two of them never drive the same
        // progress bars.
        if (_chargeMeleeCoroutine != null)
        {
            StopCoroutine(_chargeMeleeCoroutine);
            _chargeMeleeCoroutine = null;
        }
        _chargeMeleeCoroutine = StartCoroutine(ChargeMeleeAttack());
    }

    /// <summary>
    /// Plays the start animation and, when allowed, fills the superhit bar while melee is held. It
    /// then waits out the rest of the start clip and plays the normal hit or the superhit.
    /// </summary>
    IEnumerator ChargeMeleeAttack()
    {
        GameManager.Player.Animator.Play(_meleStartAnimation);
        _superhitCharged = false;
        // Charging is allowed only when the stamina bar is below 5 percent.
        bool canCharge = GameManager.Player.StaminaProgressBar.ProgressPercents < 5;
        // This counts down the remaining time of the start clip. Frames spent charging are taken
        // off it, so the later wait covers only the rest.
        float animationStartTime = _meleeStartClip.length;

        if (canCharge)
        {
            bool isInMeleeAnimation = true;
            // The loop stops when melee is released or when the animator leaves the start state.
            while (isInMeleeAnimation && GameManager.Input.Player.MeleeHold)
            {
                yield return null;
                animationStartTime -= Time.deltaTime;
                AnimatorStateInfo currentAnimationState = GameManager.Player.Animator.GetCurrentAnimatorStateInfo(0);
                isInMeleeAnimation = currentAnimationState.shortNameHash == _meleStartAnimation;

                // The bar grows in proportion to time. With SuperhitChargeTime 2 and a 0.02 s
                // frame, each frame adds 1 percent, so a full charge takes 2 s.
                GameManager.Player.SuperhitProgressBar.ProgressPercents += Time.deltaTime / Stats.SuperhitChargeTime * 100;
            }
        }
        if (animationStartTime > 0)
        {
            yield return new WaitForSeconds(animationStartTime);
        }

        // A superhit needs both an allowed charge and a bar above 95 percent. The bar is reset
        // right after either way.
        _superhitCharged = canCharge && GameManager.Player.SuperhitProgressBar.ProgressPercents > 95;

        GameManager.Player.SuperhitProgressBar.ProgressPercents = 0;

        // The code waits one frame before it checks the animator state and the player's situation.
        yield return null;
        bool onLadder = GameManager.Player.LadderLogic.OnSideLadder;
        bool withWeapon = GameManager.Player.Hand.AsWeapon != null;
        AnimatorStateInfo animationState = GameManager.Player.Animator.GetCurrentAnimatorStateInfo(0);
        // The hit plays only if the player is not on a side ladder, still holds a weapon, and is
        // still in the start state. Otherwise the attack just ends.
        if (!onLadder && withWeapon && animationState.shortNameHash == _meleStartAnimation)
        {
            if (_superhitCharged)
            {
                // After a superhit, the stamina bar is set to 100 percent.
                GameManager.Player.StaminaProgressBar.ProgressPercents = 100;
            }
            GameManager.Player.Animator.Play(_superhitCharged ? _meleSuperhitAnimation : _meleHitAnimation);
            // wait for not all animation, but before end
            yield return new WaitForSeconds(_meleeEndClip.length / 2);
        }
        // This runs on every path, including an aborted hit, so IsInMelee is always released.
        IsInMelee = false;
    }

    /// <summary>
    /// The hit point sits at the player's position, moved up by the Y offset and forward by the X
    /// offset on the facing side.
    /// </summary>
    public void InflictMeleeDamage()
    {
        Vector3 point = GameManager.Player.transform.position.OffsetY(_mleePointYOffset);
        point = GameManager.Player.IsFacingRight ? point.OffsetX(_mleePointXOffset) : point.OffsetX(_mleePointXOffset * -1);

        // This is the miss sound: the heavy swoosh after a superhit, otherwise the empty kick.
        var sound = _superhitCharged ? GameManager.References.HitSwooshHeavy : EmptyKickSounds;

        var colliders = Physics2D
            .OverlapCircleAll(point, _mleeForceRadius, GameManager.References.LayerShootingMask)
            .OneHitPerInstance();
        // When nothing overlaps the circle, only the miss sound plays.
        if (colliders.IsNullOrEmpty())
        {
            GameManager.Audio.Play(sound, 1, 1, false);
            return;
        }

        bool hitLanded = false;

        for (int i = 0; i < colliders.Length; i++)
        {
            var collider = colliders[i];
            Vector3 colliderPos = collider.transform.position;
            // Colliders outside the player's height range are skipped entirely. They get no force,
            // no sound and no damage.
            if (!GameManager.Player.IsInHeightRange(colliderPos))
            {
                continue;
            }

            // Force occurs from front of collider
            colliderPos = colliderPos.OffsetX(GameManager.Player.IsFacingRight ? _mleeImpulsXOffset : -_mleeImpulsXOffset);

            var direction = (colliderPos - point).normalized;
            var closestPoint = collider.bounds.ClosestPoint(point);

            float dist = Vector2.Distance(point, closestPoint);
            // Force falls off linearly with distance. With radius 0.8 and distance 0.2, the rate
            // is 0.75, and with MleeHitForce 20 the impulse is 15.
            float rateFromDist = 1f - (dist / _mleeForceRadius);

            var force = rateFromDist * MleeHitForce * direction;
            if (collider.attachedRigidbody != null)
            {
                // A pushed body counts as a landed hit only when it is closer than half the
                // radius.
                if (rateFromDist > 0.5f)
                {
                    hitLanded = true;
                }
                collider.attachedRigidbody.AddForce(force, ForceMode2D.Impulse);
            }

            if (collider.transform.name.Contains("ArmoredZombie"))
            {
                GameManager.Audio.Play(GameManager.References.ArmoredZombieHit, 1, 1f, false);
            }

            var damagable = collider.gameObject.GetComponent<Damagable>();
            if (damagable != null)
            {
                hitLanded = true;
                // Damage is a random value between the two stats. A superhit multiplies it by
                // SuperhitDamageRaito.
                float damage = UnityEngine.Random.Range(Stats.MinMleeDamage, Stats.MaxMleeDamage);
                if (_superhitCharged)
                {
                    damage *= Stats.SuperhitDamageRaito;
                }
                damagable.TakeDamage(new DamageIndo(damage, closestPoint, force, DamageType.Mlee, collider));
            }
        }
        GameManager.Audio.Play(hitLanded ? MleeKickSounds : sound, 1, 1, false);
    }

    /// <summary>
    /// Performs complete action. First shoot - could occur click sound
    /// </summary>
    public void Shoot(bool firstShoot)
    {

        // Pulling the trigger during a reload cancels the reload and fires nothing on that call.
        if (IsReloading)
        {
            IsReloading = false;
            return;
        }

        if (!GameManager.Player.ReadyToAttack)
        {
            return;
        }

        // A fresh press sets the empty-clip flag to false and the first-shot flag to true. The
        // next held call turns the empty-clip flag on and the first-shot flag off, and later held
        // calls leave the empty-clip flag unchanged.
        if (firstShoot || _showEmptyOnFirstShoot)
        {
            _showEmptyOnEmptyClip = !firstShoot;
        }
        _showEmptyOnFirstShoot = firstShoot;

        // An empty clip does not fire. It goes to Reload, which may show the empty popup or start
        // reloading.
        if (Ammos == 0)
        {
            Reload();
            return;
        }
        Ammos--;
        GameManager.CurrentScene.BulletsShot++;
        _soundCaster.CastSound();
        GameManager.Camera.Shake(Stats.ShakeTime, Stats.ShakeBounds);
        GameManager.Audio.DumpVolume(0.3f, 2f);
        GameManager.Player.ReadyToAttack = false;
        GameManager.Player.Animator.Play(GameManager.AnimHash.Attack, 0, 0f);
        _animator.Play(GameManager.AnimHash.Attack, 0, 0f);

        // Each active mod gets its attack hook once per trigger pull, not once per pellet.
        for (int i = 0; i < _modifications.Length; i++)
        {
            if (_modifications[i] != null && _modifications[i].ModificationActive)
            {
                _modifications[i].OnAttack();
            }
        }
        GameManager.Audio.Play(ShootSounds, 1, UnityEngine.Random.Range(0.9f, 1f), false);

        if (GameManager.CurrentScene.Lightning != null)
        {
            GameManager.CurrentScene.Lightning.ShootLightAt(_shootPoint.position);
        }

        // Bodies already pushed by a pellet are collected here, so the wave force below does not
        // push them a second time.
        List<Rigidbody2D> appliedBodies = new List<Rigidbody2D>();
        _shootsCount++;
        // Each pellet of a spread shot gets its own ray and spread angle.
        for (int pellet = 1; pellet <= Stats.BulletsPerShoot; pellet++)
        {
            Vector3 direction = CalculateAimTarget();

            var hits = Physics2D.RaycastAll(_shootPoint.position, direction, Stats.AttackRange, GameManager.References.LayerShootingMask).OneHitPerInstance();
            Vector2 hitBulletPoint = _shootPoint.position.ToVector2() + direction.ToVector2();
            // Rolled damage is split across pellets. For example, a roll of 15 with 5 pellets
            // gives 3 per pellet before distance falloff.
            float bulletDamage = UnityEngine.Random.Range(Stats.MinDamage, Stats.MaxDamage) / Stats.BulletsPerShoot;

            for (int i = 0; i < hits.Length; i++)
            {
                var hit = hits[i];
                // Deal damage
                float hitDamage = bulletDamage * DamageRateFromDistance(hit.distance);
                
                var hitDamagable = hit.transform.GetComponent<Damagable>();
                
                // Damagables that ignore bullets are skipped and do not stop the pellet.
                if (hitDamagable != null && hitDamagable.IgnoreBullets)
                {
                    continue;
                }

                // Non-enemy damagables take damage here. Enemy-tagged ones take it in the enemy
                // branch below, so each hit is damaged only once.
                if (!hit.transform.CompareTag("Enemy") && hitDamagable != null)
                {
                    hitDamagable.TakeDamage(new DamageIndo(hitDamage, hit.point, direction.normalized * ShootWaveForce, DamageType.Bullet,
                        hit.collider));
                }

                // A hit on an obstacle layer ends the trail at that point. For anything not tagged
                // Enemy, it also stops the pellet after the optional armored-zombie reaction.
                if (GameManager.References.LayerShootingObstacleMask.LayerInMask(hit.collider.gameObject.layer)) // If was hit on wall
                {
                    GameManager.Effects.CastSplash(hit.point, Quaternion.LookRotation(direction), SplashType.SplashWall);
                    hitBulletPoint = hit.point;
                    if (hit.rigidbody != null)
                    {
                        appliedBodies.Add(hit.rigidbody);
                        ApplyShootingForce(hit.rigidbody, hit.collider.bounds, false);
                    }
                    if (!hit.collider.CompareTag("Enemy"))
                    {
                        if (hit.transform.name.Contains("ArmoredZombie"))
                        {
                            GameManager.Audio.Play(GameManager.References.ArmoredZombieHit, 1, 1f, false);
                            hit.transform.GetComponent<Enemy>().SetDisturbed();
                        }
                        break;
                    }
                }

                // An enemy hit ends the pellet unless the pierce roll succeeds. For example, with
                // PierceChance 0.3 the pellet goes on 30 percent of the time, and damage for later
                // hits is scaled by PiercedDamageRate.
                if (hit.transform.CompareTag("Enemy")) // If was hit enemy
                {
                    if (hitDamagable != null)
                    {
                        hitDamagable.TakeDamage(new DamageIndo(hitDamage, hit.point, direction.normalized * ShootWaveForce, DamageType.Bullet,
                        hit.collider));
                    }
                    GameManager.Effects.CastSplash(hit.point, Quaternion.LookRotation(direction), SplashType.SplashEnemy);
                    hitBulletPoint = hit.point;
                    if (hit.rigidbody != null)
                    {
                        appliedBodies.Add(hit.rigidbody);
                        ApplyShootingForce(hit.rigidbody, hit.collider.bounds, false);
                    }
                    if (UnityEngine.Random.value < Stats.PierceChance) // Reduce damage on piercing
                    {
                        bulletDamage *= Stats.PiercedDamageRate;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // hitBulletPoint starts at full range, because direction is already scaled by
            // AttackRange. The trail therefore runs to the last stopping hit, or to the full range
            // when nothing stopped the pellet.
            GameManager.Interface.LineTrail(_barrelPoint.position.ToVector2(), hitBulletPoint);
            Debug.DrawRay(_shootPoint.position, direction, Color.blue, 2);
        }

        // Cast wave/shoot force
        CastShootForce(appliedBodies.ToArray());

        // Ejecting cartridge
        GameManager.Effects.CastShell(_shellSpawnPoint.position.ToVector2(), ItemType);
    }

    /// <summary>
    /// Builds a box in front of the player centred on its height. For example, WaveForceHeight 2
    /// spans from 1 below to 1 above the player and reaches WaveForveWidth toward the facing side.
    /// </summary>
    private void CastShootForce(Rigidbody2D[] except = null)
    {
        Vector3 start = GameManager.Player.transform.position.OffsetY(-Stats.WaveForceHeight/2);
        

        Vector3 end = GameManager.Player.IsFacingRight
            ? start.OffsetX(Stats.WaveForveWidth)
            : start.OffsetX(-Stats.WaveForveWidth);
        end = end.OffsetY(Stats.WaveForceHeight);
        var colliders = Physics2D.OverlapAreaAll(start,
            end, 
            GameManager.References.LayerShootingMask).OneHitPerInstance();

        foreach (var collider in colliders)
        {
            // Colliders whose rigidbody was already pushed by a pellet are skipped.
            if (except != null && except.Contains(collider.attachedRigidbody))
            {
                continue;
            }

            if (collider.attachedRigidbody != null)
            {
                ApplyShootingForce(collider.attachedRigidbody, collider.bounds, true);
            }
        }
    }

    /// <summary>
    /// Pushes along the direction from the player to a point 1 unit above the body. Pellet hits use
    /// the full ShootWaveForce, and wave hits are scaled by distance.
    /// </summary>
    private void ApplyShootingForce(Rigidbody2D body, Bounds objBounds, bool applyDistance)
    {
        var center = body.transform.position.OffsetY(1.0f);
        var playerPos = GameManager.Player.transform.position;
        var dir = (center - playerPos).normalized;

        var closestPoint = objBounds.ClosestPoint(playerPos);

        float dist = Vector2.Distance(playerPos, closestPoint);
        // Example: with AttackRange 10, a closest point 4 away gives a ratio of 0.6.
        float distRatio = 1f - (dist / Stats.AttackRange);

        float force = ShootWaveForce;

        if (applyDistance)
        {
            force *= distRatio;
        }


        // Enemy-tagged bodies get a third of the force.
        if (body.transform.CompareTag("Enemy"))
        {
            force /= 3.0f;
        }

        body.AddForce(dir * force, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Turn 0 selects the level sprite, a negative turn the down sprite, and a positive turn the up
    /// sprite. The animator integer is updated even when there is no turn sprite.
    /// </summary>
    public void SetTurn(int turn)
    {
        _animator.SetInteger(GameManager.AnimHash.TurnPosInt, turn);
        if (_turnBasedSprite == null)
        {
            return;
        }
        if (turn == 0)
        {
            _turnBasedSprite.sprite = _turnSprite;
        }
        if (turn < 0)
        {
            _turnBasedSprite.sprite = _turnDownSprite;
        }
        if (turn > 0)
        {
            _turnBasedSprite.sprite = _turnUpSprite;
        }
    }

    /// <summary>
    /// Hiding the item resets the weapon animator. Dropping it on the ground clears melee and
    /// reload, so the player animator speed goes back to 1.
    /// </summary>
    public override void ChangeState(ItemState state)
    {
        base.ChangeState(state);
        if (state == ItemState.Hidden)
        {
            _animator.Play(GameManager.AnimHash.None);
        }
        if (state == ItemState.OnGround)
        {
            IsInMelee = false;
            IsReloading = false;
        }
    }

    /// <summary>
    /// The rate falls linearly with range. With AttackRange 10, a hit at distance 4 deals 0.6 of
    /// the pellet damage.
    /// </summary>
    private float DamageRateFromDistance(float distance)
    {
        return 1f - distance / Stats.AttackRange;
    }

    /// <summary>
    /// Picks a random angle within half the spread on either side of the aim. For example, aim 30
    /// with spread 10 picks an angle between 25 and 35. The vector is mirrored when facing left and
    /// has length AttackRange.
    /// </summary>
    private Vector3 CalculateAimTarget()
    {
        float halfOffset = Stats.SpreadingOffset / 2f;
        float rotation = UnityEngine.Random.Range(GameManager.Player.Hand.AimAngle - halfOffset,
            GameManager.Player.Hand.AimAngle + halfOffset);
        float x = GameManager.Player.IsFacingRight ? Mathf.Cos(rotation / 180 * Mathf.PI) : Mathf.Cos(rotation / 180 * Mathf.PI) * -1;
        return new Vector3(x, Mathf.Sin(rotation / 180 * Mathf.PI)) * Stats.AttackRange;
    }
}
