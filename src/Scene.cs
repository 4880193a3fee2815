/*
 * Scene is the root component of a loaded level. In Awake it sets the cursor, how the player
 * faces, the player's start point and the lighting manager. In Start it registers the ambient
 * audio themes and selects the default one. While enabled it enables behavior-tree groups when its
 * interactive listener is notified, and it takes part in checkpoint saves and loads. SceneState
 * does the bulk of that work, writing and reading the dynamic objects, creatures, held weapon and
 * spawned shells under fixed string tags.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Scene : MonoBehaviour
{
	/// <summary>
	/// The scene type sets IsRoad, whether the cursor is visible (Hostile only) and whether the
	/// player faces by speed (every type but Hostile).
	/// </summary>
	[FormerlySerializedAs("Type")]
	[SerializeField]
	private SceneType _type;

	[SerializeField]
	private bool _enableLightingSystem;

	[Range(0, 1)]
	[FormerlySerializedAs("CameraOffsetFactor")]
	[SerializeField]
	public float _cameraOffsetFactor;

	/// <summary>
	/// A null outdoor or indoor theme is replaced by a default in AddAmbientThemes; the additional
	/// themes are used only when they are assigned.
	/// </summary>
	[Space]
	[Separator("Ambient Themes")]
	[SerializeField] private AreaTheme _outdoorTheme;
	[SerializeField] private AreaTheme _indoorTheme;
	[SerializeField] private AreaTheme _additionalTheme1;
	[SerializeField] private AreaTheme _additionalTheme2;

	[Separator]
	[Tooltip("Parent object for all Enemies")]
	public Transform EnemiesHolder;

	[Tooltip("Parent object for non-generated objects with dynamic state (position/interactive/destroyed)")]
	public Transform DynamicContentsHolder;

	[Tooltip("Parent object for non-generated static (not changable) objects")]
	public Transform StaticContentsHolder;

	[Space]
	[SerializeField]
	private AmbientThemeType _defaultAmbientTheme = AmbientThemeType.Outdoor;

	/// <summary>
	/// This starts as None, so the first real theme assigned always differs from it and reaches the
	/// audio manager.
	/// </summary>
	private AmbientThemeType _ambientTheme = AmbientThemeType.None;

	private InteractiveTriggerListener _listener;

	public readonly List<SoundListener> SoundListeners = new List<SoundListener>();

	/// <summary>
	/// Kept only for checkpoint saves and loads through OnGameSave and OnGameLoad.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private SceneState _sceneState;

	public SceneType Type
	{
		get { return _type; }
	}

	public bool IsRoad
	{
		get { return Type == SceneType.Road; }
	}

	public LightingManager Lightning { get; private set; }

	public float CameraOffsetFactor
	{
		get { return _cameraOffsetFactor; }
	}

	public bool DefaultCursorVisibility
	{
		get { return Type == SceneType.Hostile; }
	}

	/// <summary>
	/// The localization key is built from the current scene id; for id 5 it is
	/// "LevelInfo/5/Header".
	/// </summary>
	public string StationName
	{
		get { return ScriptLocalization.Get("LevelInfo/" + SceneControlManager.CurrentSceneId + "/Header"); }
	}

	public string StationStatus
	{
		get { return ScriptLocalization.Get("LevelInfo/" + SceneControlManager.CurrentSceneId + "/Text"); }
	}

	public AmbientThemeType AmbientTheme
	{
		get { return _ambientTheme; }
		// Assigning None or the current value does nothing, so the audio manager is called only on
		// a real change. A loaded value of None therefore leaves the current theme in place.
		set
		{
			if(_ambientTheme == value || value == AmbientThemeType.None)
				return;

			_ambientTheme = value;
				GameManager.Audio.SetTheme(_ambientTheme);
		}
	}

	public int BulletsShot { get; set; }

	public int MedkitsUsed { get; set; }

	private void Awake()
	{
		// The listener is fetched here because Unity runs Awake before OnEnable, and OnEnable
		// subscribes to it straight away.
		_listener = gameObject.InteractiveTriggerListener ();

		if (!IsRoad)
			AssertUniqueNames();

		GameManager.Interface.TriggerCursor(DefaultCursorVisibility);
		GameManager.Player.FacingBasedOnSpeed = Type != SceneType.Hostile;

		// The player is moved to the default start point unless arrival is skipped in the global
		// settings or this is scene index 1.
		if (!GameManager.GlobalSettings.SkipArrivial && SceneControlManager.CurrentSceneIndex != 1)
			GameManager.Player.transform.position = CameraManager.PlayerDefaultStartPoint.position;

		if (_enableLightingSystem)
		{
			// An existing LightingManager in the scene is reused; a new one is instantiated from
			// the reference prefab only when none is found.
			Lightning = FindObjectOfType<LightingManager>();
			if (Lightning == null)
				Lightning = Instantiate(GameManager.References.LightingManager).GetComponent<LightingManager>();
			Lightning.name = "!Lighting Manager";
		}
	}

	private void Start ()
	{
		AddAmbientThemes();

		TeldaliaBox.MyLogger.LogIt ("Level loaded: " + SceneControlManager.CurrentSceneId);

		TrainController.TrainType currentTrain = GameManager.SceneManager.CurrentTrainType;
		// The outside train is switched to the current train type only on non-road scenes, and
		// only when a TrainOutside instance exists.
		if(!IsRoad && TrainOutside.Instance != null)
			TrainOutside.Instance.ChangeTrainTo(currentTrain);
	}

	private void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so a disabled scene gets no
		// notifications or save callbacks.
		_listener.Notified += EnableLogicSequence;
		GameManager.Savegame.OnSave += OnGameSave;
		GameManager.Savegame.OnLoad += OnGameLoad;
	}

	private void OnDisable()
	{
		_listener.Notified -= EnableLogicSequence;
		GameManager.Savegame.OnSave -= OnGameSave;
		GameManager.Savegame.OnLoad -= OnGameLoad;
	}

	/// <summary>
	/// A road scene registers only its outdoor theme, using the road default when none is set.
	/// Other scenes register outdoor and indoor themes plus whichever additional themes are
	/// assigned, in that order. Each theme is given a fixed name before the list goes to the audio
	/// manager.
	/// </summary>
	private void AddAmbientThemes()
	{
		List<AreaTheme> areas = new List<AreaTheme>();

		if (_outdoorTheme == null)
			_outdoorTheme = IsRoad ? GameManager.References.DefaultRoadTheme : GameManager.References.DefaultOutdoorTheme;
		_outdoorTheme.Name = "Outdoor";
		areas.Add(_outdoorTheme);

		if (!IsRoad)
		{
			if(_indoorTheme == null)
				_indoorTheme = GameManager.References.DefaultIndoorTheme;
			_indoorTheme.Name = "Indoor";
			areas.Add(_indoorTheme);

			if (_additionalTheme1 != null)
			{
				_additionalTheme1.Name = "Additional1";
				areas.Add(_additionalTheme1);
			}

			if (_additionalTheme2 != null)
			{
				_additionalTheme2.Name = "Additional2";
				areas.Add(_additionalTheme2);
			}
		}

		GameManager.Audio.AddThemes(areas.ToArray());

		// The default theme is selected only after the themes have been handed to the audio
		// manager.
		AmbientTheme = _defaultAmbientTheme;
	}

	private void AssertUniqueNames()
	{
	}

	/// <summary>
	/// Only checkpoint saves are handled; for any other save this returns without writing.
	/// </summary>
	private void OnGameSave(ES2Writer writer, bool isCP)
	{
		if(!isCP)
			return;

		_sceneState.SaveState(writer);
		// The ambient theme and the per-scene counters are written under their own tags, and
		// OnGameLoad reads the same tags back.
		writer.Write(_ambientTheme, "CurrentAmbientTheme");

		writer.Write(BulletsShot, "BulletsShotOnScene");
		writer.Write(MedkitsUsed, "MedkitsUsedOnScene");
	}
	
	/// <summary>
	/// Mirrors OnGameSave: for checkpoint loads only, it restores the scene state, then the theme
	/// and the counters.
	/// </summary>
	private void OnGameLoad(ES2Reader reader, bool isCP)
	{
		if(!isCP)
			return;

		_sceneState.LoadState(reader);
		AmbientTheme = reader.Read<AmbientThemeType>("CurrentAmbientTheme");

		BulletsShot = reader.Read<int>("BulletsShotOnScene");
		MedkitsUsed = reader.Read<int>("MedkitsUsedOnScene");
	}

	/// <summary>
	/// Looks among the Behavior components on this GameObject for the one whose Group equals point.
	/// If none matches it logs an error and returns. If more than one matches, SingleOrDefault
	/// throws.
	/// </summary>
	public void EnableLogicSequence (int point, bool loaded = false)
	{
		var sequence = GetComponents<Behavior>().SingleOrDefault(p => p.Group == point);

		if (sequence == null)
		{
			Debug.LogError(name + " caused: Sequence " + point + " not found on scene");
			return;
		}

		sequence.EnableBehavior();
	}

	/// <summary>
	/// Draws an editor label for the Road, CivilStation and Hostile types; any other type draws
	/// nothing.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (Type == SceneType.Road) TeldaliaBox.MyGizmo.DrawString("Road", transform.position, Color.blue);
		if (Type == SceneType.CivilStation) TeldaliaBox.MyGizmo.DrawString("Civil Station", transform.position, Color.green);
		if (Type == SceneType.Hostile) TeldaliaBox.MyGizmo.DrawString("Hostile Station", transform.position, new Color(1, 0.3f, 0.3f));
	}
}

/// <summary>
/// Saves and restores the runtime state of the current scene through the GameManager, using the
/// holders that the Scene exposes.
/// </summary>
[System.Serializable]
public class SceneState
{
	/// <summary>
	/// Each tag here must be the same on the write and the read side, or the load will not find the
	/// saved data.
	/// </summary>
	private const string EnemiesStatesTag = "currentSceneEnemies";
	private const string PlayerPositionTag = "currentScenePlayerPosition";
	private const string PlayerHealthTah = "currentScenePlayerHealth";
	private const string DynamicObjectsStatesTag = "currentSceneDynamicObjects";
	private const string WeaponInHandsTypeTag = "currentSceneWeaponInHands";
	private const string AmmosInClipTag = "currentSceneAmmosInClip";
	private const string UsedWeaponsTag = "currentSceneUsedWeapons";

	private const string SpawnedShellsTag = "currentSceneSpawnedShells";

	/// <summary>
	/// LoadState restores the parts in the same order that SaveState writes them: dynamic objects,
	/// creatures, weapon in hand, spawned shells.
	/// </summary>
	public void SaveState(ES2Writer writer)
	{
		SaveDynamicObjectsState(writer);
		SaveCreaturesState(writer);
		SaveWeaponInHand(writer);
		SaveSpawnedShells(writer);
	}

	public void LoadState(ES2Reader reader)
	{
		RestoreDynamicObjectsState(reader);
		RestoreCreatures(reader);
		RestoreWeaponInHand(reader);
		RestoreSpawnedShells(reader);
	}

	#region Enemies

	/// <summary>
	/// The player's position and health are saved together with the save state of every Enemy under
	/// EnemiesHolder.
	/// </summary>
	private void SaveCreaturesState(ES2Writer writer)
	{
		writer.Write(GameManager.Player.transform.position, PlayerPositionTag);
		writer.Write(GameManager.Player.Health, PlayerHealthTah);

		var enemyStates = GameManager.CurrentScene.EnemiesHolder.GetComponentsInChildren<Enemy>()
			.Select(e => e.GetSaveState()).ToArray();
		writer.Write(enemyStates, EnemiesStatesTag);
	}

	private void RestoreCreatures(ES2Reader reader)
	{
		GameManager.Player.transform.position = reader.Read<Vector3>(PlayerPositionTag);
		GameManager.Player.Health = reader.Read <float>(PlayerHealthTah);

		// Enemies are indexed by the name of their UniqueName component. Each one needs that
		// component, and names must be unique, or ToDictionary throws.
		var enemiesOnScene = GameManager.CurrentScene.EnemiesHolder.GetComponentsInChildren<Enemy>()
			.ToDictionary(k => k.GetComponent<UniqueName>().name, v => v);

		var enemyStates = reader.ReadArray<EnemySaveState>(EnemiesStatesTag);
		foreach (var enemyState in enemyStates)
		{
			// Enemies spawned at runtime are recreated from their state. Enemies placed in the
			// scene are looked up by name, and a saved name missing from the scene throws on the
			// indexer.
			if(enemyState.Spawned)
			{
				Enemy.Spawn(enemyState);
			}
			else
			{
				var enemy = enemiesOnScene[enemyState.Name];
				enemy.RestoreSavedState(enemyState);
			}
		}
	}

	#endregion

	#region Dynamic Contents

	/// <summary>
	/// Collects every UniqueName under DynamicContentsHolder. A carried item that is not a weapon
	/// is added too, because it is saved as a dynamic object.
	/// </summary>
	private void SaveDynamicObjectsState(ES2Writer writer)
	{
		var objects = GameManager.CurrentScene.DynamicContentsHolder.GetComponentsInChildren<UniqueName>();

		var carried = GameManager.Player.Hand.CarriedItem;
		if(carried != null && Item.GetBaseType(carried.ItemType) != BaseItemType.Weapon)
		{
			var handItem = GameManager.Player.Hand.CarriedItem.GetComponent<UniqueName>();
			objects = objects.Concat(new []{handItem}).ToArray();
		}

		var saveStates = new List<DynamicObjectSaveState>();
		foreach (var obj in objects)
		{
			var state = new DynamicObjectSaveState();
			state.Name = obj.name;
			state.Position = obj.transform.position;
			state.Rotation = obj.transform.eulerAngles;

			var listener = obj.GetComponent<InteractiveTriggerListener>();
			if (listener != null)
			{
				// Listener, trigger, destructible and event-trigger flags are filled in only when
				// the object has that component; otherwise they keep their defaults.
				state.InteractedListener = listener.NotificationStateSaved;
				state.InteractedListenerKey = listener.LatestNotificationKey;
			}

			var trigger = obj.GetComponent<InteractiveTrigger>();
			if (trigger != null)
			{
				state.DisabledInteractive = trigger.Disabled;
			}

			var destructable = obj.GetComponent<DestroyableObstackle>();
			if(destructable != null)
			{
				state.Destructible = true;
				state.DestructibleDestroyed = destructable.Destroyed;
				state.DestructibleForce = destructable.ListenerDestructionForce;
			}

			var eventTrigger = obj.GetComponent<EventTrigger>();
			if(eventTrigger != null && eventTrigger.Destroyed)
			{
				state.DisabledEventTrigger = true;
			}

			saveStates.Add(state);
		}

		// The states are keyed by name, so two saved objects with the same name make ToDictionary
		// throw.
		writer.Write(saveStates.ToDictionary(k => k.Name, v => v), DynamicObjectsStatesTag);
	}

	private void RestoreDynamicObjectsState(ES2Reader reader)
	{
		var objects = GameManager.CurrentScene.DynamicContentsHolder.GetComponentsInChildren<UniqueName>();
		var states = reader.ReadDictionary<string, DynamicObjectSaveState>(DynamicObjectsStatesTag);
		foreach (var obj in objects)
		{
			string uniqueName = obj.name;
			// An object with no saved state is destroyed, since it was not present under the
			// holder when the checkpoint was written.
			if(!states.ContainsKey(uniqueName))
			{
				Object.Destroy(obj.gameObject);
				continue;
			}

			var state = states[uniqueName];
			obj.transform.position = state.Position;
			obj.transform.eulerAngles = state.Rotation;

			if(state.InteractedListener)
			{
				var listener = obj.GetComponent<InteractiveTriggerListener>();
				// The saved notification key is replayed with true as the second argument.
				if (listener != null)
					listener.Notify(state.InteractedListenerKey, true);
			}

			if (state.DisabledInteractive)
			{
				var trigger = obj.GetComponent<InteractiveTrigger>();
				if (trigger != null)
					trigger.Disable();
			}

			if(state.Destructible){
				var destructable = obj.GetComponent<DestroyableObstackle>();
				if(destructable != null){
					// The obstacle is first put back in place, then destroyed again with the saved
					// force only if it was destroyed at save time.
					destructable.ResetPosition();
					if (state.DestructibleDestroyed){
						destructable.DestroyDestructable(Vector2.zero, state.DestructibleForce);
					}
				}
			}

			if (state.DisabledEventTrigger)
			{
				var eventTrigger = obj.GetComponent<EventTrigger>();
				if (eventTrigger != null)
					eventTrigger.DestroyTrigger();
			}
		}
	}

	#endregion // Dynamic Contents

	#region Additional

	/// <summary>
	/// The weapon in hand is preferred over the hidden weapon. With neither, ItemType.None and zero
	/// ammo are written, so the load can tell that there was no weapon.
	/// </summary>
	private void SaveWeaponInHand(ES2Writer writer)
	{
		Weapon weaponInHand = GameManager.Player.Hand.AsWeapon ?? GameManager.Player.Hand.HiddenWeapon;
		writer.Write(weaponInHand == null ? ItemType.None : weaponInHand.ItemType, WeaponInHandsTypeTag);
		writer.Write(weaponInHand == null ? 0 : weaponInHand.Ammos, AmmosInClipTag);
		writer.Write(GameManager.Player.Hand.UsedWeapons, UsedWeaponsTag);
	}

	private void RestoreWeaponInHand(ES2Reader reader)
	{
		var type = reader.Read<ItemType>(WeaponInHandsTypeTag);
		var ammos = reader.Read<int>(AmmosInClipTag);
		// The used-weapons dictionary is restored before the None check, so it is set even when no
		// weapon was held.
		GameManager.Player.Hand.UsedWeapons = reader.ReadDictionary<ItemType, int>(UsedWeaponsTag);
		if (type == ItemType.None)
			return;

		// A fresh weapon of the saved type is created with the saved clip ammo and put in the
		// player's hand.
		Weapon weapon = GameManager.Items.InstantiateWeapon(type, ammos);
		GameManager.Player.Hand.SetWeapon(weapon, false);
	}

	private void SaveSpawnedShells(ES2Writer writer)
	{
		writer.Write(GameManager.Effects.SpawnedShells, SpawnedShellsTag);
	}

	/// <summary>
	/// Each saved key is a Transform read back from the save data. Its position and rotation are
	/// copied onto a newly spawned shell of the saved type, and the key's own GameObject is then
	/// destroyed.
	/// </summary>
	private void RestoreSpawnedShells(ES2Reader reader)
	{
		var spawnedShells = reader.ReadDictionary<Transform, ItemType>(SpawnedShellsTag);

		// Existing entries are cleared before the restored shells are spawned.
		GameManager.Effects.SpawnedShells.Clear();
		foreach (var pair in spawnedShells)
		{
			GameObject shell = GameManager.Effects.SpawnShell(pair.Value);
			shell.transform.position = pair.Key.position;
			shell.transform.eulerAngles = pair.Key.eulerAngles;
			Object.Destroy(pair.Key.gameObject);
		}
	}

	#endregion
}
