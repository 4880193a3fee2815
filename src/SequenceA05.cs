/*
 * Hides the end boss and lowers the code object 30 units on Awake. Any notification then swaps the
 * start boss for the end boss and raises the code by 30.
 */
using UnityEngine;

public class SequenceA05 : MonoBehaviour
{
    [SerializeField] GameObject _bossOnStart;
    [SerializeField] GameObject _bossOnEnd;
    [Space]
    [SerializeField] GameObject _code;

    InteractiveTriggerListener _listener;

    void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener();
        _code.transform.OffsetY(-30);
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
        _bossOnStart.SetActive(false);
        _bossOnEnd.SetActive(true);
        // This cancels the -30 applied in Awake, so after one notification the code is back at its
        // scene position.
        _code.transform.OffsetY(30);
    }
}
