/*
 * Keeps one persistent component that initializes the Steamworks API once per session. A coroutine
 * pumps Steam callbacks every frame, the overlay callback is forwarded to a static event, and
 * achievements are set or cleared. Static members go through Instance, which creates the
 * GameObject on demand; its Awake then registers it and runs the initialization.
 */
using System;
using System.Collections;
using System.Text;
using TeldaliaBox;
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
class SteamManager : MonoBehaviour
{
	public static event Action<bool> OnOverlayActivated;

	/// <summary>
	/// Each member name is passed as the Steam achievement key, so the names must match the ids
	/// configured for the app.
	/// </summary>
	public enum Achievement
	{
		AchAct1AllPassengers,
		AchAct2AllPassengers,
		AchAct3AllPassengers,
		AchAct4AllPassengers,

		AchShootBirds,
		Ach10KillThrow,
		AchMetroNoMedkit,
		Ach3KillBoomZombie,
		Ach4KillBoomBarrel,
		AchNoBullets
	}

	// Steam app id of the game; set the real value before shipping.
	private const uint SteamAppId = 0u;

	private static SteamManager _instance;

	private static SteamManager Instance
	{
		get
		{
			// When no instance exists, accessing Instance creates a new GameObject, and
			// AddComponent runs its Awake at once.
			return _instance ?? new GameObject("SteamManager").AddComponent<SteamManager>();
		}
	}

	private static bool _isEverInialized;

	private bool _initialized;
	private SteamAPIWarningMessageHook_t _apiWarningCallback;
	protected Callback<GameOverlayActivated_t> _overlayActivatedCallback;
	public static bool Initialized
	{
		get
		{
			return Instance._initialized;
		}
	}

	private void Awake()
	{
		// A second copy destroys itself and keeps the first one.
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}

		_instance = this;

		// Set only after a successful init. If the registered instance is destroyed and another is
		// created later in the session, that one's Awake throws here.
		if (_isEverInialized)
		{
			throw new Exception("Tried to Initialize the SteamAPI twice in one session!");
		}

		DontDestroyOnLoad(gameObject);
		Test();

		// If init fails, the instance stays registered but uninitialized, and every static call
		// returns early.
		_initialized = SteamAPI.Init();
		if (!_initialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
			return;
		}

		StartCoroutine(RunCallbacks());
		_isEverInialized = true;
	}

	private void Test()
	{
		if (!Packsize.Test())
		{
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test())
		{
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}
	}

	private bool DRMAppIdCheck()
	{
		try
		{
			if (SteamAPI.RestartAppIfNecessary(new AppId_t(SteamAppId)))
			{
				Application.Quit();
				return false;
			}
		}
		catch(DllNotFoundException ex)
		{
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + ex, this);
			Application.Quit();
			return false;
		}

		return true;
	}

	private static void APIWarningHandler(int nSeverity, StringBuilder pchDebugText)
	{
		if (!Initialized) return;
		MyLogger.LogIt("SteamManager caused: " + pchDebugText);
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
		if (!Initialized)
			return;

		// The native flag is nonzero when the overlay opens and zero when it closes.
		bool active = pCallback.m_bActive != 0;
		if (OnOverlayActivated != null)
			OnOverlayActivated(active);
	}

	private void OnEnable()
	{
		if(_instance == null)
			_instance = this;

		if (!_initialized)
			return;
		
		// Runs only after a successful init in Awake. The delegate is kept in a field so it stays
		// alive while native code holds it.
		if (_apiWarningCallback == null)
		{
			_apiWarningCallback = APIWarningHandler;
			SteamClient.SetWarningMessageHook(_apiWarningCallback);
			MyLogger.LogIt("SteamAPI Hook initialized");
		}

		if (_overlayActivatedCallback == null)
			_overlayActivatedCallback = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
	}

	/// <summary>
	/// The first yield skips a frame. After that, callbacks are pumped once per frame while
	/// initialized.
	/// </summary>
	private IEnumerator RunCallbacks()
		{
		yield return null;

		while (gameObject != null)
		{
			yield return null;
			if (Initialized) SteamAPI.RunCallbacks();
		}
	}

	private void OnDestroy()
	{
		// Only the registered instance clears the static reference and shuts down the API, and
		// shutdown happens only if init succeeded.
		if (_instance != this)
			return;

		_instance = null;

		if (!_initialized)
			return;

		SteamAPI.Shutdown();
	}

	public static void SetAchievement(Achievement achievement)
	{
		if (!Initialized)
			return;

		string key = achievement.ToString();
		Debug.LogFormat("Achievement {0} is set", achievement.ToString());
		SteamUserStats.SetAchievement(key);
		// StoreStats sends the change to Steam right after it is set.
		SteamUserStats.StoreStats();
	}

	public static void ResetAchievements()
	{
		if (!Initialized)
			return;

		// Clears every achievement named in the enum, then stores once.
		Array.ForEach(Enum.GetNames(typeof(Achievement)), a => SteamUserStats.ClearAchievement(a));
		SteamUserStats.StoreStats();
		Debug.Log("Achievements cleared");
	}
}
