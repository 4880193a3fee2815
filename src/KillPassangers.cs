/*
 * On a notification with its configured key, shows the _guro object and hides each listed
 * passenger after calling GameManager.Items.GetPassanger with its name and true. It unsubscribes
 * after the first matching key.
 */
using Passangers;
using UnityEngine;

public class KillPassangers : MonoBehaviour
{
    [MustBeAssigned]
    [SerializeField] int _byKey;
    [SerializeField] PassangerController[] _passangers;
    [MustBeAssigned]
    [SerializeField] GameObject _guro;

    InteractiveTriggerListener _listener;

    void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener();
        // The object starts hidden and only a matching notification shows it.
        _guro.SetActive(false);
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
        _listener.Notified -= OnNotified;
        _guro.SetActive(true);
        for (int i = 0; i < _passangers.Length; i++)
        {
            // Empty array slots are skipped, so they neither reach GetPassanger nor are hidden.
            if (_passangers[i] == null)
                continue;
            GameManager.Items.GetPassanger(_passangers[i].name, true);
            _passangers[i].HidePassanger();
        }
    }
}
