/*
 * Highlights a menu button by turning its texts white and showing its image, or unhighlights it by
 * turning the texts dark gray and hiding the image. Pointer hover and click first clear every
 * button listed in MainMenuSettings.Instance, so the mouse leaves only one highlighted; select and
 * deselect events toggle just this button. Highlighting also makes the underlying Button the
 * selected object.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityQuery;
using Debug = UnityEngine.Debug;
using I2.Loc;
using DG.Tweening;
using UnityEngine.Serialization;

public class MainMenuButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler,
    IPointerExitHandler
    , IPointerClickHandler
{
    //Elements to change color
    [SerializeField]
    private TextMeshProUGUI[] _textElements;

    //Element to display over
    [SerializeField]
    private Image _buttonImage;

    //Actual button
    [SerializeField]
    private Button _button;

    /// <summary>
    /// Unassigned references fall back to components on this object or its children, and the button
    /// starts unhighlighted.
    /// </summary>
    private void Start()
    {
        if (_textElements.IsNullOrEmpty())
        {
            _textElements = GetComponentsInChildren<TextMeshProUGUI>();
        }

        if (_buttonImage == null)
        {
            _buttonImage = GetComponent<Image>();
        }

        if (_button == null)
        {
            _button = GetComponent<Button>();
        }

        SetSelected(false);
    }

    public void SetSelected(bool selected)
    {
        Color32 color = (selected ? (Color32)Color.white : new Color32(64, 64, 64, 0xFF));
        Array.ForEach(_textElements, t => t.color = color);

        // With no image it logs the object name and returns after recoloring, so the Button is
        // never selected.
        if (_buttonImage == null)
        {
            Debug.Log(name);

            return;
        }

        _buttonImage.SetAlpha(selected ? 1 : 0);
        if (selected)
        {
            if (_button == null)
            {
                Debug.Log(name);

                return;
            }

            _button.Select();
        }
    }

    /// <summary>
    /// Does nothing when there is no settings instance or its button list is empty.
    /// </summary>
    private void UnselectAll()
    {
        if (MainMenuSettings.Instance == null || MainMenuSettings.Instance.Buttons.IsNullOrEmpty())
            return;

        for (int i = 0; i < MainMenuSettings.Instance.Buttons.Length; i++)
        {
            MainMenuSettings.Instance.Buttons[i].SetSelected(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UnselectAll();
        SetSelected(true);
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
        UnselectAll();
        SetSelected(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetSelected(false);
    }
}
