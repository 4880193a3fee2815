/*
 * Runs a four-sided crystal panel where one side at a time heats toward 1 and then passes the
 * heating on to the next side in a cycle. A slider turns the crystal: positions map to a visible
 * side or to a turning range, and the handle is animated to side positions. The cool button lowers
 * the last visible side by 0.25 and pauses heating while it runs. Each side adds up to 25 to the
 * power percentage, and the light images flicker around each side's heat.
 */
using System.Collections;
using SolteTo;
using UnityEngine;
using UnityEngine.UI;

public class TrainCargoTwoPanel : MonoBehaviour
{
	[SerializeField] private float[] _secondsToLock;
	[SerializeField] private int _activeStations;
	[SerializeField, MustBeAssigned] private Image _crystalImage;
	[SerializeField, MustBeAssigned] private Image _crystalFillImage;
	[SerializeField, MustBeAssigned] private Sprite _crystalTurnImage;
	[SerializeField, MustBeAssigned] private Image[] _lightsImages;
	[SerializeField, MustBeAssigned] private Slider _sliderHandle;
	[SerializeField, Space] private GameObject _sparks;
	/// <summary>
	/// Normalized handle positions for sides 1 and 2. Side 0 sits at 0 and side 3 at 1.
	/// </summary>
	private const float SecondSidePosition = 0.33f;
	private const float ThirdSidePosition = 0.68f;
	private float SecondsToLock => _secondsToLock[TrainController.Instance.TypeIndex];
	
	private bool SystemEnabled { get; set; }
	
	private TrainPowerConsumer _powerConsumer;
	
	/// <summary>
	/// Heat of each side, from 0 to 1. The flicker loop reads it by light index, so there can be at
	/// most four light images.
	/// </summary>
	private readonly float[] _crystalSides = new float[4];
	
	private Sprite _defaultCrystalImage;

	private int _heatingSide;

	/// <summary>
	/// Slider value stored at the end of each ActivateSystem frame. OnHandleMove compares against
	/// it to detect input.
	/// </summary>
	private float _latestHandlePosition;
	private int _latestVisibleSide;
	
	private void Awake()
	{
		_powerConsumer = GetComponent<TrainPowerConsumer>();
	}

	private void Start()
	{
		_defaultCrystalImage = _crystalImage.sprite;
		SystemEnabled = TrainController.SystemIsBroken(_activeStations, SceneControlManager.CurrentSceneNumber);
		_sliderHandle.value = 0;
		if (!SystemEnabled)
			DisableSystem();
		else
			StartCoroutine(ActivateSystem());
	}

	private void DisableSystem()
	{
		_crystalFillImage.fillAmount = 0;
		_powerConsumer.PowerPercents = 0;
		for (int i = 0; i < _lightsImages.Length; i++)
			_lightsImages[i].color = Color.clear;
		Destroy(_sparks);
	}

	private void Update()
	{
		UpdateCurrentCrystalImage();
	}

	private IEnumerator ActivateSystem()
	{
		_heatingSide = UnityEngine.Random.Range(0, 4);
		StartCoroutine(UpdateLightsShatter());
		
		while (gameObject != null)
		{
			yield return null;
			
			CalculateHeat();
			UpdatePowerPercents();

			_latestHandlePosition = _sliderHandle.value;
		}
	}

	private IEnumerator UpdateLightsShatter()
	{
		bool shatterOn = true;
		// Starting elapsed high makes the first frame choose a new flicker period at once.
		float elapsed = 100;
		float shatterTime = 0;
		float shatterOffset = 0;
		while (gameObject != null)
		{
			yield return null;

			elapsed += Time.deltaTime;
			if (elapsed >= shatterTime)
			{
				elapsed = 0;
				shatterTime = UnityEngine.Random.Range(0.05f, 0.2f);
				shatterOffset = UnityEngine.Random.Range(-0.1f, 0);

				shatterOn = !shatterOn;
			}

			for (int i = 0; i < _lightsImages.Length; i++)
			{
				float finAlpha = _crystalSides[i] + shatterOffset;
				// Each period lasts 0.05 to 0.2 s. Within it, alpha slides from the side's heat
				// down by up to 0.1.
				_lightsImages[i].SetAlpha(Mathf.Lerp(_crystalSides[i], finAlpha, elapsed / shatterTime));
			}
		}
	}
	
