/*
 * Any notification runs a coroutine that swaps bosses, hides passengers, moves the code to its end
 * position and switches the outside train to Type4. It then blocks input, fades the screen, shows
 * a sprite, fades back and returns input about two seconds after the fade out finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceD31 : MonoBehaviour
{
    [SerializeField] GameObject _spriteToEnable;
    [SerializeField] GameObject _passangersToHide;
    [SerializeField] GameObject _bossOnStart;
    [SerializeField] GameObject _bossOnEnd;
    [Space]
    [SerializeField] GameObject _code;
    [SerializeField] Transform _codeEndPosition;

    InteractiveTriggerListener _listener;

    void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener();
        _bossOnEnd.SetActive(false);
        // The sprite stays hidden until the screen is covered.
        _spriteToEnable.SetActive(false);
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
        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        _passangersToHide.SetActive(false);
        _bossOnStart.SetActive(false);
        _bossOnEnd.SetActive(true);
        _code.transform.position = _codeEndPosition.position;
        TrainOutside.Instance.ChangeTrainTo(TrainController.TrainType.Type4);
        // Input is disabled one frame after the scene changes above.
        yield return null;
        GameManager.Player.InputDisabled = true;
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(1, 0));
        _spriteToEnable.SetActive(true);
        // The sprite stays on a covered screen for one second. The fade back is not awaited, so
        // the next one-second wait runs alongside it before input returns.
        yield return new WaitForSeconds(1);
        StartCoroutine(GameManager.Interface.Fader.ScreenFade(0, 0));
        yield return new WaitForSeconds(1);
        GameManager.Player.InputDisabled = false;
    }
}
