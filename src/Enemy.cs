using System.Collections;
using BehaviorDesigner.Runtime;
using SolteTo;
using ProGrids;
using UnityEngine;
using UnityQuery;
using Random = UnityEngine.Random;

public class Enemy : Creature
{
    public const string Tag = "Enemy";
    public float MinDamage;
    public float MaxDamage;

    public float WalkSpeed = 3f;
	public float RunSpeedOffset = 3f;
	public SightOrientation SightOrientation = SightOrientation.Random;
	public EnemyType Type = EnemyType.None;
	
    [SerializeField, MustBeAssigned] private InRangeDetector _inSightRange;
    [SerializeField, MustBeAssigned] private InRangeDetector _inMleeRange;

    [Space]
    public Sound FootstepSounds = Sound.WithType("Footsteps/Zombie");

    [HideInInspector]
	public EventTrigger RestrictionTrigger;
    [HideInInspector]
    public bool Spawned = false;
    
    public EnemyJumper Jumper
    {
        get { return _jumper; }
    }

    public bool PlayerDetected
    {
        get
        {
            return DetectedPlayer != null && !DetectedPlayer.IsDead;
        }
    }

    public Player DetectedPlayer
    {
	    get
	    {
            bool outNull = false;

            if (_detectedPlayer == null)
            {
                if (_inSightRange.PlayerInRange)
                {
                    DetectedPlayer = GameManager.Player;
                }
            }
            else
            {
                if (!_inSightRange.PlayerInRange)
                {
                    DetectedPlayer = null;
                    SetDisturbed();
                    outNull = true;
                }
            }
            if (outNull == false && PlayerIsLost())
	        {
                DetectedPlayer = null;
                outNull = true;
            }
            return outNull ? null : _detectedPlayer;
	    }
	    set
	    {
	        if ((value == null && _detectedPlayer == null) || (value != null && _detectedPlayer != null)) return;

	        _detectedPlayer = value;
            if(_detectedPlayer != null && LostPlayerOnWall())
            {
                _detectedPlayer = null;
            }

            if (_detectedPlayer != null && !_playerWasDetected)
            {
                _playerWasDetected = true;
                Animator.SetBool(GameManager.AnimHash.DisturbedBool, true);
                Disturbed = false;
            }
            else if (_detectedPlayer == null && _playerWasDetected)
            {
                _playerWasDetected = false;
                Animator.SetBool(GameManager.AnimHash.DisturbedBool, false);
                Disturbed = true;
            }
        }
    }

    public bool IsPlayerInAttackRange
    {
        get { return _inMleeRange.PlayerInRange; }
    }

    public void SetDisturbed()
    {
        _disturbed = false;
        Disturbed = true;
        _inheritedDisturb = false;
    }

    public bool Disturbed
    {
        get { return _disturbed; }
        private set
        {
            if (_disturbed == value) return;
            if (_inheritedDisturb) return;

            _disturbed = value;

            PlayerLostXPosition = GameManager.Player.transform.position.x;
            PlayerLostPositionSearched = false;
            NearlyCalmed = false;
			
            if(_disturbed)
            {
                if(_disturbCooldownCoroutine != null)
                    StopCoroutine(_disturbCooldownCoroutine);

                _disturbCooldownCoroutine = StartCoroutine(DisturbedCooldown());
            }
        }
    }

    public void DisablePlayerDetection(bool setDisturbed = true)
    {
        _inSightRange.ClearAndDisable();
        _inMleeRange.ClearAndDisable();
        DetectedPlayer = null;
        _disableDisturbAtSound = true;

        if (!setDisturbed)
            Disturbed = false;
    }

	public float PlayerLostXPosition { get; private set; }
    public bool NearlyCalmed { get; private set; }
    public bool PlayerLostPositionSearched { get; set; }
    

    private Player _detectedPlayer;
    private bool _disturbed;

    private bool _resetCooldown;

    private Coroutine _disturbCooldownCoroutine;

    private EnemyExplodable _explodable;
    private EnemyJumper _jumper;
    private EnemyGrabber _grabber;

    private bool _playerWasDetected;
    private bool _inheritedDisturb;
    private bool _disableDisturbAtSound;

    private bool _loadedDead;

    private SoundListener _soundListener;

    private void CheckSomeoneSeesPlayer()
    {
        if (DetectedPlayer != null) return;

        for (int i = 0; i < _inSightRange.EnemiesInRange.Count; i++)
        {
            var enemy = _inSightRange.EnemiesInRange[i];

            if (enemy.IsDead)
            {
                SetDisturbed();
                _inSightRange.EnemiesInRange.RemoveAt(i);
                i--;
                continue;
            }

            if (enemy.PlayerDetected)
            {
                SetDisturbed();
                break;
            }
            if (enemy.Disturbed && enemy.PlayerDetected)
            {
                Disturbed = true;
                _inheritedDisturb = true;
            }
        }
    }

