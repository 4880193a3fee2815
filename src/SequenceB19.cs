/*
 * Any notification runs a coroutine that disables the car's interactive trigger, hides the
 * passengers and start boss, shows the end boss and moves the code to its end position. It then
 * switches the outside train to Type3 and waits until the player is teleported next to the car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceB19 : MonoBehaviour
{
    [SerializeField] Interactive _carToDisable;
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
        // The end boss stays hidden until the notification swaps it in.
        _bossOnEnd.SetActive(false);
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
        _carToDisable.Trigger.Disable();
        _passangersToHide.SetActive(false);
        _bossOnStart.SetActive(false);
        _bossOnEnd.SetActive(true);
        _code.transform.position = _codeEndPosition.position;
        TrainOutside.Instance.ChangeTrainTo(TrainController.TrainType.Type3);
        // The target is the car's position shifted by -2 on x, so a car at x = 10 sends the player
        // to x = 8.
        yield return StartCoroutine(GameManager.Player.TeleportPlayerTo(_carToDisable.transform.position.OffsetX(-2)));
    }
}
