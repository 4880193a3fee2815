/*
 * Hosts the console's pages and their tab toggles. SetPage hides every page, shows the one
 * matching the chosen TrainConsolePage value, and raises PageChanged so the sub-panels reset their
 * inner pages. A power toggle from TrainSystemElectricity switches the map, chat and code tabs on
 * or off and returns to page 0. Two coroutines flicker a screen overlay and blink the sprites of
 * flagged tabs, and Update shows the chat unread mark.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrainConsolePanel : MonoBehaviour
{
	[HideInInspector]
	public TrainConsolePage CurrentPage = TrainConsolePage.None;

	/// <summary>
	/// Indexed by the TrainConsolePage value cast to int, so the order of pages must match that
	/// enum.
	/// </summary>
	public CanvasGroup[] Pages;
    [Space(20)]
    [SerializeField]
	private Toggle _mapButton = null;
	[SerializeField]
	private Sprite _mapBlinkSprite = null;
	[SerializeField]
	private Sprite _mapRegularSprite = null;
	[SerializeField]
	private Toggle _chatButton = null;
	[SerializeField]
	private Image _chatUnreadMark = null;
	[SerializeField]
	private Toggle _codeButton = null;
	[SerializeField]
	private Sprite _codeBlinkSprite = null;
	[SerializeField]
	private Sprite _codeRegularSprite = null;
	[SerializeField]
	private Toggle _miscButton = null;
	[SerializeField]
	private Sprite _miscBlinkSprite = null;
	[SerializeField]
	private Sprite _miscRegularSprite = null;
	[Space]
	[SerializeField]
	private Image _screenEffect = null;
	[SerializeField]
	private GameObject _firstSelected = null;



    public event Action PageChanged;

    [HideInInspector]
	public bool BlinkMap = false;
    [HideInInspector]
    public bool BlinkChat {get; set;} = false;
	[HideInInspector]
	public bool BlinkCode = false;
    [HideInInspector]
    public bool BlinkMisc = false;
    [HideInInspector]
    public bool PanelShown = false;
    /// <summary>
    /// Set by sub-panels while one of their inner pages is open and cleared when they return to
    /// their main page.
    /// </summary>
    public bool CloseLocked { get; set; } = false;


	private TrainSystemElectricity _electricity;
	private bool _firstSelect = true;
	private Image _mapButtonImage, _codeButtonImage, _miscButtonImage;

	private void Awake() {
		for (int i = 0; i < Pages.Length; i++) {
			CanvasGroup page = Pages[i];
			// Every page object is activated and then hidden through its CanvasGroup, so the page
			// components initialise even though only one page is visible later.
			page.gameObject.SetActive(true);
			MyUI.SetCanvasState(page, false);
		}
		_chatUnreadMark.gameObject.SetActive(false);

        _electricity = GetComponentInParent<TrainSystemElectricity>();
	}

	private void Start() {
        // Raised once at start so every subscriber begins on its default page.
        if(PageChanged != null) PageChanged();

		StartCoroutine(ButtonsBlink());
		StartCoroutine(ScreenEffect());
	}

	private void OnEnable() {
		_electricity.OnToggle += ElectricityToggle;
	}
	private void OnDisable() {
		_electricity.OnToggle -= ElectricityToggle;
	}
	/// <summary>
	/// Runs on both power on and power off, so either change returns the console to page 0. The
	/// misc tab's toggle is left as it is.
	/// </summary>
	private void ElectricityToggle(bool powered) {
		_mapButton.interactable = powered;
		_chatButton.interactable = powered;
		_codeButton.interactable = powered;
		SetPage(0);
	}


	private void Update() {
		UpdateChatButtonMark();
	}


	private void UpdateChatButtonMark() {
		// The mark shows only when the chat tab is not on and BlinkChat is set. The activeSelf
		// check avoids calling SetActive every frame.
		bool state = (!_chatButton.isOn) && BlinkChat;
		if(_chatUnreadMark.gameObject.activeSelf == state) {
			return;
		}
		_chatUnreadMark.gameObject.SetActive(state);
	}

	public void SetVisibility(bool visible) {
		MyUI.SetCanvasState(GetComponent<CanvasGroup>(), visible);
		if(visible) {
			// UGLY STYFF GOES HERE
			Toggle currentSelectedButton;
			if(CurrentPage == TrainConsolePage.Chat) {
				currentSelectedButton = _chatButton;
			} else if(CurrentPage == TrainConsolePage.Code) {
				currentSelectedButton = _codeButton;
			} else if(CurrentPage == TrainConsolePage.Map) {
				currentSelectedButton = _mapButton;
			} else {
				currentSelectedButton = _miscButton;
			}
			// _firstSelected on the first showing only; later showings select the current tab's
			// button.
			EventSystem.current.SetSelectedGameObject(_firstSelect ? _firstSelected : currentSelectedButton.gameObject);
			_firstSelect = false;
		}
        PanelShown = visible;
	}

	public void SetPage(int page) {
		// The int is cast straight to the enum and used as an index into Pages, so it must be
		// within Pages.
		CurrentPage = (TrainConsolePage)page;
        if(PageChanged != null) PageChanged();
		Array.ForEach(Pages, delegate(CanvasGroup p) {
			MyUI.SetCanvasState(p, false);
		});
		MyUI.SetCanvasState(Pages[(int)CurrentPage], true);
	}

	private IEnumerator ScreenEffect() {
		bool toggle = false;
		while(this.gameObject != null) {
			yield return new WaitForSeconds(0.05f);
			// Every 0.05 seconds the overlay alpha alternates: 0.3 and 0.1 while powered, 1 and
			// 0.8 while unpowered.
			float to = _electricity.IsActive ? 	(toggle ? 0.3f : 0.1f)
				: 								(toggle ? 1 : 0.8f);
			toggle = !toggle;
			_screenEffect.SetAlpha(to);
		}
	}

	private IEnumerator ButtonsBlink() {
		_mapButtonImage = _mapButton.GetComponent<Image>();
		_codeButtonImage = _codeButton.GetComponent<Image>();
		_miscButtonImage = _miscButton.GetComponent<Image>();
		
		bool blinkIn = false;
		while(this.gameObject != null) {
			// Ticks every 0.5 seconds; while unpowered, the tab sprites keep whatever they last
			// showed.
			yield return new WaitForSeconds(0.5f);
			if(!_electricity.IsActive) {
				continue;
			}

			// A tab that is on is left untouched. Otherwise the off phase restores its regular
			// sprite and the on phase swaps in the blink sprite, but only when its flag is set.
			if(!_mapButton.isOn) {
				if(!blinkIn) {
					_mapButtonImage.sprite = _mapRegularSprite;
				} else {
					if(BlinkMap) {
						_mapButtonImage.sprite = _mapBlinkSprite;
					}
				}
			}

			if(!_codeButton.isOn) {
				if(!blinkIn) {
					_codeButtonImage.sprite = _codeRegularSprite;
				} else {
					if(BlinkCode) {
						_codeButtonImage.sprite = _codeBlinkSprite;
					}
				}
			}

			if(!_miscButton.isOn) {
				if(!blinkIn) {
					_miscButtonImage.sprite = _miscRegularSprite;
				} else {
					if(BlinkMisc) {
						_miscButtonImage.sprite = _miscBlinkSprite;
					}
				}
			}

			blinkIn = !blinkIn;
		}
	}

}