    private IEnumerator DisturbedCooldown()
    {
        _resetCooldown = true;
		var cooldown = Random.Range(10, 20);
        float elapsed = 0;
        yield return null;
        yield return null;
        _resetCooldown = false;

        float nearlyCalmedAt = cooldown * 0.4f;
        while (elapsed <= cooldown)
        {

            if (_resetCooldown) yield break;
            if (GameManager.Player.OnStairs)
                PlayerLostXPosition = GameManager.Player.transform.position.x;

            if (!NearlyCalmed && elapsed >= nearlyCalmedAt)
            {
                NearlyCalmed = true;
            }
            elapsed += Time.deltaTime;
            yield return null;
        }
        Disturbed = false;
        _disturbCooldownCoroutine = null;
    }

    public bool PlayerIsLost()
    {
        if (!_detectedPlayer) return false;
        if (LostPlayerOnLadder() || LostPlayerOnWall())
        {
            if (_inSightRange.PlayerInRange)
            {
                DetectedPlayer = null;
            }
            return true;
        }

        return false;
    }

    private bool LostPlayerOnLadder()
    {
        return _detectedPlayer.LadderLogic.OnLadder && !IsInHeightRange(_detectedPlayer.transform.position);
    }

    private bool LostPlayerOnWall()
    {
        bool playerRight = transform.position.x < GameManager.Player.transform.position.x;
        return CastWall(playerRight ? CastDirection.Right : CastDirection.Left);
    }

    private void Awake()
    {
        _soundListener = gameObject.GetOrAddComponent<SoundListener>();
        _explodable = GetComponent<EnemyExplodable>();
        _jumper = GetComponent<EnemyJumper>();
        _grabber = GetComponent<EnemyGrabber>();

        OnAwake();
    }

    private void Start()
    {
        RunSpeed = Random.Range(RunSpeed-RunSpeedOffset, RunSpeed+RunSpeedOffset);
        if (SightOrientation == SightOrientation.Random && Random.value > 0.5f)
        {
            FlipDirection();
        }
        else if(SightOrientation == SightOrientation.Left)
        {
            FlipDirection();
        }
    }

    private void Update()
    {
        if(IsDead) return;

        if (!Disturbed || IsInHeightRange(GameManager.Player.transform.position))
        {
            CheckSomeoneSeesPlayer();
        }

        if ((_detectedPlayer != null) && _detectedPlayer.IsDead)
        {
            DetectedPlayer = null;
        }

        OnUpdate();
    }

    private void FixedUpdate()
    {
        OnFixedUpdate();
    }

    private void OnEnable()
    {
        _soundListener.SoundDetected += DisturbOnSound;
    }

    private void OnDisable()
    {
        _soundListener.SoundDetected -= DisturbOnSound;
    }

    private void DisturbOnSound(Vector2 point)
    {
        if (PlayerDetected)
            return;

        if (_disableDisturbAtSound)
            return;

        if (Mathf.Abs(point.y - transform.position.y) > 2f)
            return;

#if DEBUG
        Debug.DrawLine(transform.position, point, Color.yellow, 1f);
#endif
        LookAtPoint(point.x);
    }

    protected override void Damaged(DamageIndo damage)
    {
        if (_explodable != null)
        {
            _explodable.OnDamage();
        }
        if (_grabber != null)
        {
            Animator.Play(GameManager.AnimHash.EnemyGrabHit);
        }

    }

    public override void Dead()
    {
        if (IsDead)
            return;

        Destroy(GetComponent<BehaviorTree>());
        foreach (Transform child in transform)
            child.gameObject.SetActive(false);

        gameObject.layer = GameManager.Layer.OnlyBaseCollisions;
        GameManager.Instance.SlowmoDelay += 0.1f;

        if (_explodable != null)
        {
            _explodable.OnDead(_loadedDead);
        }
        StartCoroutine(SettleBodyOnDead());

        if (_grabber != null)
        {
            Animator.SetTrigger("Dead");
        }
        

        base.Dead();
    }

    private IEnumerator SettleBodyOnDead()
    {
        yield return null;
        while (RigidBody.velocity.magnitude > .05f)
        {
            yield return null;
        }
        Destroy(RigidBody);

        var box = GetComponent<BoxCollider2D>();
        var circle = GetComponent<CircleCollider2D>();
        if(box != null)
        {
            Destroy(box);
        }
        if(circle != null)
        {
            Destroy(circle);
        }

        yield return null;
        transform.position = pg_Util.SnapValue(transform.position, 0.0625f);
    }

