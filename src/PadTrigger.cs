/*
 * Opens a pin pad as a modal when the object is interacted with, and reacts when the pad is
 * solved. OnInteracted shows the cursor, blocks player input and starts RemoveOnAction. That
 * coroutine keeps the pad open until the modal is closed or the pad succeeds. On success it checks
 * two scene achievements and notifies trigger listeners with key 10. In every case it then resets
 * and hides the pad and restores input and cursor, and _padActive blocks a second run from
 * starting meanwhile.
 */
using System.Collections;
using UnityEngine;

public class PadTrigger : MonoBehaviour, IInteractive
{
	public PadController Pinpad;
	[SerializeField] private BatteryPanel _batteryPanel;
	private bool _padActive;
	private InteractiveTrigger _trigger;

	private void Awake()
	{
		_trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
	}

	private void Start()
	{
		_trigger.AddListener(GameManager.CurrentScene.gameObject);
	}

	public bool Powered
	{
		// A battery panel whose object is inactive counts as absent, so the pad is powered;
		// otherwise power follows whether the panel is filled.
		get
		{
			bool batteryPanelExists = _batteryPanel.gameObject.activeSelf;
			if (batteryPanelExists)
			{
				return _batteryPanel.Filled;
			}
			return true;
		}
	}

	public bool ReadyToInteract
	{
		get { return true; }
	}

	public void OnInteracted()
	{
		if (_padActive || Pinpad.IsSuccessed)
		{
			return;
		}
		GameManager.Interface.TriggerCursor(true);
		GameManager.Player.InputDisabled = true;
		StartCoroutine(RemoveOnAction());
	}

	private IEnumerator RemoveOnAction()
	{
		_padActive = true;
		yield return null;
		yield return null;
		Pinpad.gameObject.SetActive(true);

		while (!GameManager.Input.CloseModal(false, false) && !Pinpad.Successed)
		{
			yield return null;
		}

		GameManager.Player.InputDisabled = false;

		if (Pinpad.IsSuccessed)
		{
			CheckAchievementsOnSceneEnd();
			gameObject.NotifyListeners(10);
		}

		Pinpad.Reset();
		Pinpad.gameObject.SetActive(false);
		_padActive = false;
		GameManager.Interface.TriggerCursor(false);
	}

	private void CheckAchievementsOnSceneEnd()
	{
		bool noMedkits = SceneControlManager.CurrentSceneNumber == 17 && GameManager.CurrentScene.MedkitsUsed == 0;
		if (noMedkits)
		{
			SteamManager.SetAchievement(SteamManager.Achievement.AchMetroNoMedkit);
		}

		bool noBullets = GameManager.CurrentScene.Type == SceneType.Hostile
			&& GameManager.CurrentScene.BulletsShot == 0;
		if (noBullets)
		{
			SteamManager.SetAchievement(SteamManager.Achievement.AchNoBullets);
		}
	}
}
