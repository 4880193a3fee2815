/*
 * Handles the shared body logic of a 2D character: movement, facing, attacks, stun, damage, death
 * and stair handling on a Rigidbody2D and Animator. Unity's Awake, Update and FixedUpdate forward
 * to the protected OnAwake, OnUpdate and OnFixedUpdate so a subclass with its own loop methods can
 * still run this logic. OnAwake must run before the OnStairs and UseOverridedVerticalSpeed
 * setters, because they restore the gravity scale and fixed timestep saved there. Damage flows
 * through OnDamaged, which returns a rate multiplier, and then OnDestroyed, which ends in Dead.
 */
using System.Collections;
using UnityEngine;

public class Creature : MonoBehaviour, IDamagable
{
    /// <summary>
    /// Largest vertical gap, in world units, for which a target still counts as level with this
    /// creature in IsInHeightRange.
    /// </summary>
    protected const float DamageHeightCap = 1.2f;
    
    public float AttackTime = 1.5f;
    public float StunTime = 2.0f;
    public float RunSpeed;

        
    // Some rates that calculates actual damage
    [Range(0, 1), Space]
    public float MleeDamageRate = 1f;
    [Range(0, 1)]
	public float ShootDamageRate = 1f;
	[Range(0, 2)]
	public float ExplodeDamageRate = 1f;
    [Range(1, 5)]
    public float HeadDamageRate = 1f;

    [Space]
    [SerializeField] private float _health = 100f;

    [SerializeField] private bool _headshotAnimation;
    [HideInInspector] public bool FacingBasedOnSpeed = true;
	[HideInInspector] public bool PlayAnimationOnDamage = true;

    private bool _useOverridedVerticalSpeed;
    private bool _readyToAttack = false;

    private float _defaultFixedTime;
    private bool _onStairs;
    private float _initGravityScale;
    private bool _collidersDisabled;
	
    protected string DeadAnimation = "Dead";
    protected bool NotDropSpeed;

    private Cached<bool> _cachedLeftCast;
    private Cached<bool> _cachedRightCast;
	
    /// <summary>
    /// Health is kept by the Damagable component, which is registered lazily with _health as its
    /// starting value, so the property works even before Awake.
    /// </summary>
    public float Health
    {
        get
        {
            if (Damagable == null)
            {
                Damagable = Damagable.Register(gameObject, _health);
            }
            return Damagable.Health;
        }
        set
        {
            if (Damagable == null)
            {
                Damagable = Damagable.Register(gameObject, _health);
            }
            Damagable.Health = value;
        }
    }

    public bool IsDead { get; protected set; }
    public float CurrentSpeed { get; set; }
    public float OverridedVerticalSpeed { get; set; }

    public bool Stunned { get; set; }

    public IEnumerator StunnedDelay(float stunTime)
    {
        Stunned = true;
        yield return new WaitForSeconds(stunTime);
        Stunned = false;
    }

    public bool DisableAutoturn { get; set; }

    public bool UseOverridedVerticalSpeed
    {
        get { return _useOverridedVerticalSpeed; }
        set
        {
            // Vertical motion comes only from OverridedVerticalSpeed while the override is on, so
            // gravity is zeroed; turning it off restores the scale saved in OnAwake.
            RigidBody.gravityScale = value ? 0 : _initGravityScale;
            _useOverridedVerticalSpeed = value;
        }
    }

    private float _attackTimeElapsed;

    private bool _isFacingRight = false;

    public bool IsFacingRight
    {
        get
        {
            // Outside play mode this always reports facing right.
            if (!Application.isPlaying)
                return true;
            return _isFacingRight;
        }
        private set { _isFacingRight = value; }
    }

    public bool ReadyToAttack
    {
        // The stored flag is only half the rule: a stunned creature is never ready, but its flag
        // is kept so it becomes ready again when the stun ends.
        get { return !Stunned && _readyToAttack; }
        set { _readyToAttack = value; }
    }

    public bool OnStairs
    {
        get { return _onStairs; }
        set
        {
            // The timestep changes only on a real transition, so setting the same value twice
            // never overwrites the saved default. Entering stairs shortens the physics step to
            // 0.015 s; leaving restores both the timestep and the gravity that StairsLogic may
            // have raised.
            if(_onStairs != value)
            {
                if (value)
                    Time.fixedDeltaTime = 0.015f;
                else
                {
                    Time.fixedDeltaTime = _defaultFixedTime;
                    RigidBody.gravityScale = _initGravityScale;
                }
            }
            _onStairs = value;
        }
    }
    
