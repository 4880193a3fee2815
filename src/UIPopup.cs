/*
 * Interactive object that opens a UI panel. Interacting disables player input, shows the cursor
 * and starts a coroutine. The coroutine shows the panel, waits for a close input or the close
 * button, then hides the panel and restores input. At Start the panel is detached from this object
 * and hidden.
 */
using UnityEngine;
using System.Collections;
using TeldaliaBox;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("Interactive/UIPopup")]
public class UIPopup : MonoBehaviour, IInteractive
{
	[SerializeField] [MustBeAssigned] private GameObject _popupPanel;
	[SerializeField] private GameObject _focusObject;
	public Button CloseButton;
	public bool CloseWithMoving;
	public bool CloseWithAttack;
	public bool Disabled;
	private bool _toClose;

	public bool ToClose
	{
		// Reading clears the flag, so each close request is used up by one check in the wait loop.
		private get
		{
			var toClose = _toClose;
			_toClose = false;
			return toClose;
		}
		set { _toClose = value; }
	}

	public bool IsShown { get; private set; }

	private PopupTextController _popupText;
	private Button[] _childButtons;

	private void Awake()
	{
		_popupText = GetComponent<PopupTextController>();
	}

	private void Start()
	{
		if (_popupPanel.transform.IsChildOf(transform))
			_popupPanel.transform.SetParent(null);

		_popupPanel.SetActive(false);

		if (CloseButton != null)
		{
			CloseButton.onClick.AddListener(() =>
			{
				ToClose = true;
			});
		}

		_childButtons = _popupPanel.GetComponentsInChildren<Button>(true);

		for (var a = 0; a < _childButtons.Length; a++)
		{
			var button = _childButtons[a];

			button.onClick.AddListener(() =>
			{
				// When not using a controller, a clicked button is deselected after its click.
				if(GameManager.Input.UseContriller) return;
				
				if (EventSystem.current.currentSelectedGameObject == button.gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			});
		}
	}

	public bool ReadyToInteract
	{
		get { return !Disabled; }
	}

	public void OnInteracted()
	{
		if (Disabled)
		{
			return;
		}
		GameManager.Player.InputDisabled = true;
		GameManager.Interface.TriggerCursor(true);
		StartCoroutine(RemoveOnAction());
	}

	private IEnumerator RemoveOnAction()
	{
		IsShown = true;
		yield return null;
		if (_popupText != null)
		{
			_popupText.Hide();
		}
		_popupPanel.SetActive(true);
		yield return null;

		// If the panel is a UI element, it is centred on its anchors.
		RectTransform rectTransform = _popupPanel.transform as RectTransform;

		if (rectTransform != null)
			rectTransform.anchoredPosition = Vector2.zero;

		
		if (GameManager.Input.UseContriller)
		{
			this.DelayedUiSelection(_focusObject);
		}
		
		// Checks every frame until CloseModal reports a close input for the chosen moving and
		// attack options, or the close button has set ToClose.
		while (!GameManager.Input.CloseModal(CloseWithMoving, CloseWithAttack) && !ToClose)
		{
			

			yield return null;
		}

		yield return null;

		_popupPanel.SetActive(false);

		if (_popupText != null)
		{
			_popupText.Show();
		}

		GameManager.Interface.TriggerCursor(false);
		GameManager.Player.InputDisabled = false;
		// Clears the UI selection so focus does not stay on the hidden panel.
		EventSystem.current.SetSelectedGameObject(null);
		IsShown = false;
	}
}
