/*
 * Acts as the persistent hub of the game: one GameManager survives scene loads and exposes static
 * accessors for the other managers. Each accessor returns its cached static field and, when that
 * is empty or destroyed, refills it from Singleton<T>.Instance. Awake keeps the first instance,
 * destroys later duplicates and fills those fields from this object's children and the scene's
 * Player. Start either consumes the LoadSavegame flag or loads the default savegame state. Nested
 * Layer and AnimHash classes cache layer names and Animator hashes, and SlowmoDelay drops the time
 * scale to 0.3 and eases it back to 1.
 */
using System.Collections;
using TeldaliaBox;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public const int FirstSceneIndex = 52;
    
    [DisplayInspector(false)] [MustBeAssigned] [Separator("Global Settings")]
    public GameManagerSettings Settings;

    [Separator("Passangers Settings")]
    [DisplayInspector(false)]
    [MustBeAssigned]
    public PassangersSettings PassangersSettings;

    [HideInInspector]
    public GameState CurrentState;

    /// <summary>
    /// Read only by the Instance getter; Awake tracks the surviving object separately in
    /// _uniqueInstance.
    /// </summary>
    private static GameManager _instance;
    private static Player _player;
    private static BController _background;
    private static CameraManager _camera;
    private static InterfaceManager _interfaceManager;
    private static DialogManager _dialogManager;
    private static ItemsManager _itemsManager;
    private static Scene _currentScene;
    private static SceneControlManager _sceneManager;
    private static SavegameManager _savegameManager;
    private static GlobalReferences _references;
    private static AudioManager _audio;

    public static CustomInputManager Input;
    public static EffectsManager Effects;

    public static GameManager Instance
    {
        // When nothing is cached it searches the loaded scenes, and returns null if no GameManager
        // is found.
        get { return _instance == null ? _instance = FindObjectOfType<GameManager>() : _instance; }
    }

    public static GameManagerSettings GlobalSettings
    {
        get { return Instance.Settings; }
    }

    public static Player Player
    {
        // Unity's == null is also true for a destroyed component, so a stale cache is replaced by
        // a fresh Singleton lookup on the next read; the setter lets Awake fill it directly.
        get { return _player == null ? _player = Singleton<Player>.Instance : _player; }
        set { _player = value; }
    }

    public static BController Background
    {
        get { return _background == null ? _background = Singleton<BController>.Instance : _background; }
        set { _background = value; }
    }

    public static CameraManager Camera
    {
        get { return _camera == null ? _camera = Singleton<CameraManager>.Instance : _camera; }
        set { _camera = value; }
    }
    
    public static InterfaceManager Interface
    {
        get { return _interfaceManager == null ? _interfaceManager = Singleton<InterfaceManager>.Instance : _interfaceManager; }
        set { _interfaceManager = value; }
    }
    
    public static DialogManager Dialog
    {
        get { return _dialogManager == null ? _dialogManager = Singleton<DialogManager>.Instance : _dialogManager; }
        set { _dialogManager = value; }
    }

    public static ItemsManager Items
    {
        get { return _itemsManager == null ? _itemsManager = Singleton<ItemsManager>.Instance : _itemsManager; }
        set { _itemsManager = value; }
    }
    
    public static Scene CurrentScene
    {
        get { return _currentScene == null ? _currentScene = Singleton<Scene>.Instance : _currentScene; }
        set { _currentScene = value; }
    }

    public static SceneControlManager SceneManager
    {
        get { return _sceneManager == null ? _sceneManager = Singleton<SceneControlManager>.Instance : _sceneManager; }
        set { _sceneManager = value; }
    }

    public static SavegameManager Savegame
    {
        get { return _savegameManager == null ? _savegameManager = Singleton<SavegameManager>.Instance : _savegameManager; }
        set { _savegameManager = value; }
    }
    
    public static GlobalReferences References
    {
        get { return _references == null ? _references = Singleton<GlobalReferences>.Instance : _references; }
        set { _references = value; }
    }

    public static AudioManager Audio
    {
        get { return _audio == null ? _audio = Singleton<AudioManager>.Instance : _audio; }
        set { _audio = value; }
    }
    
    public static class Layer
    {
        /// <summary>
        /// This member holds a layer index, while the others hold layer names; NameToLayer gives -1
        /// when no layer has that name.
        /// </summary>
        public static int OnlyBaseCollisions = LayerMask.NameToLayer("DeadEnemy");
        public static string MilldeMinus = "MiddleMinus";
        public static string Middleground = "Middleground";
        public static string Default = "Default";
        public static string MiddlePlus = "MiddlePlus";
        public static string Foreground = "Foreground";
    }
    
    public static class AnimHash
    {
        /// <summary>
        /// Each hash is computed once, when AnimHash is first accessed; the same name always gives
        /// the same int, so these can be passed to the Animator instead of strings.
        /// </summary>
        public static int PlayerHeal = Animator.StringToHash("Heal");
        public static int ReloadInterruptedBool = Animator.StringToHash("ReloadInterrupted");
        public static int TurnPosInt = Animator.StringToHash("TurnPos");
        public static int MustTurnTrigger = Animator.StringToHash("MustTurn");
        public static int SpeedFloat = Animator.StringToHash("Speed");
        public static int RunningBackBool = Animator.StringToHash("RunningBack");
        public static int DisturbedBool = Animator.StringToHash("Disturbed");

        public static int Attack = Animator.StringToHash("Attack");
        public static int Idle = Animator.StringToHash("Idle");
        public static int Walk = Animator.StringToHash("Walk");
        public static int Dead = Animator.StringToHash("Dead");
        public static int Kick = Animator.StringToHash("Kick");
        public static int Damage = Animator.StringToHash("Damage");

        public static int EnemyGrabHit = Animator.StringToHash("GrabHit");
        public static int EnemyGrab = Animator.StringToHash("Grab");
        public static int EnemyJump = Animator.StringToHash("Jump");

        public static int LadderBool = Animator.StringToHash("OnLadder");

        public static int LadderIdle = Animator.StringToHash("Ladder Iddle");
        public static int LadderDown = Animator.StringToHash("Ladder Climb Down");
        public static int LadderUp = Animator.StringToHash("Ladder Climb Up");

        public static int Play = Animator.StringToHash("Play");
        public static int Show = Animator.StringToHash("Show");
        public static int Hide = Animator.StringToHash("Hide");
        public static int None = Animator.StringToHash("None");

        public static int BirdPeck = Animator.StringToHash("Peck");
        public static int BirdEat = Animator.StringToHash("Eat");

        public static int RatStand = Animator.StringToHash("Stand");
        public static int RatRun = Animator.StringToHash("Run");
    }

    private Coroutine _slowmoCoroutine;
    private float _slowmoDelay;

    private void Awake()
    {        
        // A later GameManager destroys itself at once and returns, so it never overwrites the
        // statics set by the first one.
        if (_uniqueInstance != null && _uniqueInstance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        _uniqueInstance = this;
        // The managers below are children of this object, so they are carried across scene loads
        // with it.
        DontDestroyOnLoad(gameObject);
        
        // Player is searched in the whole scene; the rest come from this object or its children.
        // Input and Effects are plain fields with no Singleton fallback, so they stay null until
        // this runs.
        Player = FindObjectOfType<Player>();
        Interface = GetComponentInChildren<InterfaceManager>();
        Input = GetComponentInChildren<CustomInputManager>();
        Dialog = GetComponentInChildren<DialogManager>();
        Effects = GetComponentInChildren<EffectsManager>();
        Audio = GetComponentInChildren<AudioManager>();
        Savegame = GetComponentInChildren<SavegameManager>();
        SceneManager = GetComponentInChildren<SceneControlManager>();
        Items = GetComponentInChildren<ItemsManager>();
        References = GetComponentInChildren<GlobalReferences>();
    }

    private void Start()
    {
        // The flag is cleared so a later Start (a new game) writes the default state; the
        // savegame itself is loaded once, by SceneControlManager's OnSceneStart.
        if (Settings.LoadSavegame)
        {
            Settings.LoadSavegame = false;
        }
        else
        {
            Savegame.LoadDefaultState();
        }

        GameIntro.StopMainMenuSound(SceneControlManager.CurrentSceneIndex);
    }

    private void OnApplicationQuit()
    {
        MyLogger.LogIt("OnApplicationQuit");
        // Disables every active MonoBehaviour at quit, this one included; objects that are
        // inactive are not returned.
        var behaviours = FindObjectsOfType<MonoBehaviour>();

        foreach (var behaviour in behaviours)
        {
            behaviour.enabled = false;
        }
    }

    /// <summary>
    /// Each assignment stops any running ramp and starts a new one from the new value.
    /// </summary>
    public float SlowmoDelay
    {
        get { return _slowmoDelay; }
        set
        {
            _slowmoDelay = value;

            if (_slowmoCoroutine != null)
            {
                StopCoroutine(_slowmoCoroutine);
                _slowmoCoroutine = null;
            }

            _slowmoCoroutine = StartCoroutine(ApplySlowmoDelay());
        }
    }

    /// <summary>
    /// Time.deltaTime is scaled by timeScale, so the countdown runs on slowed time and lasts longer
    /// in real seconds than the value set. With a delay of 2, the scale starts at 0.3 and reaches
    /// about 0.65 once half of it has been counted down.
    /// </summary>
    private IEnumerator ApplySlowmoDelay()
    {
        Time.timeScale = 0.3f;
        // Keeps the starting delay so the fraction runs from 0 to 1; with a delay of 0 or less the
        // loop is skipped and the scale returns to 1 at once.
        var cachedDelay = _slowmoDelay;
        while (_slowmoDelay > 0)
        {
            _slowmoDelay -= Time.deltaTime;
            // Lerp clamps its fraction, so overshooting on the last frame still yields 1.
            Time.timeScale = Mathf.Lerp(0.3f, 1f, (cachedDelay - _slowmoDelay) / cachedDelay);
            yield return null;
        }

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Set only by the first Awake, and static so it persists across scene loads.
    /// </summary>
    private static GameManager _uniqueInstance;
}
