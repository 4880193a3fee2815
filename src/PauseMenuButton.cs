/*
 * Highlights a pause menu entry by colouring its texts and showing its background image. It keeps
 * that highlight in step with EventSystem selection and mouse hover, so only one entry looks
 * selected when mouse and gamepad are mixed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityQuery;

public class PauseMenuButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler
, IPointerExitHandler, IPointerClickHandler
{
    #region Variables
    [SerializeField]
    private TextMeshProUGUI[] _textElements;
    [SerializeField]
    private Image _buttonImage;

    private Button _button;

    private PauseMenu _pauseMenu;
    #endregion

    #region Monobehaviour logic
    void Awake()
    {
        // Falls back to all child texts and the object's own Image when the inspector fields are
        // left empty.
        if (_textElements.IsNullOrEmpty()) _textElements = GetComponentsInChildren<TextMeshProUGUI>();
        if (_buttonImage == null) _buttonImage = GetComponent<Image>();

        // Expects the PauseMenu two levels up in the hierarchy. If it isn't there, UnselectAll
        // does nothing.
        _pauseMenu = transform.parent.parent.GetComponent<PauseMenu>();
        _button = GetComponent<Button>();
    }
    void Start()
    {
        SetSelected(false);
    }
    #endregion
    #region Public functions
    public void SetSelected(bool selected)
    {
        // Unselected text is dark grey (64, 64, 64) and the background image is fully transparent.
        Color32 color = selected ? (Color32)Color.white : new Color32(64, 64, 64, 255);

        System.Array.ForEach(_textElements, t => t.color = color);

        _buttonImage.SetAlpha(selected ? 1 : 0);

        // Selecting through the Button moves the EventSystem selection here too, so gamepad
        // navigation continues from the hovered entry.
        if (selected) _button.Select();
    }
    #endregion
    #region Private functions
    void UnselectAll()
    {
        if (_pauseMenu == null) return;

        // Relies on PauseMenu.Buttons, which PauseMenu fills in its Awake.
        for (int i = 0; i < _pauseMenu.Buttons.Length; i++)
            _pauseMenu.Buttons[i].SetSelected(false);
    }
    #endregion

    #region Events
    public void OnPointerClick(PointerEventData eventData)
    {
        UnselectAll();
    }
    public void OnSelect(BaseEventData eventData)
    {
        SetSelected(true);
    }
    public void OnDeselect(BaseEventData eventData)
    {
        SetSelected(false);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Clears every sibling first, so a button still selected through the EventSystem doesn't
        // stay lit next to the hovered one.
        UnselectAll();
        SetSelected(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        SetSelected(false);
    }
    #endregion
}
