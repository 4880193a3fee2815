/*
 * Waits for a notification whose key matches _byKey, then runs a coroutine that plays the particle
 * effects one after another while two shadows tween to white and sounds play at the start and end.
 * It then fades the screen and loads the next scene after a delay. The handler unsubscribes itself
 * on the first matching key.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BreakTrain : MonoBehaviour
{
    [MustBeAssigned]
    [SerializeField] int _byKey;
    [SerializeField] float _timeToPlayEffects = 5;
    [SerializeField] float _onBlackScreenDelay = 5;
    [SerializeField] Sound _onEffectsStart;
    [SerializeField] Sound _onEffectsEnd;
    [Space]
    [SerializeField] ParticleSystem[] _effects;
    [SerializeField] SpriteRenderer _shadow1;
    [SerializeField] SpriteRenderer _shadow2;

    InteractiveTriggerListener _listener;

    void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener();
    }

    void OnEnable()
    {
        _listener.Notified += OnNotified;
    }

    void OnDisable()
    {
        _listener.Notified -= OnNotified;
    }

    void OnNotified(int key, bool loaded)
    {
        if (key != _byKey)
            return;
        // Unsubscribing first means later notifications with the same key cannot start a second
        // overlapping run while the object stays enabled.
        _listener.Notified -= OnNotified;
        StartCoroutine(EnableEffects());
    }

    IEnumerator EnableEffects()
    {
        _shadow1.DOKill();
        _shadow1.DOColor(Color.white, 2).SetEase(Ease.InBounce);
        if (_onEffectsStart.IsNotEmpty())
            GameManager.Audio.Play(_onEffectsStart);
        for (int i = 0; i < _effects.Length; i++)
        {
            // The second shadow starts brightening with the third effect, so with fewer than three
            // effects it never changes.
            if (i == 2)
            {
                _shadow2.DOKill();
                _shadow2.DOColor(Color.white, 2).SetEase(Ease.InBounce);
            }
            _effects[i].Play();
            // The total time is split evenly between effects: the default 5 seconds with four
            // effects gives 1.25 seconds per wait.
            yield return new WaitForSeconds(_timeToPlayEffects / _effects.Length);
        }
        if (_onEffectsEnd.IsNotEmpty())
            GameManager.Audio.Play(_onEffectsEnd);
        // The fade is not awaited; the black-screen delay that follows runs alongside it before
        // the scene loads.
        StartCoroutine(GameManager.Interface.Fader.ScreenFade(1, 0));
        yield return new WaitForSeconds(_onBlackScreenDelay);
        GameManager.SceneManager.LoadScene(SceneToLoad.Next);
    }
}
