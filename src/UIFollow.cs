/*
 * Keeps a UI element, in edit mode as well as play mode, at the screen position of a world
 * Transform plus an offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFollow : MonoBehaviour
{
	public Transform ToFollow;

	public float OffsetX;

	public float OffsetY;

	private RectTransform _rectTransform;

	private void Start()
	{
		UpdatePosition();
	}

	private void Update()
	{
		UpdatePosition();
	}

	public void UpdatePosition()
	{
		if (ToFollow == null)
		{
			return;
		}
		if (_rectTransform == null)
		{
			InitializeRectTransform();
		}
		if (!(_rectTransform == null))
		{
			Vector3 position = ToFollow.position.OffsetXY(OffsetX, OffsetY);
			_rectTransform.anchoredPosition = CameraManager.Camera.WorldToScreenPoint(position) / SmartScale.Scale;
		}
	}

	private void InitializeRectTransform()
	{
		_rectTransform = (base.transform as RectTransform);
		if (!(_rectTransform == null))
		{
			// Both anchors at the bottom-left corner make anchoredPosition a plain offset from
			// that corner, matching the screen point set in UpdatePosition.
			_rectTransform.anchorMax = Vector2.zero;
			_rectTransform.anchorMin = Vector2.zero;
		}
	}
}
