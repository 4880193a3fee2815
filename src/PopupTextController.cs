/*
 * Shows a text label on a separately created UI object, pinned above this object and faded in or
 * out as the interaction system selects or unselects it. Initialize must run first: it creates the
 * popup from the interface's regular text prefab, caches its panel, text and canvas group, and
 * fixes the anchor point. Before that, the setters, Show and Hide only log an error. Start calls
 * Initialize only when _fillWithTerm is set, then fills in the localized term. Update then keeps
 * the panel at the anchor's screen point while it is visible.
 */
using System;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class PopupTextController : MonoBehaviour, IInteractiveSelection
{
	public PopupTextController.PopupShowType ShowType;

	[SerializeField]
	[Space]
	private bool _fillWithTerm;

	[SerializeField]
	[TermsPopup("")]
	private string _termToUse;

	private TextMeshProUGUI _text;

	private CanvasGroup _canvas;

	private RectTransform _textPanel;

	private Vector3 _desiredPosition;

	private bool _initialized;

	private bool _enabled = true;
	
	public bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			// Disabling hides the popup at once, but enabling it again does not show it; the next
			// Show call does.
			_enabled = value;
			if (!value)
			{
				Hide(true);
			}
		}
	}

	private void Awake()
	{
		gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
	}

	private void Start()
	{
		if (!_fillWithTerm)
		{
			return;
		}
		Initialize();
		SetText(ScriptLocalization.Get(_termToUse, false, 0));
	}

	public void SetColor(Color color)
	{
		if (!_initialized)
		{
			Debug.LogError(name + " caused: Not Initialized", this);
			return;
		}
		float a = _text.color.a;
		_text.color = new Color(color.r, color.g, color.b, a);
	}

	public void SetText(string text)
	{
		if (!_initialized)
		{
			Debug.LogError(name + " caused: Not Initialized", this);
			return;
		}
		_text.text = text;
	}

	public void Show(bool instant = false)
	{
		if (!_initialized)
		{
			Debug.LogError(name + " caused: Not Initialized", this);
			return;
		}
		// Only OnPlayerNear popups change alpha here. For Always, Show and Hide leave the canvas
		// at the prefab's alpha.
		if (ShowType == PopupTextController.PopupShowType.OnPlayerNear && Enabled)
		{
            if (instant)
            {
                _canvas.alpha = 1;
            }
            else
            {
                _canvas.DOFade(1, 0.5f);
            }
		}
	}

	public void Hide(bool instant = false)
	{
		if (!_initialized)
		{
			Debug.LogError(name + " caused: Not Initialized", this);
			return;
		}
		if (ShowType == PopupTextController.PopupShowType.OnPlayerNear)
		{
            if (instant)
            {
                _canvas.alpha = 0;
            }
            else
            {
                _canvas.DOFade(0, 0.5f);
            }
		}
	}

	private void Update()
	{
		// Skips repositioning only when fully faded out, so a fade in progress still follows the
		// camera.
		if (Mathf.Approximately(_canvas.alpha, 0f))
		{
			return;
		}
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		_textPanel.anchoredPosition = CameraManager.Camera.WorldToScreenPoint(_desiredPosition);
	}

	public void Initialize()
	{
		// This is set before the Hide or Show call below, which would otherwise refuse to run.
		_initialized = true;
		GameObject popupObject = UnityEngine.Object.Instantiate<GameObject>(global::GameManager.Interface.References.RegularText);
		popupObject.name = this.name + " Popup Text";
		_textPanel = (popupObject.transform.GetChild(0) as RectTransform);
		// The anchor is taken once, so later movement of this object is not followed.
		_desiredPosition = base.transform.position.OffsetY(2.125f);
		_text = popupObject.GetComponentInChildren<TextMeshProUGUI>();
		_canvas = popupObject.GetComponent<CanvasGroup>();
		UpdatePosition();
		if (ShowType == PopupTextController.PopupShowType.OnPlayerNear)
		{
			Hide(true);
			return;
		}
		Show(true);
	}

	public bool IsActiveSelection
	{
		get
		{
			return false;
		}
	}

	public void OnSelected()
	{
		Show(false);
	}

	public void OnUnselected()
	{
		Hide(false);
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(base.transform.position.OffsetY(0.5f), "t.png");
	}

	public enum PopupShowType
	{
		Always,
		OnPlayerNear
	}
}
