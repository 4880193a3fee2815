/*
 * A train power subsystem. Its IsActive setter fades a shadow overlay, fades the radio, raises
 * OnToggle and hides or shows two item extractors through their animators. The extractors are
 * disabled while the 1.5 second animation plays. Afterwards they match the new state, and their
 * animators are off while they are on.
 */
using TeldaliaBox;
using DG.Tweening;
using UnityEngine;

public class TrainSystemElectricity : MonoBehaviour, ITrainSystem
{
	[HideInInspector] [SerializeField] private int[] _powerTreshold;

	[SerializeField] [Space] [MustBeAssigned] private SpriteRenderer _electicityShadow;

	[Space] [MustBeAssigned] [SerializeField] private PickableItemsSpawner _foodExtractor;

	[MustBeAssigned] [SerializeField] private PickableItemsSpawner _medkitsExtractor;

	[MustBeAssigned] [SerializeField] [Space] private AudioSource _radio;

	public bool IsActive
	{
		get { return _isActive; }
		set
		{
			_isActive = value;
			_electicityShadow.DOKill();
			// The shadow turns clear when powered and white when unpowered, over one second.
			_electicityShadow.DOColor(value ? Color.clear : Color.white, 1).SetEase(Ease.InBounce);
			ExtractorsToggle(value);
			RadioToggle(value);
			if (OnToggle != null) OnToggle(value);
		}
	}

	public System.Action<bool> OnToggle;

	private bool _isActive;

	private Coroutine _delayedResetCoroutine;

	private Animator _foodExtractorAnimator, _medkitsExtractorAnimator;

	private float _radioDefaultVolume;

	private bool _radioToggleFirstPass = true;

	public int PowerTreshold(int index)
	{
		return _powerTreshold[index];
	}

	private void ExtractorsToggle(bool on)
	{
		// Cancels a pending reset so a quick second toggle is not overridden by the earlier state
		// 1.5 seconds later.
		if (_delayedResetCoroutine != null)
		{
			StopCoroutine(_delayedResetCoroutine);
			_delayedResetCoroutine = null;
		}

		_foodExtractor.Enabled = false;
		_medkitsExtractor.Enabled = false;
		_foodExtractorAnimator.enabled = true;
		_medkitsExtractorAnimator.enabled = true;
		_medkitsExtractorAnimator.SetBool("Hidden", !on);
		_foodExtractorAnimator.SetBool("Hidden", !on);
		_delayedResetCoroutine = StartCoroutine(DelayedAnimatorsReset(on));
	}

	private System.Collections.IEnumerator DelayedAnimatorsReset(bool toggleOn)
	{
		yield return new WaitForSeconds(1.5f);
		_foodExtractor.Enabled = toggleOn;
		_medkitsExtractor.Enabled = toggleOn;
		_foodExtractorAnimator.enabled = !toggleOn;
		_medkitsExtractorAnimator.enabled = !toggleOn;
	}

	private void RadioToggle(bool on)
	{
		if (_radioToggleFirstPass)
		{
			// Stores the radio volume on the first toggle, before any fade changes it, so turning
			// the radio back on restores that level.
			_radioDefaultVolume = _radio.volume;
			_radioToggleFirstPass = false;
		}

		_radio.DOKill();
		_radio.DOFade(on ? _radioDefaultVolume : 0, 1.5f);
	}

	private void Start()
	{
		// The animators are looked up here, so ExtractorsToggle needs Start to have run before
		// IsActive is set.
		_foodExtractorAnimator = _foodExtractor.GetComponent<Animator>();
		_medkitsExtractorAnimator = _medkitsExtractor.GetComponent<Animator>();
	}
}
