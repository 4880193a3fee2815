/*
 * Starts with the end boss hidden and the code raised 30 units. Any notification hides the
 * passengers and start boss, shows the end boss, lowers the code back by 30 and empties the
 * outside train.
 */
using UnityEngine;

public class SequenceE43 : MonoBehaviour
{
    [SerializeField] GameObject _passangersToHide;
    [SerializeField] GameObject _bossOnStart;
    [SerializeField] GameObject _bossOnEnd;
    [Space]
    [SerializeField] CodeSource _code;

    InteractiveTriggerListener _listener;

    void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener();
        _bossOnEnd.SetActive(false);
        // Unlike the other sequences, the code starts raised here, and the -30 offset in
        // OnNotified returns it to its scene position.
        _code.transform.OffsetY(30);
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
        _passangersToHide.SetActive(false);
        _bossOnStart.SetActive(false);
        _bossOnEnd.SetActive(true);
        _code.transform.OffsetY(-30);
        TrainOutside.Instance.ChangeTrainTo(TrainController.TrainType.Empty);
    }
}
