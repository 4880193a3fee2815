/*
 * Drives train speed as a percentage of MaxSpeed. Each frame it sends the current speed to the
 * background, picks a target percent from the train's consumed power and tweens toward it.
 * Changing the percent scales train sound volumes and wheel speed with it.
 */
using TeldaliaBox;
using DG.Tweening;
using UnityEngine;

public class TrainSystemSpeed : MonoBehaviour, ITrainSystem
{
	[MustBeAssigned] [SerializeField] private AudioSource _trainSound;

	[SerializeField] [MustBeAssigned] private AudioSource _trainBigSound;
	
	[MustBeAssigned] [SerializeField] private AudioSource _trainWheelsSound;
	
	[SerializeField] [HideInInspector] private int[] _powerTreshold;
	
	[SerializeField] public int _slowPercents = 100;
	
	[Space] public float MaxSpeed = 70;

	public float SpeedUpTime = 5f;

	public int SlowSpeedPercents = 30;

	public int MinSpeedPercents = 5;

	private float _defaultTrainSoundVolume;

	private float _speedPercent = 100;

	private bool _isActive;

	private float _latestToggle;

	private Tween speedTween;

	private WheelsController _wheels;

	public bool IsActive
	{
		get { return _isActive; }
		set
		{
			_isActive = value;
			ToggleSpeed();
		}
	}

	public int PowerTreshold(int index)
	{
		return _powerTreshold[index];
	}

	/// <summary>
	/// For example, a MaxSpeed of 70 at 30 percent gives 21.
	/// </summary>
	public float CurrentSpeed { get { return MaxSpeed * (SpeedPercent / 100); } }

	private float SpeedPercent
	{
		get { return _speedPercent; }
		set
		{
			_speedPercent = value;

			var normilized = value / 100;

			if(_trainSound.isActiveAndEnabled)
				_trainSound.volume = _defaultTrainSoundVolume * normilized;
			
			if(_trainBigSound.isActiveAndEnabled)
				_trainBigSound.volume = _defaultTrainSoundVolume * normilized;

			_trainWheelsSound.volume = normilized;
			
			_wheels.Speed = normilized;
		}
	}

	private void ToggleSpeed()
	{
		float target;

		// Power above the threshold for the train type drops to MinSpeedPercents, power above
		// _slowPercents drops to SlowSpeedPercents, and anything else runs at full speed.
		if (TrainController.Instance.ConsumedPower > _powerTreshold[TrainController.Instance.TypeIndex])
		{
			target = MinSpeedPercents;
		}
		else if (TrainController.Instance.ConsumedPower > _slowPercents)
		{
			target = SlowSpeedPercents;
		}
		else
		{
			target = 100;
		}

		// Repeated targets are skipped so the per-frame call does not restart the tween.
		if(Mathf.Approximately(target, _latestToggle)) return;

		_latestToggle = target;

		float diff = SpeedPercent - target;

		// Duration scales with the gap. Going from 100 to 30 percent with SpeedUpTime 5 takes 5 *
		// 0.7 = 3.5 seconds.
		float speedUpTime = SpeedUpTime * (Mathf.Abs(diff) / 100);

		var ease = diff >= 0 ? Ease.InQuad : Ease.OutQuad;

		if (speedTween != null) speedTween.Kill();
		speedTween = DOTween.To(() => SpeedPercent, v => SpeedPercent = v, target, speedUpTime)
			.SetEase(ease)
			.Play();
	}

	private void Awake()
	{
		_wheels = GetComponentInChildren<WheelsController>();
	}

	private void Start()
	{
		GameManager.Background.SetBackgroundSpeed(0);
		// Both train sounds scale from this one base, read from whichever sound is active.
		_defaultTrainSoundVolume = _trainSound.isActiveAndEnabled ? _trainSound.volume : _trainBigSound.volume;
	}

	private void Update()
	{
		GameManager.Background.SetBackgroundSpeed(CurrentSpeed);
		
		ToggleSpeed();
	}
}
