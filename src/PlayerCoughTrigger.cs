/*
 * Any notification starts a coroutine that eases the player's speed factor down with screen
 * effects and then locks input while the named animation plays for two seconds. After that it
 * returns to idle, restores input and eases the speed back up. The trigger enabled in Start
 * disables itself on interaction, and no key is checked.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerCoughTrigger : MonoBehaviour
{
    [MustBeAssigned][SerializeField] string _animationName;
    [SerializeField] float _dropSpeedTo = 0.5f;
    [SerializeField] float _dropSpeedTime = 4;
    [SerializeField] float _restoreSpeedFrom = 0.8f;
    [SerializeField] float _restoreSpeedTime = 4;
    [SerializeField] float _restoreSpeedTo = 1;
    [SerializeField] float _effectsFadeOutFactor = 3;

    [Space]
    [SerializeField] bool _affectAnimation;

    InteractiveTriggerListener _trigger;

    void Awake()
    {
        _trigger = gameObject.InteractiveTriggerListener(true);
    }

    void Start()
    {
        gameObject.EnableInteractiveTrigger(InteractiveTriggerType.DisableOnInteract);
    }

    void OnEnable()
    {
        _trigger.Notified += OnNotified;
    }

    void OnDisable()
    {
        _trigger.Notified -= OnNotified;
    }

    void OnNotified(int key, bool loaded)
    {
        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        // The speed factor drives the animation during the slowdown only when _affectAnimation is
        // set.
        if (_affectAnimation)
            GameManager.Player.SpeedFactorAffectAnimation = true;
        GameManager.Interface.ScreenEffects(0.7f, 15);
        // The tween reads and writes GameManager.Player.SpeedFactor directly, and the coroutine
        // resumes only when it has reached _dropSpeedTo. With the defaults it eases to 0.5 over 4
        // seconds.
        yield return DOTween.To(() => GameManager.Player.SpeedFactor, s => GameManager.Player.SpeedFactor = s, _dropSpeedTo, _dropSpeedTime).WaitForCompletion();
        GameManager.Player.InputDisabled = true;
        GameManager.Interface.ScreenEffects(0.5f, 10);
        yield return new WaitForSeconds(0.5f);
        GameManager.Interface.ScreenEffects(0.2f, _effectsFadeOutFactor);
        // The flag is cleared for the two seconds the named animation plays, whatever
        // _affectAnimation says.
        GameManager.Player.SpeedFactorAffectAnimation = false;
        GameManager.Player.Animator.Play(_animationName);
        yield return new WaitForSeconds(2);
        if (_affectAnimation)
            GameManager.Player.SpeedFactorAffectAnimation = true;
        GameManager.Player.Animator.Play(GameManager.AnimHash.Idle);
        GameManager.Player.InputDisabled = false;
        // Speed jumps from the dropped value to _restoreSpeedFrom before easing. With the defaults
        // it goes from 0.5 to 0.8, then reaches 1 over 4 seconds.
        GameManager.Player.SpeedFactor = _restoreSpeedFrom;
        yield return DOTween.To(() => GameManager.Player.SpeedFactor, s => GameManager.Player.SpeedFactor = s, _restoreSpeedTo, _restoreSpeedTime).WaitForCompletion();
        // Setting the target again after completion leaves SpeedFactor exactly at _restoreSpeedTo.
        GameManager.Player.SpeedFactor = _restoreSpeedTo;
        GameManager.Player.SpeedFactorAffectAnimation = false;
    }
}
