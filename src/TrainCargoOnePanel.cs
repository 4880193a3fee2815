/*
 * Runs a two-slider balancing panel in which the left slider drifts on its own and the player
 * moves the right slider with buttons to stay level with it. Start decides once whether the panel
 * runs: if not, everything is zeroed and locked. If it runs, ActivateSystem moves the left slider
 * every frame and publishes the gap between the sliders as the power percentage. Button callbacks
 * share one coroutine handle, so only one press coroutine moves the right slider at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TrainCargoOnePanel : MonoBehaviour
{
	/// <summary>
	/// Per-train-type tuning read at TrainController.Instance.TypeIndex, so each array needs an
	/// entry for every type index in use.
	/// </summary>
	[SerializeField] private float[] _secondsToLock;
	[SerializeField] private float[] _wheelSpeed;
	[SerializeField] private int _activeStations;
	[SerializeField, MustBeAssigned] private RectTransform _sliderLeft;
	[SerializeField, MustBeAssigned] private RectTransform _sliderRight;
	/// <summary>
	/// Both sliders are clamped to ±_maxOffset on y, and the gap is divided by it to get power.
	/// </summary>
	[SerializeField, MustBeAssigned] private int _maxOffset;
	[SerializeField, MustBeAssigned, Space] private Button _buttonDown;
	[SerializeField, MustBeAssigned] private Button _buttonUp;
	[SerializeField] private GameObject _sparks;

	private float SecondsToLock => _secondsToLock[TrainController.Instance.TypeIndex];
	private float WheelSpeed => _wheelSpeed[TrainController.Instance.TypeIndex];
	
	private TrainPowerConsumer _powerConsumer;
	
	private bool SystemEnabled { get; set; }
	
	private Coroutine _buttonPressedCoroutine;

	/// <summary>
	/// Picks the left slider's drift sign. When the sliders are level the sign is random, and
	/// otherwise the left slider moves away from the right one. With _maxOffset 80, a gap under 10
	/// while the left slider sits beyond ±60 reverses the drift toward center instead.
	/// </summary>
	private int SliderDirection
	{
		get
		{
			if (Mathf.Approximately(SlidersDiff, 0))
				return Random.value > 0.5f ? 1 : -1;

			bool nearCenter = Mathf.Abs(SlidersDiff) < _maxOffset / 8f;
			bool nearEdge = _maxOffset - Mathf.Abs(_sliderLeft.anchoredPosition.y) < _maxOffset / 4f;
			if (nearCenter && nearEdge)
				return _sliderLeft.anchoredPosition.y > 0 ? -1 : 1;
			
			return SlidersDiff > 0 ? 1 : -1;
		}
	}

	private float SlidersDiff => _sliderLeft.anchoredPosition.y - _sliderRight.anchoredPosition.y;

	private void Awake()
	{
		_powerConsumer = GetComponent<TrainPowerConsumer>();
	}

	private void Start()
	{
		// The panel runs only when this call returns true.
		SystemEnabled = TrainController.SystemIsBroken(_activeStations, SceneControlManager.CurrentSceneNumber);
		if (!SystemEnabled)
			DisableSystem();
		else
			StartCoroutine(ActivateSystem());
	}

	private void DisableSystem()
	{
		_powerConsumer.PowerPercents = 0;
		// Zeroing both sliders leaves SlidersDiff at 0, so nothing drifts or reads as power
		// afterwards.
		_sliderLeft.anchoredPosition = _sliderLeft.anchoredPosition.SetY(0);
		_sliderRight.anchoredPosition = _sliderRight.anchoredPosition.SetY(0);
		_buttonDown.interactable = false;
		_buttonUp.interactable = false;
		Destroy(_sparks);
	}

	private IEnumerator ActivateSystem()
	{
		while (gameObject != null)
		{
			yield return null;
			
			// The drift covers _maxOffset every SecondsToLock seconds: with 80 and 4, that is 20
			// units per second.
			float offset = _maxOffset * SliderDirection * Time.deltaTime / SecondsToLock;
			OffsetSliderPosition(true, offset);
			// A gap of 40 with _maxOffset 80 gives 50 percent, and a full 2 * _maxOffset gap gives
			// 200.
			_powerConsumer.PowerPercents = (int)(Mathf.Abs(SlidersDiff) / _maxOffset * 100);
		}
	}

	public void OnButtonOn(int direction)
	{
		if (!SystemEnabled)
			return;

		// Stopping the old press first keeps the right slider from being driven by two coroutines
		// at once.
		ReleaseCoroutine();
		_buttonPressedCoroutine = StartCoroutine(WhileButtonPressed(direction, false));
	}

	public void OnButtonOff()
	{
		if (!SystemEnabled)
			return;

		ReleaseCoroutine();
	}

	public void OnSubmit(int direction)
	{
		if (!SystemEnabled)
			return;
		
		ReleaseCoroutine();
		_buttonPressedCoroutine = StartCoroutine(WhileButtonPressed(direction, true));
	}

	private void ReleaseCoroutine()
	{
		if (_buttonPressedCoroutine != null)
		{
			StopCoroutine(_buttonPressedCoroutine);
			_buttonPressedCoroutine = null;
		}
	}

	/// <summary>
	/// In hold mode this runs until OnButtonOff stops it or the slider becomes inactive. In auto
	/// mode it ends by itself after autoTurnTime.
	/// </summary>
	private IEnumerator WhileButtonPressed(int direction, bool autoTurn)
	{
		float autoTurnTimeElapsed = 0;
		float autoTurnTime = 1;
		while (_sliderLeft.gameObject.activeInHierarchy)
		{
			yield return null;
			autoTurnTimeElapsed += Time.deltaTime;

			float offset = WheelSpeed * Time.deltaTime;
			if (autoTurn)
				offset = (offset * (1 - autoTurnTimeElapsed / autoTurnTime)) / 2;
			offset *= direction;
			
			OffsetSliderPosition(false, offset);
			if (autoTurn && autoTurnTimeElapsed >= autoTurnTime) 
				break;
		}
		
		// Clears the shared handle when the loop ends by itself, so the next press does not stop a
		// finished coroutine.
		ReleaseCoroutine();
	}

	private void OffsetSliderPosition(bool left, float offset)
	{
		RectTransform slider = left ? _sliderLeft : _sliderRight;
		float position = slider.anchoredPosition.y + offset;
		position = Mathf.Clamp(position, -_maxOffset, _maxOffset);
		
		// Skips the write when clamping leaves the position unchanged, for example when pushing
		// against an edge.
		if (Mathf.Approximately(position, slider.anchoredPosition.y))
			return;
		
		slider.anchoredPosition = slider.anchoredPosition.SetY(position);
	}
}
