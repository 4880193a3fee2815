/*
 * Lets the active device's right stick scroll the attached ScrollRect vertically.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class GamepadUIScroll : MonoBehaviour
{
	private ScrollRect _scroll;

	private void Awake()
	{
		_scroll = GetComponent<ScrollRect>();
	}

	private void Update()
	{
		if (!(_scroll == null))
		{
			InputControl rightStickY = InputManager.ActiveDevice.RightStickY;
			if (rightStickY.IsPressed)
			{
				float position = _scroll.verticalNormalizedPosition;
				// Full deflection adds 2 per second, so the normalized 0-to-1 range is crossed in
				// about half a second.
				position += rightStickY.Value * Time.deltaTime * 2f;
				_scroll.verticalNormalizedPosition = position;
			}
		}
	}
}
