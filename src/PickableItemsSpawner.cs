/*
 * Lets the player take one item of ContainedItem's type from an inventory stock, or put a
 * same-type item in hand back into it. A popup near the object shows the stock and is updated from
 * inventory change events. Infinite spawners leave the inventory alone and hide the popup. With
 * UseProgressLine, taking an item needs repeated interactions that fill a child ProgressLine,
 * whose Finished event then performs the take.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityQuery;

[AddComponentMenu("Interactive/PickableItemsSpawner")]
public class PickableItemsSpawner : MonoBehaviour, IInteractive
{
	public GameObject ContainedItem;
	[Space, Tooltip("Infinite spawner won't affect inventory")]
	public bool Infinite;
	[Space, Tooltip("If set - need to click several times (fill propgess line) to get the item")]
	public bool UseProgressLine;
	[ConditionalField("UseProgressLine")]
	public int ProgressLineForce = 35;

	private PopupTextController _text;
	private ItemType _currentType;
	private ProgressLine _progressLine;
	private float _latestGrabTime;
	private bool _spawnerEnabled = true;

	/// <summary>
	/// Setting Enabled also shows or hides the popup, and Interacted does nothing while it is
	/// false.
	/// </summary>
	public bool Enabled
	{
		get { return _spawnerEnabled; }
		set
		{
			_spawnerEnabled = value;
			_text.Enabled = value;
		}
	}

	private void Awake()
	{
		_currentType = ContainedItem.GetComponent<Item>().ItemType;

		_text = gameObject.GetOrAddComponent<PopupTextController>();
		_text.ShowType = PopupTextController.PopupShowType.OnPlayerNear;
		_text.Initialize();

		if (UseProgressLine)
		{
			_progressLine = GetComponentInChildren<ProgressLine>();
		}
	}

	private void Start()
	{
		_latestGrabTime = Time.time;
		gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);

		if (Infinite)
		{
			_text.Enabled = false;
		}
	}

	private void OnEnable()
	{
		if (!Infinite)
		{
			GameManager.Items.OnInventoryItemChanged += OnAmountChange;
		}

		if (UseProgressLine)
		{
			_progressLine.Finished += OnProgressbarFinished;
		}
	}

	private void OnDisable()
	{
		if (!Infinite)
		{
			GameManager.Items.OnInventoryItemChanged -= OnAmountChange;
		}

		if (UseProgressLine)
		{
			_progressLine.Finished -= OnProgressbarFinished;
		}
	}

	private void OnAmountChange(ItemType type, int amount)
	{
		bool changedNotForThis = type != _currentType;
		if (changedNotForThis)
		{
			return;
		}

		// Zero stock hides the popup; a stock of 3 shows the localized type name followed by 3/10.
		_text.Enabled = amount > 0;
		_text.SetText(Item.AsLocalizedString(type) + " " + amount + "/10");
	}

	private void OnProgressbarFinished()
	{
		Interacted();
		_latestGrabTime = Time.time;
	}

	public bool ReadyToInteract
	{
		get
		{
			// Ready when the spawner is enabled and the hand is empty or holds this type;
			// handItemPresent is true only when the hand holds a different type.
			bool handItemIsSameType = GameManager.Player.Hand.ItemType == _currentType;
			bool handItemPresent = GameManager.Player.Hand.CarriedItem != null && !handItemIsSameType;
			return Enabled && !handItemPresent;
		}
	}

	public void OnInteracted()
	{
		if (UseProgressLine)
		{
			// Returning a same-type item bypasses the line but needs more than 0.5 seconds since
			// the last grab, a time that Start also sets. Otherwise each interaction adds
			// ProgressLineForce, so a force of 35 gives 35, 70 and 105 over three interactions.
			bool sameItem = GameManager.Player.Hand.ItemType == _currentType;
			if (sameItem)
			{
				float timeDelta = Time.time - _latestGrabTime;
				bool allow = timeDelta > 0.5f;
				if (allow)
				{
					Interacted();
				}
				return;
			}

			_progressLine.ProgressPercents += ProgressLineForce;
		}
		else
		{
			Interacted();
		}
	}

	private void Interacted()
	{
		if (!Enabled)
		{
			return;
		}
		bool returnItem = GameManager.Player.Hand.ItemType == _currentType;
		if (returnItem)
		{
			if (!Infinite)
			{
				GameManager.Items.AddItem(_currentType, 1);
			}
			GameManager.Player.Hand.RemoveItem();
		}
		else
		{
			bool isEmpty = !Infinite && GameManager.Items.Have(_currentType) <= 0;
			if (isEmpty)
			{
				GameManager.Interface.PopupText.ShowPopup(ScriptLocalization.Main.Empty);
				return;
			}
			bool giveItem = GameManager.Player.Hand.CarriedItem == null;
			if (giveItem)
			{
				GameObject instance = Instantiate(ContainedItem);
				var item = instance.GetComponent<Item>();
				bool success = GameManager.Player.Hand.SetItem(item, true);
				// Stock is only taken after SetItem accepts the item.
				if (success)
				{
					StartCoroutine(DelayOnShowItemInHands(item));
					if (!Infinite)
					{
						GameManager.Items.Get(_currentType, 1);
					}
				}
			}
		}
	}

	private IEnumerator DelayOnShowItemInHands(Item item)
	{
		// The new item sits 50 units higher for one frame, then moves back.
		item.transform.OffsetY(50);
		yield return null;
		item.transform.OffsetY(-50);
	}
}