	/// <summary>
	/// Heating stops while cooling runs. Dividing by SecondsToLock and multiplying by 4 fills one
	/// side in SecondsToLock / 4 seconds, and a full side hands over to the next, wrapping from 3
	/// to 0.
	/// </summary>
	private void CalculateHeat()
	{
		if (_coolHeatedSideCoroutine != null)
			return;
		
		if (Mathf.Approximately(_crystalSides[_heatingSide], 1))
			_heatingSide = _heatingSide == 3 ? 0 : _heatingSide + 1;

		float heatOffset = Time.deltaTime / SecondsToLock * 4;
		_crystalSides[_heatingSide] += heatOffset;
		_crystalSides[_heatingSide] = Mathf.Clamp01(_crystalSides[_heatingSide]);
	}

	/// <summary>
	/// Shows the turning sprite when no side faces front, with a zero fill height. Otherwise the
	/// fill is heat times 72, so 0.5 gives 36. The resize is skipped when the integer height is
	/// unchanged. _latestVisibleSide keeps the last clear side during a turn.
	/// </summary>
	private void UpdateCurrentCrystalImage()
	{
		int visibleSide = GetVisibleSide();
		_crystalImage.sprite = visibleSide >= 0 ? _defaultCrystalImage : _crystalTurnImage;

		int currentHeight;
		if (visibleSide >= 0)
		{
			_latestVisibleSide = visibleSide;
			
			float maxHeight = 72;
			currentHeight = (int)(_crystalSides[visibleSide] * maxHeight);
			if ((int)_crystalFillImage.rectTransform.sizeDelta.y == currentHeight)
				return;
			
		} else currentHeight = 0;
		
		_crystalFillImage.rectTransform.sizeDelta = _crystalFillImage.rectTransform.sizeDelta.SetY(currentHeight);
	}
	
	private void UpdatePowerPercents()
	{
		int powerPercents = 0;
		for (int i = 0; i < _crystalSides.Length; i++)
		{
			// Each side is truncated on its own: 0.99 * 25 = 24.75 becomes 24, so the total
			// reaches 100 only with every side full.
			int sidePower = (int)(_crystalSides[i] * 25);
			powerPercents += sidePower;
		}
		
		_powerConsumer.PowerPercents = powerPercents;
	}

	//rotating the crystal will create a range, where front side cannot be determined. it returns -1
	private int GetVisibleSide()
	{
		// The ranges that take effect are 0 to 0.1 for side 0, 0.22 to 0.4 for side 1, 0.58 to
		// 0.77 for side 2 and 0.88 upward for side 3, with -1 in the gaps between them.
		float currnetPosition = _sliderHandle.normalizedValue;
		if (currnetPosition >= 0.0f && currnetPosition < 0.1f)
			return 0;
		if (currnetPosition >= 0.1f && currnetPosition < 0.22f)
			return -1;
		if (currnetPosition >= 0.1f && currnetPosition < 0.4f)
			return 1;
		if (currnetPosition >= 0.4f && currnetPosition < 0.58f) 
			return -1;
		if (currnetPosition >= 0.4f && currnetPosition < 0.77f)
			return 2;
		if (currnetPosition >= 0.77f && currnetPosition < 0.88f)
			return -1;

		return 3;
	}

	/// <summary>
	/// Splits the range at the side positions, then uses ClosestPointIsA against 0.05 and 0.97 at
	/// the outer ends.
	/// </summary>
	private int GetClosestSide()
	{
		float currentPosition = _sliderHandle.normalizedValue;
		if (currentPosition <= SecondSidePosition)
		{
			if (currentPosition.ClosestPointIsA(0.05f, SecondSidePosition))
				return 0;
			else return 1;
		}
		
		if (currentPosition <= ThirdSidePosition)
		{
			if (currentPosition.ClosestPointIsA(SecondSidePosition, ThirdSidePosition))
				return 1;
			else return 2;
		}
		
		if (currentPosition.ClosestPointIsA(ThirdSidePosition, 0.97f))
			return 2;
		else return 3;
	}

	public void OnHandleDrag()
	{
		if (!SystemEnabled)
			return;
		
		StopResetHandleCoroutine();
	}

	public void OnHandleRelease()
	{
		StopResetHandleCoroutine();
		// Dropping the handle eases it over 0.5 s to the side picked by GetClosestSide.
		_resetHandleCoroutine = StartCoroutine(ResetHandlePosition(GetClosestSide(), 0.5f));
	}

