/*
 * Each panel's trigger disables itself on interaction, and a static flag shared by all panels
 * counts these. The first disabled panel only sets the flag, and the second notifies _toActivate
 * with key 0.
 */
using UnityEngine;

public class E49KeyPanel : MonoBehaviour
{
    [SerializeField] InteractiveTriggerListener _toActivate;

    InteractiveTrigger _trigger;
    static bool OneDisabled;

    void Awake()
    {
        _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.DisableOnInteract);
        // Each panel's Awake resets the shared flag, so it starts false whenever the panels load.
        OneDisabled = false;
    }

    void OnEnable()
    {
        _trigger.TriggerDisabled += TriggerDisabled;
    }

    void OnDisable()
    {
        _trigger.TriggerDisabled -= TriggerDisabled;
    }

    void TriggerDisabled()
    {
        if (!OneDisabled)
            OneDisabled = true;
        else
            _toActivate.Notify(0, false);
    }
}
