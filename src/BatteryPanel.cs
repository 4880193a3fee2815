/*
 * A slot that takes a battery from the player's hand. If a battery is in hand, interacting removes
 * it, plays the insert sound and disables the trigger. Without one, it opens a modal popup that
 * freezes player input until the input system reports the modal closed. Filled and the filled
 * sprite are set only in the TriggerDisabled handler, so they follow the trigger's disabled state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine; using UnityEngine.UI;
using SolteTo;
using UnityQuery;

public class BatteryPanel : MonoBehaviour, IInteractive
{
	[MustBeAssigned]
    [SerializeField]
    private GameObject _popup;

    [SerializeField]
    [MustBeAssigned]
    private Sprite _filled;

    [SerializeField]
    private Sound _onBatteryInsert;


    private InteractiveTrigger _trigger;
    private SpriteRenderer _renderer;
    private bool _popupActive;

    public bool Filled { get; private set; }

    private void Awake()
    {
        _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
        _renderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        _trigger.TriggerDisabled += OnTriggerDisabled;
    }

    private void OnDisable()
    {
        _trigger.TriggerDisabled -= OnTriggerDisabled;
    }

    public bool ReadyToInteract
    {
        get { return !Filled; }
    }

    public void OnInteracted()
    {
        // _popupActive keeps a second interaction from opening another popup and starting another
        // coroutine while one is open.
        if (Filled || _popupActive)return;

        bool filled = FillPanel();

        if (!filled)
        {
            ShowPopup();
        }
    }

    /// <summary>
    /// Filled is set here rather than in FillPanel, so the panel fills whenever the trigger is
    /// disabled, whatever disabled it.
    /// </summary>
    private void OnTriggerDisabled()
    {
        Filled = true;
        _renderer.sprite = _filled;
    }

    private bool FillPanel()
    {
        if (GameManager.Player.Hand.ItemType != ItemType.Baterry)
        {
            return false;
        }

        GameManager.Player.Hand.RemoveItem();

        if (_onBatteryInsert.IsNotEmpty())
        {
            GameManager.Audio.Play(_onBatteryInsert);
        }

        _trigger.Disable();
        return true;
    }

    private void ShowPopup()
    {
        _popupActive = true;
        _popup.SetActive(true);
        GameManager.Player.InputDisabled = true;
        StartCoroutine(RemoveOnAction());
    }

    private IEnumerator RemoveOnAction()
    {
        // The 0.2 second wait comes before any close check, so the popup stays up at least that
        // long.
        yield return new WaitForSeconds(0.2f);

        // CloseModal is polled once per frame until it returns true; only then are input, the
        // popup flag and the cursor restored.
        while (!GameManager.Input.CloseModal(attackWillCloseModal: true))
        {
            yield return null;
        }

        GameManager.Player.InputDisabled = false;
        _popup.SetActive(false);
        _popupActive = false;
        GameManager.Interface.TriggerCursor(false);
    }
}
