/*
 * Gates an InteractiveTrigger behind owning ItemType by adding a ForcedCondition. While the item
 * is missing, or ItemType is None, each attempt plays PlayOnFail if it is set, shows the
 * OverridePopup term or the default locked text, and returns false. The first passing check takes
 * the item from inventory when RemoveOnUse is set and then unsubscribes, so later interactions are
 * no longer gated.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityQuery;

[AddComponentMenu("Interactive/RequiredItem")]
public class RequiredItem : MonoBehaviour
{
	public ItemType ItemType;
	[Tooltip("Remove RequiredItem from the inventory on use")]
	public bool RemoveOnUse;
	[TermsPopup]
	public string OverridePopup;
	public Sound PlayOnFail;

	private InteractiveTrigger _trigger;

	private void Awake()
	{
		_trigger = gameObject.GetOrAddComponent<InteractiveTrigger>();
	}

	private void OnEnable()
	{
		_trigger.ForcedCondition += Condition;
	}

	private void OnDisable()
	{
		_trigger.ForcedCondition -= Condition;
	}

	private bool Condition()
	{
		bool isMissingItem = ItemType == ItemType.None || GameManager.Items.Have(ItemType) <= 0;
		if (isMissingItem)
		{
			if (PlayOnFail.IsNotEmpty())
			{
				GameManager.Audio.Play(PlayOnFail);
			}

			bool overrideExists = !OverridePopup.IsNullOrEmpty();
			string popupText = overrideExists ? ScriptLocalization.Get(OverridePopup) : ScriptLocalization.Main.Locked;
			GameManager.Interface.PopupText.ShowPopup(popupText);
			return false;
		}
		if (RemoveOnUse)
		{
			GameManager.Items.Get(ItemType);
		}
		_trigger.ForcedCondition -= Condition;
		return true;
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "ri.png");
	}

	private void OnDrawGizmosSelected()
	{
		// In the editor, a line is drawn to the container that holds exactly one such item, but
		// only when exactly one container does.
		Container[] containers = FindObjectsOfType<Container>()
			.Where(c => c.Items.Count(i => i.Type == ItemType) == 1).ToArray();
		Container container = containers.Length == 1 ? containers[0] : null;
		if (container != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(transform.position, container.transform.position);
		}
	}
}
