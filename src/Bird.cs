/*
 * An ambient bird that idles with random peck and eat animations until a sound disturbs it or it
 * is killed. On a sound, it turns away from the source, picks a random horizontal drift in that
 * direction, and calls Notify(0) on its listener, then again ten seconds later. _saveStateNotify
 * is set just before the immediate Notify, so the first Notified callback after a disturbance
 * returns early. Any other callback destroys the bird. On death it plays the death animation,
 * removes its collider and destroys itself after one second.
 */
using System;
using System.Collections;
using SolteTo; using UnityEngine; using UnityQuery;using Random = UnityEngine.Random;

public class Bird : MonoBehaviour, IDamagable
{
    private const float PassiveMin = 3;
    private const float PassiveMax = 8;

    public float DetectionRange;
    public float FlySpeed;

    private bool _disturbed;
    private bool _isFacingRight = true;
    private bool _isDead;
    private float _randomX;

    private Animator _animator;
    private SoundListener _soundListener;
    private InteractiveTriggerListener _listener;
	private bool _saveStateNotify;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _soundListener = GetComponent<SoundListener>();
        _listener = gameObject.InteractiveTriggerListener();
    }



    private void Start()
    {
        Damagable.Register(gameObject, 1f);
        // A coin flip picks the starting facing. FlipDirection keeps _isFacingRight and the sign
        // of the x scale in step.
        if(Random.value > 0.5f)FlipDirection();
        StartCoroutine(BirdLogic());
    }

    private void OnEnable()
    {
        _listener.Notified += OnNotified;
        _soundListener.SoundDetected += Disturb;
    }

    private void OnDisable()
    {
        _listener.Notified -= OnNotified;
        _soundListener.SoundDetected -= Disturb;
    }

    public float OnDamaged(DamageIndo damage)
    {
        return 1;
    }

    public void OnDestroyed(DamageIndo damage)
    {
		SteamManager.SetAchievement(SteamManager.Achievement.AchShootBirds);
        _isDead = true;
        _animator.SetBool("IsDead",true);
        Destroy(GetComponent<BoxCollider2D>());
        Destroy(gameObject, 1);
    }

    /// <summary>
    /// Only the first callback after the flag is set is skipped, because the flag is cleared here.
    /// </summary>
    private void OnNotified(int key, bool loaded)
    {
        if (_saveStateNotify)
        {
            _saveStateNotify = false;
            return;
        }

        Destroy(gameObject);
    }

    private void Disturb(Vector2 pos)
    {
        _disturbed = true;
        _animator.SetBool("Disturbed", true);

	    // right is true when the sound came from the right of the bird.
	    bool right = pos.x - transform.position.x > 0;

		// Flips when facing toward the sound; the horizontal drift then follows the new facing,
		// away from it.
		if (_isFacingRight == right)
        {
            FlipDirection();
        }
        // For example, facing right with FlySpeed 4, the drift is a random value from 0 to 4;
        // facing left, it is from -4 to 0.
        _randomX = Random.Range(0f, _isFacingRight ? FlySpeed : FlySpeed*-1);

	    _saveStateNotify = true;
		_listener.Notify(0);

		StartCoroutine(MyCoroutine.DelayedAction(10, () => _listener.Notify(0) ));
        
    }

    private void Fly()
    {
        StartCoroutine(FlyCoroutine());
    }

    private IEnumerator FlyCoroutine()
    {
        yield return null;

        while(!_isDead)
        {
            var flyTo = new Vector2(_randomX, FlySpeed)*Time.deltaTime;
            transform.Translate(flyTo);
            yield return null;
        }
    }

    private IEnumerator BirdLogic()
    {
        // Waits 3 to 8 seconds between idle animations. Death or disturbance is checked only after
        // each wait, so the loop can run one more animation after either.
        yield return new WaitForSeconds(Random.Range(PassiveMin, PassiveMax));

        while (!_isDead && !_disturbed)
        {
            // About 30% of idle cycles peck and the rest eat.
            _animator.Play(Random.value < 0.3f ? GameManager.AnimHash.BirdPeck : GameManager.AnimHash.BirdEat);
            yield return new WaitForSeconds(Random.Range(PassiveMin, PassiveMax));
        }
    }

    private void FlipDirection()
    {
        _isFacingRight = !_isFacingRight;
        var localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
    }
}
