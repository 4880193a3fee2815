/*
 * An interactable that only works once its linked BatteryPanel is filled. While the panel is
 * empty, an interaction can show a localized popup and play a sound. Once it is filled, an
 * interaction plays another sound and sends _notificationKey to the trigger's listeners. With
 * _workOnce set, it disables its trigger first so that it fires once.
 */
using UnityEngine;

using I2.Loc;

public class BatteryDependentPanel : MonoBehaviour, IInteractive
{
    [SerializeField]
    [MustBeAssigned]
    private BatteryPanel _panel;

    [SerializeField]
    private Sound _playOnNotFilled;
    [SerializeField]
    private Sound _playOnFilled;

    [SerializeField]
    private int _notificationKey;

    [SerializeField]
    private bool _workOnce;

    [SerializeField]
    private bool _usePopup;
    [TermsPopup]
    [SerializeField]
    private string _popupTerm;

    private InteractiveTrigger _trigger;
    private bool _disabled;

    private void Awake()
    {
        _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
        // When the trigger reports that it is disabled, _disabled is set. This turns
        // ReadyToInteract false and makes the filled branch return before it notifies again.
        _trigger.TriggerDisabled += () => _disabled = true;
    }

    public bool ReadyToInteract
    {
        get { return !_disabled; }
    }

    public void OnInteracted()
    {
        if (!_panel.Filled)
        {
            if (_usePopup)
            {
                GameManager.Interface.PopupText.ShowPopup(ScriptLocalization.Get(_popupTerm));
            }

            if (_playOnNotFilled.IsNotEmpty())
            {
                GameManager.Audio.Play(_playOnNotFilled);
            }
        }
        else
        {
            if (_disabled)
            {
                return;
            }

            // With _workOnce set, the trigger is disabled before listeners are notified, so this
            // interaction still sends its key.
            if (_workOnce)
            {
                _trigger.Disable();
            }

            if (_playOnFilled.IsNotEmpty())
            {
                GameManager.Audio.Play(_playOnFilled);
            }
            _trigger.NotifyListeners(_notificationKey);

        }
    }
}
