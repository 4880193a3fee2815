/*
 * Shows a localized popup, using the term of the sibling Localize component, the first time its
 * trigger listener is notified with key ByKey. After that every notification is ignored, and other
 * keys never show it.
 */
using I2.Loc;
using UnityEngine;

[RequireComponent(typeof(UniqueName), typeof(Localize))]
public class TextPopupTriggerListener : MonoBehaviour
{
	public int ByKey;

	private InteractiveTriggerListener _trigger;
	private Localize _localize;
	private bool _notified;

	private void Awake()
	{
		_trigger = gameObject.InteractiveTriggerListener(true);
		_localize = GetComponent<Localize>();
	}

	private void OnEnable()
	{
		_trigger.Notified += OnNotify;
	}

	private void OnDisable()
	{
		_trigger.Notified -= OnNotify;
	}

	private void OnNotify(int key, bool loaded)
	{
		if (key != ByKey || _notified)
		{
			return;
		}

		_notified = true;
		GameManager.Interface.PopupText.ShowPopup(ScriptLocalization.Get(_localize.Term));
	}
}