    public Animator Animator { get; private set; }
    public Rigidbody2D RigidBody { get; private set; }
    public Damagable Damagable { get; private set; }

    protected void OnAwake()
    {
        if (Damagable == null)
        {
            Damagable = Damagable.Register(gameObject, _health);
        }
        IsFacingRight = true;
        ReadyToAttack = true;

        RigidBody = GetComponent<Rigidbody2D>();
        Animator = GetComponent<Animator>();

        _initGravityScale = RigidBody.gravityScale;
        _defaultFixedTime = Time.fixedDeltaTime;
    }

    private void Awake()
    {
        OnAwake();
    }

    protected void OnUpdate()
    {
        if (IsDead) return;

        // The animator speed uses the overriding vertical speed when it is active, otherwise the
        // horizontal CurrentSpeed, always as a magnitude.
        Animator.SetFloat(GameManager.AnimHash.SpeedFloat, Mathf.Abs(UseOverridedVerticalSpeed ? OverridedVerticalSpeed : CurrentSpeed));

        if (FacingBasedOnSpeed) 
            CalculateFacingBySpeed();

        CalculateAttackTime();
    }

    protected void Update()
    {
        OnUpdate();
    }

    protected void OnFixedUpdate()
    {
        float yVelocity = UseOverridedVerticalSpeed ? OverridedVerticalSpeed : RigidBody.velocity.y;
        // While stunned, the existing horizontal velocity (e.g. knockback) is kept instead of
        // being replaced by CurrentSpeed.
        RigidBody.velocity = new Vector2(!Stunned ? CurrentSpeed : RigidBody.velocity.x, yVelocity);
        // The horizontal clamp is |CurrentSpeed|, or 5 when standing still; e.g. CurrentSpeed 0
        // with a push of 8 leaves x velocity at 5.
        float max = CurrentSpeed != 0 ? Mathf.Abs(CurrentSpeed) : 5f;
        RigidBody.velocity = new Vector2(Mathf.Clamp(RigidBody.velocity.x, -max, max), yVelocity);

        StairsLogic();
    }

    private void FixedUpdate()
    {
        OnFixedUpdate();
    }

    private void StairsLogic()
    {
        // A dead creature is taken off the stairs, which also restores the timestep and gravity.
        if (IsDead && OnStairs)
        {
            OnStairs = false;
        }
        if (!OnStairs)
            return;

        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 1.5f, LayerMask.GetMask("Obstacle"));
        Debug.DrawRay(transform.position, -Vector2.up * 1.5f, Color.magenta, 0.6f);

        if (hit.collider == null)
            return;

