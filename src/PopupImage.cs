/*
 * Shows a popup object as a modal on interaction: player input is blocked and the popup is
 * activated. A coroutine waits 0.2 seconds before it polls CloseModal each frame, so the popup
 * cannot close during that time. When it closes, input and cursor are restored and _popupActive is
 * cleared; until then it stops repeat interactions from stacking coroutines.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Interactive/PopupImage")]
public class PopupImage : MonoBehaviour, IInteractive
{
	[SerializeField] private GameObject _popup;

	private bool _popupActive;

	private void Awake()
	{
		gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
	}

	private void Start()
	{
		_popup.SetActive(false);
	}

	public bool ReadyToInteract
	{
		get { return true; }
	}

	public void OnInteracted()
	{
		if (_popupActive)
		{
			return;
		}
		ShowPopup();
	}

	private void ShowPopup()
	{
		_popupActive = true;
		_popup.SetActive(true);
		GameManager.Player.InputDisabled = true;
		StartCoroutine(RemoveOnAction());
	}

	private IEnumerator RemoveOnAction()
	{
		yield return new WaitForSeconds(0.2f);
		while (!GameManager.Input.CloseModal(true, true))
		{
			yield return null;
		}

		GameManager.Player.InputDisabled = false;
		_popup.SetActive(false);
		_popupActive = false;
		GameManager.Interface.TriggerCursor(false);
	}

	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "n.png");
	}
}