    private void ResetState(EnemyState state)
    {
        if (_stateResetDisabled) return;
    
        Stunned = (state == EnemyState.Stunned) || (state == EnemyState.Jumping);

        if (Jumper != null)
        {
            if(Jumper.IsJumping && state != EnemyState.Jumping)
            {
                Jumper.IsJumping = false;
            }

            if (state == EnemyState.Jumping)
            {
                Jumper.JumpStarted = true;
            }
        }
    }
    
    private void CastStep()
    {
        GameManager.Audio.Play3D(FootstepSounds, transform.position, 5f, 10f, 1f, Random.Range(0.8f, 1f));
    }
    
    private void DamageInflicted()
    {
        if (IsDead)
            return;

        var inRangeArray = _inMleeRange.GetHits(GameManager.References.LayerEnemyHitMask);
        inRangeArray = inRangeArray.OneHitPerInstance();

        if (inRangeArray == null)
            return;

        for (int i = 0; i < inRangeArray.Length; i++)
		{
            var collider = inRangeArray[i];
			if (collider.CompareTag(Tag))
				continue;

            var damagable = collider.gameObject.GetComponent<Damagable>();
			if (damagable == null)
				continue;

			var amount = Random.Range(MinDamage, MaxDamage);
            damagable.TakeDamage(new DamageIndo(amount, Vector2.zero, Vector2.zero, DamageType.Mlee, collider));
		}
	}

    private void OnDrawGizmos()
    {
		if(SightOrientation != SightOrientation.Random)
		{
			var offset = SightOrientation == SightOrientation.Left ? -0.5f : 0.5f;
            Gizmos.DrawLine(transform.position, transform.position.OffsetX(offset));
            Gizmos.DrawWireSphere(transform.position.OffsetX(offset), 0.05f);
		}

        if (Disturbed && !PlayerLostPositionSearched)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position, transform.position.SetX(PlayerLostXPosition));
            Gizmos.DrawSphere(transform.position.SetX(PlayerLostXPosition), 0.15f);
        }
    }

    public static int _spawnedCount;
    public static Enemy Spawn(EnemyType type)
    {
        if (type == EnemyType.None)
        {
            Debug.LogError("Try to spawn Enemy of None type");
            return null;
        }
        var enemy = Instantiate(GameManager.References.GetEnemy(type)).GetComponent<Enemy>();
        enemy.transform.SetParent(GameManager.CurrentScene.EnemiesHolder);
        enemy.name = type + " Spawned ("+ _spawnedCount++ +")";
        enemy.Spawned = true;
        return enemy;
    }
    public static void Spawn(EnemySaveState state)
    {
        var enemy = Spawn(state.Type);
        enemy.name = state.Name;
        enemy.RestoreSavedState(state);
    }
    public EnemySaveState GetSaveState()
    {
        return new EnemySaveState
        {
            Name = name,
            Type = Type,
            Position = transform.position,
            Spawned = Spawned,
            DeadAnimation = DeadAnimation,
            IsFacingRight = IsFacingRight,
            Health = Health,
            PlayerDetected = PlayerDetected,
            IsDead = IsDead
        };
    }
    public void RestoreSavedState(EnemySaveState state)
    {
        transform.position = state.Position;
        Spawned = state.Spawned;
        DeadAnimation = state.DeadAnimation;
        if(IsFacingRight != state.IsFacingRight)
        {
            FlipDirection();
        }

        if (state.IsDead)
        {
            _loadedDead = true;
            Dead();
        }
        else
        {
            Health = state.Health;
            if (state.PlayerDetected)
            {
                var distance = Vector2.Distance(transform.position, GameManager.Player.transform.position);

                var clampedDist = Mathf.Clamp(10 -distance, 0, 10);
                var distPercent = clampedDist / 10;
                StartCoroutine(DelayedHostileStateReset(Mathf.Clamp(distPercent * 4f, 2f, 4f)));
            }
        }
    }

    private IEnumerator DelayedHostileStateReset(float delay)
    {
        Stunned = true;
        _stateResetDisabled = true;
        yield return new WaitForSeconds(delay);
        DetectedPlayer = GameManager.Player;
        _stateResetDisabled = false;
        Stunned = false;
    }

    private bool _stateResetDisabled;

    private enum EnemyState
    {
        Stunned,
        Jumping,
        Normal
    }
}
