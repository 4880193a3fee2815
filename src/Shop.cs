/*
 * Runs a shop as a modal on interaction, unless the shop's first entry is a quest item the player
 * already owns. In that case CheckPurchased sets ToClose and, with _activatePopup, shows the
 * UIPopup by enabling it just for the OnInteracted call. Otherwise the coroutine waits two frames,
 * shows ShopPopup for this shop and polls until CloseModal reports true or ToClose is set. _active
 * blocks reentry until one frame after the panel hides.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

[AddComponentMenu("Interactive/Shop")]
[RequireComponent(typeof(Interactive))]
public class Shop : MonoBehaviour, IInteractive
{
	[TermsPopup]
	[Space]
	public string ShopName;
	[Space]
	public ShopEntry[] Items;
	[Space]
	[SerializeField] private bool _activatePopup;

	private UIPopup _popup;
	private bool _toClose;
	private bool _active;

	public bool ToClose
	{
		// Reading ToClose consumes it: a set flag returns true once and is cleared, so one close
		// request ends one polling loop.
		get
		{
			if (_toClose)
			{
				_toClose = false;
				return true;
			}
			return _toClose;
		}
		set { _toClose = value; }
	}

	private void Awake()
	{
		if (_activatePopup)
		{
			_popup = GetComponent<UIPopup>();
		}
	}

	public bool CheckPurchased()
	{
		// Items needs at least one entry, and only the first one is checked.
		bool isNotQuestItem = Item.GetBaseType(Items[0].Type) != BaseItemType.QuestItem;
		if (isNotQuestItem)
		{
			return false;
		}
		if (GameManager.Items.Have(Items[0].Type) <= 0)
		{
			return false;
		}

		ToClose = true;
		if (_activatePopup)
		{
			_popup.Disabled = false;
			if (!_popup.IsShown)
			{
				_popup.OnInteracted();
			}
			_popup.Disabled = true;
		}
		return true;
	}

	public bool ReadyToInteract
	{
		get { return true; }
	}

	public void OnInteracted()
	{
		if (_active)
		{
			return;
		}
		if (CheckPurchased())
		{
			return;
		}
		GameManager.Interface.TriggerCursor(true);
		GameManager.Player.InputDisabled = true;

		StartCoroutine(RemoveOnAction());
	}

	private IEnumerator RemoveOnAction()
	{
		_active = true;
		yield return null;
		yield return null;
		GameManager.Interface.ShopPopup.Show(this);

		while (!GameManager.Input.CloseModal(false, false) && !ToClose)
		{
			yield return null;
		}

		GameManager.Player.InputDisabled = false;
		GameManager.Interface.ShopPopup.HidePanel();
		yield return null;
		_active = false;
		GameManager.Interface.TriggerCursor(false);
	}
}

[System.Serializable]
public class ShopEntry
{
	public ItemType Type;
	public int Amount;
	public int Cost;
	public Sprite Sprite;
	public bool Unique;
	[TermsPopup]
	public string HeaderTextTerm;
}
