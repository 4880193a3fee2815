/*
 * Fires LeftMoveEvent or RightMoveEvent on MainMenu's left or right key while this control is
 * selected or hovered.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SideSwitchButton : MonoBehaviour, ISelectHandler, IEventSystemHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	public UnityEvent LeftMoveEvent;

	public UnityEvent RightMoveEvent;

	private bool _selected;

	private bool _wasSet;

	private void Update()
	{
		// Any select, deselect or pointer change sets _wasSet, so the next Update skips input
		// once; a key press arriving with the selection change is not also read as a side move.
		if (_wasSet)
		{
			_wasSet = false;
		}
		else if (_selected)
		{
			if (MainMenu.LeftKeyPressed)
			{
				LeftMoveEvent.Invoke();
			}
			if (MainMenu.RightKeyPressed)
			{
				RightMoveEvent.Invoke();
			}
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		_selected = true;
		_wasSet = true;
	}

	public void OnDeselect(BaseEventData eventData)
	{
		_selected = false;
		_wasSet = true;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		_selected = true;
		_wasSet = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		_selected = false;
		_wasSet = true;
	}
}
