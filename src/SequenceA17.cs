/*
 * Drives an NPC through ordered keys from its own listener. Key 1 starts a dialog, and key 2 runs
 * the NPC to _runTo and then notifies key 3 itself. Key 3 plays the repair animation, and key 4
 * empties the outside train and replaces the NPC with its end object and cargo. Keys lower than
 * the last handled one are ignored.
 */
using DG.Tweening;
using UnityEngine;

public class SequenceA17 : MonoBehaviour
{
    [SerializeField] float _runSpeed = 5;
    [Header("Key 1: Dialog", order = 1)]
    [Header("Key 2: Dialog end, run", order = 2)]
    [Header("Key 3: Run end, repair", order = 3)]
    [Header("Key 4: Repair end, second dialog", order = 4)]
    [SerializeField] Transform _runTo;
    [SerializeField] GameObject _npcEnd;
    [SerializeField] GameObject _cargo;

    Animator _animator;
    DialogSystem _dialog;
    InteractiveTriggerListener _listener;
    SpriteRenderer _renderer;
    /// <summary>
    /// -1 means no key has been handled yet, so the first notification is accepted whatever its
    /// key.
    /// </summary>
    int _latestKey = -1;

    void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener(true);
        _animator = GetComponent<Animator>();
        _dialog = GetComponent<DialogSystem>();
        _renderer = GetComponent<SpriteRenderer>();
        _npcEnd.SetActive(false);
        _cargo.SetActive(false);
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
        // Only lower keys are rejected, so a repeated key runs again.
        if (_latestKey > key)
            return;
        if (key == 1)
            _dialog.OnInteracted();
        if (key == 2)
        {
            // SetSpeedBased makes _runSpeed a speed in units per second rather than a duration.
            transform.DOMove(_runTo.position, _runSpeed).SetEase(Ease.Linear).SetSpeedBased()
            .OnComplete(() =>
            {
                _listener.Notify(3);
            });
            _animator.Play("Run");
        }
        // The sprite is flipped only while running; every other key resets it.
        _renderer.flipX = key == 2;
        if (key == 3)
        {
            // If key 3 is the first key handled, the run never happened, so the NPC is placed at
            // the target directly.
            if (_latestKey == -1)
                transform.position = _runTo.position;
            _animator.Play("Repair");
        }
        if (key == 4)
            TrainOutside.Instance.ChangeTrainTo(TrainController.TrainType.Empty);
        _npcEnd.SetActive(key == 4);
        _cargo.SetActive(key == 4);
        // From key 4 on the NPC sprite is hidden and _npcEnd stands in for it.
        _renderer.enabled = key < 4;
        _latestKey = key;
    }
}