        // A ground normal with a noticeable x part means a slope under the creature: gravity is
        // raised fivefold and the velocity is pushed downhill by -normal.x * 0.55.
        if (Mathf.Abs(hit.normal.x) > 0.1f)
        {
            RigidBody.gravityScale = _initGravityScale * 5;
            float offsetValue = -hit.normal.x * 0.55f;

            float speed = Mathf.Abs(CurrentSpeed);
            bool movingNotInTheDirection = (CurrentSpeed > 0 && hit.normal.x < 0) || (CurrentSpeed < 0 && hit.normal.x > 0);

            // A slow creature (speed above 0 and up to 3) walking against the slope's push gets a
            // larger push of (7 - speed) times; e.g. speed 2 gives a factor of 5.
            if (speed <= 3 && speed > 0 && movingNotInTheDirection)
                offsetValue *= (7f-speed) ;

            RigidBody.velocity = RigidBody.velocity.OffsetX(offsetValue);
        }
        else
        {
            RigidBody.gravityScale = _initGravityScale;
        }
    }

	/// <summary>
	/// Returns a multiplier for the incoming damage, not an amount: start at 1, scale by the rate
	/// for the damage type, then by HeadDamageRate on a headshot. E.g. a bullet headshot with
	/// ShootDamageRate 0.5 and HeadDamageRate 2 gives 1.0. Types without a rate keep 1. Every hit
	/// also starts a stun of StunTime and calls the Damaged hook.
	/// </summary>
	public float OnDamaged(DamageIndo damage)
	{
		if(IsDead)
		{
			Debug.LogError(name + " caused: OnDestroyed called, but creature is dead", this);
			return 0;
		}

        var enemy = this as Enemy;
        if (enemy != null)
        {
            enemy.SetDisturbed();

            GameManager.Camera.Shake(0.1f, 0.1f);
            
        }

        var player = this as Player;
		if (player != null)
		{
            // Health / 100 is passed to the screen effect, so it assumes a 100-point health scale.
            GameManager.Interface.ScreenEffects(Health / 100, 1f);
            GameManager.Camera.Shake(0.1f, 0.1f);
		}

        var damageRate = 1f;

	    if (damage.Type == DamageType.Bullet)
	        damageRate *= ShootDamageRate;
	    else if (damage.Type == DamageType.Mlee)
	        damageRate *= MleeDamageRate;
	    else if (damage.Type == DamageType.Explosion)
	        damageRate *= ExplodeDamageRate;

        if (damage.IsHeadshot)
            damageRate *= HeadDamageRate;

		StartCoroutine(StunnedDelay(StunTime));
        Damaged(damage);

	    if (!PlayAnimationOnDamage) 
            return damageRate;

	    // A melee hit on anything not tagged Player plays the Kick animation instead of the
	    // generic damage one.
	    var mleeFromEnemy = damage.Type == DamageType.Mlee && !tag.Equals("Player");
	    Animator.Play(mleeFromEnemy ? GameManager.AnimHash.Kick: GameManager.AnimHash.Damage);

	    return damageRate;
    }

	public void OnDestroyed(DamageIndo finalDamage)
	{
		if (IsDead)
		{
			Debug.LogError(name + " caused: OnDestroyed called, but creature is dead", this);
			return;
		}

		// The headshot death animation is chosen only when enabled and the killing collider's name
		// starts with "Head".
		if(_headshotAnimation && finalDamage.Collider.name.StartsWith("Head"))
        {
            DeadAnimation = "Dead Headshot";
        }

		if(tag == "Enemy")
		{
			if (finalDamage.Type == DamageType.Explosion)
				GameManager.Player.CurrentKillStreak++;
		    // The throw-kill count is stored in the savegame and created at 0 on first use; the
		    // achievement call is repeated on every such kill from the tenth on.
		    if (finalDamage.Type == DamageType.Hit)
		    {
		        if(!GameManager.Savegame.PersistentInts.ContainsKey("KilledByThrowing"))
                    GameManager.Savegame.PersistentInts.Add("KilledByThrowing", 0);
                GameManager.Savegame.PersistentInts["KilledByThrowing"]++;
                if(GameManager.Savegame.PersistentInts["KilledByThrowing"] >= 10)

                {
                    SteamManager.SetAchievement(SteamManager.Achievement.Ach10KillThrow);
                }
            }
        }

        Dead();
	}

    protected virtual void Damaged(DamageIndo damage) { }
    
    /// <summary>
    /// Dead stops speed, adds drag so the body slides to rest, and disables this component so
    /// Update and FixedUpdate stop; IsDead makes a second call a no-op.
    /// </summary>
    public virtual void Dead()
    {
        if (IsDead)
	        return;

	    CurrentSpeed = 0;
	    RigidBody.drag = 3f;
	    Animator.Play(DeadAnimation);
	    Damagable.enabled = false;
	    IsDead = true;
	    enabled = false;
    }

	/// <summary>
	/// Returns false without animating when not ready; on success readiness is cleared until
	/// CalculateAttackTime has counted past AttackTime.
	/// </summary>
	public bool PlayAttack()
	{
		if(!ReadyToAttack)
			return false;

		Animator.Play(GameManager.AnimHash.Attack);
		ReadyToAttack = false;

		return true;
    }

	public bool IsInHeightRange(Vector3 target)
    {
		return Mathf.Abs(target.y - transform.position.y) < DamageHeightCap;
    }

    public void SwitchColliders(bool on)
    {
        // A call to switch colliders off while they are already off returns early. Off means the
        // circle and box colliders become triggers rather than being disabled.
        if(_collidersDisabled && !on)
        {
            return;
        }
        
		_collidersDisabled = !on;
		var circleCollider = GetComponent<CircleCollider2D>();
        var boxCollider = GetComponent<BoxCollider2D>();

        if (circleCollider != null)
        	circleCollider.isTrigger = !on;
        if (boxCollider != null)
            boxCollider.isTrigger = !on;
    }

    public void FlipDirection()
    {
        if (DisableAutoturn) return;

        IsFacingRight = !IsFacingRight;
        var scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;

        // The first BController found in the hierarchy has its x scale negated as well.
        var bController = GetComponentInChildren<BController>();
	    if (bController != null)
	    {
            var child = bController.transform;
	        var childScale = child.localScale;
	        childScale.x *= -1;
	        child.localScale = childScale;
        }
    }

    public void LookAtPoint(float point)
    {
        float myPosition = transform.position.x;
        float difference = point - myPosition;
        bool right = difference > 0;
        // Facing is compared with the side of the point, and a difference of exactly 0 counts as
        // left. When it flips, CurrentSpeed is negated too so motion follows the new facing.
        if ((right && !IsFacingRight) || (!right && IsFacingRight))
        {
            FlipDirection();
            CurrentSpeed *= -1;
        }
    }

    /// <summary>
    /// Walks horizontally to x at RunSpeed, one frame at a time, until within 0.05 units. For a
    /// Player, input and turning stay disabled for the whole walk and are re-enabled only if
    /// keepInputDisabled is false. CurrentSpeed is left at its last value when the walk ends.
    /// </summary>
    public IEnumerator GoToX(float x, bool keepInputDisabled)
    {
        var player = this as Player;
        if (player != null)
        {
            player.TurnDisabled = true;
            player.InputDisabled = true;
            LookAtPoint(x);
        }
        yield return null;

        NotDropSpeed = true;
        yield return null;

        var difference = x - transform.position.x;
        while (Mathf.Abs(difference) >= 0.05f)
        {
			if (player != null)
				LookAtPoint(x);
            CurrentSpeed = difference > 0 ? RunSpeed : -RunSpeed;
            yield return null;
            difference = x - transform.position.x;
        }

        if (player != null && !keepInputDisabled)
        {
            player.InputDisabled = false;
            player.TurnDisabled = false;
        }

        NotDropSpeed = false;
    }

    /// <summary>
    /// Each direction keeps its own cached result; while it is cached no raycast is made. Otherwise
    /// a 0.5-unit ray against the Obstacle layer decides and its result is stored.
    /// </summary>
    public bool CastWall(CastDirection castDirection)
    {
        if (castDirection == CastDirection.Left && _cachedLeftCast.IsCached)
        {
            return _cachedLeftCast.Value;
        }
        if (castDirection == CastDirection.Right && _cachedRightCast.IsCached)
        {
            return _cachedRightCast.Value;
        }

        Vector2 dir = (castDirection == CastDirection.Left) ? Vector2.left : Vector2.right;
        var hit = Physics2D.Raycast(transform.position, dir, 0.5f, LayerMask.GetMask("Obstacle"));
        Debug.DrawRay(transform.position.OffsetY(0.5f), (dir * 0.5f), (hit.collider != null) ? Color.red : Color.green, 2);

        if (castDirection == CastDirection.Left)
        {
            _cachedLeftCast.Value = hit.collider != null;
        }
		if (castDirection == CastDirection.Right)
		{
			_cachedRightCast.Value = hit.collider != null;
		}

        return hit.collider != null;
    }

    private void CalculateFacingBySpeed()
    {
        if ((CurrentSpeed < 0 && IsFacingRight) || (CurrentSpeed > 0 && !IsFacingRight))
            FlipDirection();
    }

	private void CalculateAttackTime()
	{
		// This reads the raw field, not ReadyToAttack, so the cooldown keeps counting during a
		// stun.
		if (_readyToAttack)
			return;

		_attackTimeElapsed += Time.deltaTime;
		// E.g. with AttackTime 1.5 the creature becomes ready on the first frame after 1.5 s have
		// elapsed, and the timer restarts at 0.
		if (_attackTimeElapsed > AttackTime)
		{
			_attackTimeElapsed = 0;
			ReadyToAttack = true;
		}
	}
}
