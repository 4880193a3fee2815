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
				ScrollRect scroll = _scroll;
				float value = scroll.verticalNormalizedPosition;
				float value2 = rightStickY.Value;
				// Full stick deflection scrolls twice the content height per second; ScrollRect
				// clamps the normalized position.
				value += value2 * Time.deltaTime * 2f;
				scroll.verticalNormalizedPosition = value;
			}
		}
	}
}
