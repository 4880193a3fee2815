/*
 * Train lights subsystem: setting IsActive fades a shadow sprite to clear when on or white when
 * off over one second; Awake stores the instance in a static field.
 */
using DG.Tweening;
using UnityEngine;

public class TrainSystemLights : MonoBehaviour, ITrainSystem
{
	[HideInInspector] [SerializeField] private int[] _powerTreshold;
	
	[SerializeField] [Space] [MustBeAssigned] private SpriteRenderer _lightsShadow;

	public bool IsActive
	{
		get { return _isActive; }
		set
		{
			_isActive = value;
			_lightsShadow.DOKill();
			_lightsShadow.DOColor(value ? Color.clear : Color.white, 1).SetEase(Ease.InBounce);
		}
	}

	public int PowerTreshold(int index)
	{
		return _powerTreshold[index];
	}

	public static TrainSystemLights Instance;
	
	private bool _isActive;

	private void Awake()
	{
		Instance = this;
	}
}
