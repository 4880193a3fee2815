/*
 * Ambient rat that idles, sometimes runs between its start point and PointToRun, flees from a
 * nearby player and dies when damaged. Start runs two coroutines. RatLogic picks a run or a stand
 * animation every few seconds. CheckPlayerIsNear sets _disturbed from the player distance each
 * frame and starts RunAway when none is running. Both move the rat through RunToPoint, which
 * tweens the x position at _runSpeed.
 */
using System.Collections;
using DeadcowBox;
using DG.Tweening;
using UnityEngine;

public class Rat : MonoBehaviour, IDamagable
{
	public bool WithRun;
	[HideInInspector]
	public Vector3 PointToRun;
	[HideInInspector]
	public Vector3 LeftPointToEscape;
	[HideInInspector]
	public Vector3 RightPointToEscape;
	[SerializeField]
	[Separator("Common Settings")]
	private float _passiveMin = 2f;
	[SerializeField]
	private float _passiveMax = 5f;
	[SerializeField]
	private float _runChance = 0.4f;
	[SerializeField]
	private float _runSpeed = 2f;
	[SerializeField]
	private float _runSpeedOffset = 0.1f;
	[SerializeField]
	private float _hearDistance = 2f;

	private Animator _animator;
	private InteractiveTriggerListener _listener;
	private SpriteRenderer _renderer;
	private Vector3 _initPosition;

	private bool _dead;
	private bool _isFacingRight = true;
	private bool _atInitPosition = true;
	private bool _disturbed;
	private Coroutine _runAwayCoroutine;

	private void Awake()
	{
		_initPosition = transform.position;
		_animator = GetComponent<Animator>();
		_renderer = GetComponent<SpriteRenderer>();
		_listener = gameObject.InteractiveTriggerListener(true);

		// Each rat gets its own speed around _runSpeed; a speed of 2 with an offset of 0.1 gives a
		// value from 1.9 to 2.1 units per second.
		_runSpeed = Random.Range(_runSpeed - _runSpeedOffset, _runSpeed + _runSpeedOffset);
	}

	private void Start()
	{
		Damagable.Register(gameObject, 1f);

		if (Random.value > 0.5f)
		{
			FlipDirection();
		}
		StartCoroutine(RatLogic());
		StartCoroutine(CheckPlayerIsNear());
	}

	private void OnEnable()
	{
		_listener.Notified += OnNotified;
	}

	private void OnDisable()
	{
		_listener.Notified -= OnNotified;
	}

	public float OnDamaged(DamageIndo damage)
	{
		return 1f;
	}

	/// <summary>
	/// Death goes through the trigger listener: OnDestroyed notifies it, and OnNotified, which runs
	/// for any key, calls OnDead, where repeated calls are ignored.
	/// </summary>
	public void OnDestroyed(DamageIndo finalDamage)
	{
		_listener.Notify(0, false);
	}

	private void OnNotified(int key, bool loaded)
	{
		OnDead();
	}

	private void OnDead()
	{
		if (_dead)
		{
			return;
		}
		_dead = true;

		_animator.Play(GameManager.AnimHash.Dead);
		// Removing the box collider stops further hits; 0.2 seconds later any running tween is
		// stopped and the position is snapped to multiples of 0.0625.
		Destroy(GetComponent<BoxCollider2D>());

		this.DelayedAction(0.2f, () =>
		{
			transform.DOKill();
			transform.position = ProGrids.pg_Util.SnapValue(transform.position, 0.0625f);
		});
	}

	private IEnumerator CheckPlayerIsNear()
	{
		while (!_dead)
		{
			yield return null;
			float distanceToPlayer = Vector3.Distance(GameManager.Player.transform.position, transform.position);
			_disturbed = distanceToPlayer < _hearDistance;
			// Only one RunAway runs at a time; it clears _runAwayCoroutine when it ends, so the
			// next disturbance can start another.
			bool startRun = _disturbed && _runAwayCoroutine == null;
			if (startRun)
			{
				_runAwayCoroutine = StartCoroutine(RunAway());
			}
		}
	}

	private IEnumerator RunAway()
	{
		while (!_dead && _disturbed)
		{
			// PointToRun is preferred. If it lies within _hearDistance, the rat flees to the
			// escape point on the side away from the player, and if that is also too close, to the
			// other one. For a rat at x 0 with a hear distance of 2, PointToRun at 1 and the
			// player to the right, the left escape point is chosen.
			bool playerAtRight = GameManager.Player.transform.position.x - transform.position.x > 0;
			float destination = PointToRun.x;
			bool isTooClose = Mathf.Abs(destination - transform.position.x) < _hearDistance;
			if (isTooClose)
			{
				destination = playerAtRight ? LeftPointToEscape.x : RightPointToEscape.x;
			}
			isTooClose = Mathf.Abs(destination - transform.position.x) < _hearDistance;
			if (isTooClose)
			{
				destination = playerAtRight ? RightPointToEscape.x : LeftPointToEscape.x;
			}
			yield return StartCoroutine(RunToPoint(destination));
		}
		_runAwayCoroutine = null;
	}

	private IEnumerator RatLogic()
	{
		while (!_dead)
		{
			yield return new WaitForSeconds(Random.Range(_passiveMin, _passiveMax));

			if (_dead)
			{
				break;
			}
			if (_runAwayCoroutine != null)
			{
				// if player is near - skip
			}
			else
			{
				if (WithRun && Random.value <= _runChance)
				{
					// Runs alternate between PointToRun and the start position; the flag flips
					// before the run, so an interrupted run still switches the next target.
					float destination = _atInitPosition ? PointToRun.x : _initPosition.x;
					_atInitPosition = !_atInitPosition;
					yield return StartCoroutine(RunToPoint(destination));
				}
				else
				{
					_animator.Play(GameManager.AnimHash.RatStand);
				}
			}
		}
	}

	private IEnumerator RunToPoint(float runTo)
	{
		bool destAtRight = runTo > transform.position.x;
		if (destAtRight != _isFacingRight)
		{
			FlipDirection();
		}

		_animator.Play(GameManager.AnimHash.RatRun);
		// Killing earlier tweens keeps RatLogic and RunAway from moving the rat at the same time;
		// SetSpeedBased makes _runSpeed a speed in units per second instead of a duration.
		transform.DOKill();
		yield return transform.DOMoveX(runTo, _runSpeed)
			.SetEase(Ease.Linear)
			.SetSpeedBased()
			.Play()
			.WaitForCompletion();

		// Idle is not played after death or while fleeing, so the dead or run animation is kept.
		if (_dead || _disturbed)
		{
			yield break;
		}
		_animator.Play(GameManager.AnimHash.Idle);
	}

	private void FlipDirection()
	{
		_isFacingRight = !_isFacingRight;
		// The sprite faces right when unflipped.
		_renderer.flipX = !_isFacingRight;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white.WithAlphaSetTo(0.4f);
		Gizmos.DrawWireSphere(transform.position, _hearDistance);
	}
}