	public void OnHandleSubmit()
	{
		if (!SystemEnabled)
			return;
		
		StopResetHandleCoroutine();
		
		int index = GetClosestSide();
		// Submit steps one side forward and wraps from 3 back to 0.
		index = index == 3 ? 0 : index + 1;
		_resetHandleCoroutine = StartCoroutine(ResetHandlePosition( index, 0.5f));
	}

	public void OnHandleMove()
	{
		//to determine directional move, and not stick-like behaviour, apply changed direction only when value has changed with input key
		if (Mathf.Approximately(_latestHandlePosition, _sliderHandle.value))
			return;
		
		// Only the sign of the change is used, so any drag counts as one side step.
		float direction = _sliderHandle.value - _latestHandlePosition;
		
		//reset slider to inital value, since it's not stick-like. latest value will be set next frame
		_sliderHandle.value = _latestHandlePosition;
		
		int activeSide = _latestVisibleSide;
		// Unlike submit, stepping does not wrap: moving past side 3 or below side 0 is ignored.
		if (direction > 0 && activeSide == 3 || direction < 0 && activeSide == 0)
			return;
		
		StopResetHandleCoroutine();
		activeSide = direction > 0 ? activeSide + 1 : activeSide - 1;
		_resetHandleCoroutine = StartCoroutine(ResetHandlePosition(activeSide, 0.5f));
	}

	private Coroutine _resetHandleCoroutine;
	/// <summary>
	/// The loop ends once normalizedValue is approximately the target. The Lerp reaches the target
	/// when elapsed reaches secondsToReset.
	/// </summary>
	private IEnumerator ResetHandlePosition(int crystalSide, float secondsToReset)
	{
		float desiredPosition = 0;
		if (crystalSide == 1)
			desiredPosition = SecondSidePosition;
		else if (crystalSide == 2)
			desiredPosition = ThirdSidePosition;
		else if(crystalSide == 3) 
			desiredPosition = 1;

		float elapsed = 0;
		float initialPosition = _sliderHandle.normalizedValue;
		while (!Mathf.Approximately(_sliderHandle.normalizedValue, desiredPosition))
		{
			yield return null;
			elapsed += Time.deltaTime;
			_sliderHandle.value = Mathf.Lerp(initialPosition, desiredPosition, elapsed / secondsToReset);
		}

		_resetHandleCoroutine = null;
	}

	private void StopResetHandleCoroutine()
	{
		if (_resetHandleCoroutine == null)
			return;
		
		StopCoroutine(_resetHandleCoroutine);
		_resetHandleCoroutine = null;
	}

	#region Cool slider image

	/// <summary>
	/// Clicking and submitting both restart cooling from the current heat.
	/// </summary>
	public void OnButtonClick()
	{
		if (!SystemEnabled) return;
		StopCoolHeatedSlide();
		_coolHeatedSideCoroutine = StartCoroutine(CoolHeatedSide());
	}

	public void OnButtonSubmit()
	{
		if (!SystemEnabled) return;
		StopCoolHeatedSlide();
		_coolHeatedSideCoroutine = StartCoroutine(CoolHeatedSide());
	}

	private Coroutine _coolHeatedSideCoroutine;
	private IEnumerator CoolHeatedSide()
	{
		float elapsed = 0;
		float timeToCool = 1;
		float coolAmount = 0.25f;
		// Cools the side last seen facing the player, so a turning crystal cools the side it shows
		// before the turn.
		int sideIndex = _latestVisibleSide;
		float initialValue = _crystalSides[sideIndex];
		// Cooling takes off at most 0.25: 0.8 ends at 0.55, and 0.1 ends at 0.
		float desiredValue = Mathf.Clamp01(initialValue - coolAmount);
		while (true)
		{
			yield return null;
			elapsed += Time.deltaTime;
			// Lerping from the current value with a rising t eases toward the target and lands on
			// it after one second.
			_crystalSides[sideIndex] = Mathf.Lerp(_crystalSides[sideIndex], desiredValue, elapsed / timeToCool);

			if(elapsed > timeToCool)
				break;
		}
		
		// The handle stays set during this hold, so heating stays paused for about 1.5 s in total.
		yield return new WaitForSeconds(0.5f);
		_coolHeatedSideCoroutine = null;
	}

	private void StopCoolHeatedSlide()
	{
		if (_coolHeatedSideCoroutine == null) return;
		StopCoroutine(_coolHeatedSideCoroutine);
		_coolHeatedSideCoroutine = null;
	}

	#endregion
}
