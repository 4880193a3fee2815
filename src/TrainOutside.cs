/*
 * Picks the train sprite by type and sets wheel speed from x movement.
 */
using UnityEngine;

public class TrainOutside : MonoBehaviour
{
	public static TrainOutside Instance;

	private float _latestPosition;

	[MustBeAssigned]
	[SerializeField]
	private Sprite[] _trainTypeSprites;

	[SerializeField]
	private SpriteRenderer _renderer;

	[SerializeField]
	private float _maxTrainSpeed = 15f;

	[SerializeField]
	private WheelsController _wheels;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		ChangeTrainTo(GameManager.SceneManager.CurrentTrainType);
	}

	public void ChangeTrainTo(TrainController.TrainType type)
	{
		// Sprites are indexed by the enum's integer value, so the array order must match
		// TrainType.
		_renderer.sprite = _trainTypeSprites[(int)type];
	}

	private void Update()
	{
		UpdateWheelSpeed();
	}

	private void UpdateWheelSpeed()
	{
		float x = transform.position.x;
		if (Mathf.Approximately(x, _latestPosition))
		{
			_wheels.Speed = 0f;
			return;
		}
		// E.g. moving 0.25 units in 0.05 s gives 5 units/s, so wheels get 5 / 15 ≈ 0.33; leftward
		// motion clamps to 0, and speeds above 100 leave the previous value.
		float speed = (x - _latestPosition) / Time.smoothDeltaTime;
		_latestPosition = x;
		if (!(speed > 100f))
		{
			_wheels.Speed = Mathf.Clamp01(speed / _maxTrainSpeed);
		}
	}
}
