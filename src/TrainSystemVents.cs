/*
 * Spins a vent object every frame at up to 300 degrees per second, easing the rate toward 300
 * while IsActive is true and toward zero while it is false.
 */
using TeldaliaBox;
using System.Collections;
using UnityEngine;

public class TrainSystemVents : MonoBehaviour, ITrainSystem
{
	[HideInInspector] [SerializeField] private int[] _powerTreshold;

	[MustBeAssigned] [SerializeField] [Space] private Transform _ventObject;

	public bool IsActive { get; set; }

	public int PowerTreshold(int index)
	{
		return _powerTreshold[index];
	}

	private void Start()
	{
		StartCoroutine(VentsSystem());
	}

	private IEnumerator VentsSystem()
	{
		var currentRotate = 300f;

		while (gameObject != null)
		{
			yield return null;

			_ventObject.Rotate(Vector3.back, currentRotate * Time.deltaTime);

			if (IsActive && currentRotate < 300)
			{
				// Lerping by deltaTime closes a fraction of the remaining gap each frame, so the
				// rate approaches the limit with no fixed end time.
				currentRotate = Mathf.Lerp(currentRotate, 300, Time.deltaTime);
			}
			else if (!IsActive && currentRotate > 0)
			{
				currentRotate = Mathf.Lerp(currentRotate, 0, Time.deltaTime);
			}

			currentRotate = Mathf.Clamp(currentRotate, 0, 300);
		}
	}
}
