/*
 * Shows a short popup above the player listing picked-up entries, then fades it away. ShowPopup
 * fills three text columns and restarts PlayPopup. PlayPopup fades in while rising, holds, fades
 * out and clears the texts. While the popup is visible, Update moves the panel to the screen point
 * of the tracked world position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class PopupText : MonoBehaviour
{
    private const char GarbageSymbol = '$';
    private const char AmountSymbol = 'x';

    #region Variables
    [SerializeField, MustBeAssigned]
    private TextMeshProUGUI _namesText;
    [SerializeField, MustBeAssigned]
    private TextMeshProUGUI _countText;
    [SerializeField, MustBeAssigned]
    private TextMeshProUGUI _simpleText;
    [SerializeField, MustBeAssigned, Space]
    private RectTransform _popupPanel;

    private CanvasGroup _canvas;
    private bool _visible;

    private Vector3 _desiredWorldPosition;
    #endregion


    #region Monobehaviour logic
    void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
        _canvas.alpha = 0;

        ClearValues();
    }
    #endregion
    #region Public functions
    public void ShowPopup(PopupTextEntry[] items)
    {
        // Stops the popup by its string name, which works because PlayPopup is started by name.
        // This cuts a running popup short before its texts are replaced.
        StopCoroutine("PlayPopup");
        ClearValues();

        // Simple mode applies only when no entry is garbage and none has Value above 1. Then only
        // names are shown, in _simpleText.
        bool simplePresentation = !items.Any(i => i.IsGarbage || i.Value > 1);

        for (int i = 0; i < items.Length; i++)
        {
            PopupTextEntry item = items[i];
            char symbol = item.IsGarbage ? GarbageSymbol : AmountSymbol;
            // Every entry adds one line to each of the three texts, so rows line up across the
            // columns. Entries with nothing to count get blank lines.
            bool complexPresentation = (!simplePresentation && (item.IsGarbage || item.Value > 1));
            // Garbage puts the symbol after the value and items put it before. For example,
            // garbage 5 gives "5$" and item 3 gives "x3".
            string content = item.IsGarbage ? item.Value + symbol.ToString() : symbol.ToString() + item.Value;

            _simpleText.text += (simplePresentation ? "\n" + item.Name : "\n");
            _namesText.text += (!simplePresentation ? "\n" + item.Name : "\n");
            _countText.text += (complexPresentation ? "\n" + content : "\n");
        }
        _simpleText.text += "\n";
        _namesText.text += "\n";
        _countText.text += "\n";

        StartCoroutine("PlayPopup");
    }
    public void ShowPopup(PopupTextEntry entry)
    {
        ShowPopup(new PopupTextEntry[] { entry });
    }
    public void ShowPopup(string text)
    {
        ShowPopup(new PopupTextEntry { Name = text });
    }
    #endregion

    #region Private functions
    void Update()
    {
        if (!_visible) return;

        _popupPanel.anchoredPosition = CameraManager.Camera.WorldToScreenPoint(this._desiredWorldPosition);
    }
    IEnumerator PlayPopup()
    {
        const float _TimeToFade = .5f;
        const float _ShowTime = 3f;

        _visible = true;
        float elapsed = 0;

        // The start point is taken once, 1.5 units above the player, and the popup rises 0.5 units
        // from it during the fade-in. After that the popup stays at that world point even if the
        // player moves.
        Vector3 initWorldPos = GameManager.Player.transform.position + new Vector3(0, 1.5f);
        Vector3 newworldPos = new Vector3(initWorldPos.x, initWorldPos.y + .5f);

        while (elapsed <= _TimeToFade)
        {
            // Scaled time is used here, and by WaitForSeconds below, so the popup freezes while
            // timeScale is 0.
            elapsed += Time.deltaTime;
            _canvas.alpha = Mathf.Lerp(0, 1, elapsed / _TimeToFade);

            _desiredWorldPosition = Vector3.Lerp(initWorldPos, newworldPos, elapsed / _TimeToFade) / SmartScale.Scale;

            yield return null;
        }

        yield return new WaitForSeconds(_ShowTime);

        elapsed = 0;
        while (elapsed <= _TimeToFade)
        {
            elapsed += Time.deltaTime;
            _canvas.alpha = Mathf.Lerp(1, 0, elapsed / _TimeToFade);
            yield return null;
        }

        // Clearing the texts and the visible flag ends the position tracking in Update.
        this.ClearValues();
        _visible = false;
    }
    private void ClearValues()
    {
        this._namesText.text = string.Empty;
        this._countText.text = string.Empty;
        this._simpleText.text = string.Empty;
    }
    #endregion
}
