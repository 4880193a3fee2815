/*
 * Runs the main menu scene. On the first load in a process it plays two logos over an opaque
 * fader, then fades in the background, logo and menu items. On later loads it skips straight to
 * that fade-in. The saved scene index decides whether the continue button is shown and wires the
 * continue and new-game-warning buttons. Starting a new game while a save exists opens a warning
 * first, and every scene change fades to black before loading. Static stick states refreshed each
 * frame feed the one-frame left/right press properties, which combine keys, D-pad and sticks.
 */
using System;
using System.Collections;
using System.Linq;
using DeadcowBox;
using DG.Tweening;
using ES2LoadSaveBox;
using I2.Loc;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityQuery;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class MainMenu : MonoBehaviour
{
    [Space]
    [DisplayInspector(false)]
    public GameManagerSettings Settings;

    [MustBeAssigned]
    [SerializeField]
    private Button _continueButton;

    [SerializeField]
    private Button _testAch;
    [SerializeField]
    private Button _clearAch;

    [Separator("New Game Warning")]
    [SerializeField, MustBeAssigned]
    private CanvasGroup _savegameWarningPopup;
    [SerializeField, MustBeAssigned]
    private Button _savegameWarningPopupOk;
    [SerializeField, MustBeAssigned]
    private Button _savegameWarningPopupCancel;


    [SerializeField, MustBeAssigned, Space]
    private CanvasGroup _fader;

    [SerializeField, MustBeAssigned]
    private Image _backgroundImage;
    [SerializeField, MustBeAssigned]
    private Image _logo;
    [SerializeField]
    [MustBeAssigned]
    private CanvasGroup _menuItems;

    [MustBeAssigned, Separator("Logos On Start")]
    [SerializeField]
    private Image _logoBrareZa;
    [MustBeAssigned]
    [SerializeField]
    private Image _logoVeltaTo;

    private Coroutine _showLogosCoroutine;
    [SerializeField]
    private float _logoFadeTime = 1.5f;
    [SerializeField]
    private float _logoStayTime = 4f;
    /// <summary>
    /// Static, so it survives scene reloads, and only the first MainMenu started in the process
    /// plays the logo sequence.
    /// </summary>
    private static bool _firstLoad = true;

    /// <summary>
    /// Turns an analog stick direction into a one-frame press like a key-down. Example: values 0 →
    /// 0.7 → 0.8 give WasPressed true on the 0.7 update and false on the 0.8 update. It stays false
    /// until the value drops below 0.5 or the cross axis reaches 0.5 in magnitude, which releases
    /// it for the next press.
    /// </summary>
    struct StickControlState
    {
        public bool WasPressed { get; private set; }

        private bool _wasHolded;

        public void UpdateState(InputControl control, OneAxisInputControl against)
        {
            // A direction counts only at 0.5 or more while the perpendicular axis stays under 0.5
            // in magnitude, so diagonal pushes never register.
            if (control.Value < .5f || Mathf.Abs(against.Value) >= .5f)
            {
                Release();
                return;
            }

            if (!_wasHolded)
            {
                WasPressed = true;
                _wasHolded = true;
            }
            else if (WasPressed)
            {
                WasPressed = false;
            }
        }

        private void Release()
        {
            WasPressed = false;
            _wasHolded = false;
        }
    }

    /// <summary>
    /// Static so the static UpdateControllStates and the static press properties can reach them
    /// without an instance; the structs are modified in place through these fields.
    /// </summary>
    private static StickControlState _leftStickLeft;
    private static StickControlState _leftStickRight;
    private static StickControlState _rightStickLeft;
    private static StickControlState _rightStickRight;

    /// <summary>
    /// Removes any leftover GameManager at once and hides everything behind a fully opaque fader,
    /// so Start can pick between the logo sequence and the direct fade-in.
    /// </summary>
    public void Awake()
    {
        Cursor.visible = true;
        Application.runInBackground = false;
        Application.targetFrameRate = 60;

        GameManager gameManager = FindObjectOfType<GameManager>();
        if (gameManager != null)
        {
            DestroyImmediate(gameManager.gameObject);
        }

        _fader.alpha = 1;
        _backgroundImage.color = Color.white.WithAlphaSetTo(0);
        _logo.color = Color.white.WithAlphaSetTo(0);
        _menuItems.alpha = 0;

        // The achievement test buttons appear only when running in the editor.
        _testAch.gameObject.SetActive(Application.isEditor);
        _clearAch.gameObject.SetActive(Application.isEditor);
    }

    void Start()
    {
        Time.timeScale = 1;

        if (SteamManager.Initialized)
        {
            Debug.Log("Steam Manager Initialized");
        }

        if (_firstLoad)
        {
            _firstLoad = false;
            _showLogosCoroutine = StartCoroutine(ShowLogos());
        }
        else
        {
            OnShowLogoEnd();
        }

        //Try to activate continue button
        ActivateContinueButton();
    }

    /// <summary>
    /// Return true if menu is shown
    /// </summary>
    private bool MenuIsShown
    {
        // Callers ignore clicks until the menu items are active and faded past 0.8 alpha, so
        // nothing triggers during the fade-in.
        get { return _menuItems.gameObject.activeInHierarchy && _menuItems.alpha > .8f; }
    }

    /// <summary>
    /// A save can be continued only if its stored scene index is above 1; index 1 is the new-game
    /// entry that FadeAndLoad hands to the intro. Example: saved 3 shows continue and loads scene 3
    /// with LoadSavegame set, while saved 1 or no file hides the button.
    /// </summary>
    private void ActivateContinueButton()
    {
        //FIrst check if the savegame exists
        bool fileExists = ES2.Exists(SavegameManager.GlobalDataFile);

        int savedLevel = 0;
        if (fileExists)
        {
            using (ES2Reader reader = ES2Reader.Create(SavegameManager.GlobalDataFile))
            {
                savedLevel = reader.Read<int>("SceneIndex");
            }
        }

        //Check for not main menu scene
        fileExists = savedLevel > 1;

        if (fileExists)
        {
            // Old listeners are removed before adding, so repeated calls never stack handlers.
            _continueButton.onClick.RemoveAllListeners();
            _continueButton.onClick.AddListener(() =>
            {
                if (!MenuIsShown)
                    return;

                //Load game
                Settings.LoadSavegame = true;
                StartCoroutine(FadeAndLoad(savedLevel));
            });

            _savegameWarningPopupOk.onClick.RemoveAllListeners();
            // Confirming the warning starts a new game at scene 1.
            _savegameWarningPopupOk.onClick.AddListener(() => { StartCoroutine(FadeAndLoad(1)); });

            _savegameWarningPopupCancel.onClick.RemoveAllListeners();
            _savegameWarningPopupCancel.onClick.AddListener(() =>
            {
                _savegameWarningPopup.SetState(false);
                _continueButton.Select();
            });
        }
        else
        {
            _continueButton.gameObject.SetActive(false);
        }

        _savegameWarningPopup.SetState(false);
    }

    /// <summary>
    /// While the continue button is active, meaning a save exists, a new game first fades the
    /// warning popup in over 0.2 s and focuses Cancel. Otherwise it fades out and loads the
    /// requested scene.
    /// </summary>
    public void LoadScene(int scene)
    {
        if (!MenuIsShown)
            return;

        if (_continueButton.IsActive())
        {
            _savegameWarningPopup.interactable = true;
            _savegameWarningPopup.blocksRaycasts = true;
            // Stops any running fade on the popup so it does not fight the new one.
            _savegameWarningPopup.DOKill();
            _savegameWarningPopup.DOFade(1, .2f).OnComplete(() =>
            {
                _savegameWarningPopupCancel.Select();
            });
        }
        else
        {
            StartCoroutine(FadeAndLoad(scene));
        }
    }

    /// <summary>
    /// Fades the fader to opaque over 1.5 s first. Scene 1 then goes to GameIntro.OnStartGame
    /// instead of being loaded directly.
    /// </summary>
    IEnumerator FadeAndLoad(int scene)
    {
        _fader.DOKill();
        yield return _fader.DOFade(1, 1.5f).WaitForCompletion();

        if (scene == 1)
        {
            GameIntro.OnStartGame();
        }
        else
        {
            SceneManager.LoadScene(scene);
        }
    }

    /// <summary>
    /// Waits _logoStayTime, then each logo fades in, stays, fades out and pauses for _logoFadeTime.
    /// With the defaults 1.5 and 4 this takes 4 + 2 × (1.5 + 4 + 1.5 + 1.5) = 21 s.
    /// </summary>
    IEnumerator ShowLogos()
    {
        _logoBrareZa.SetAlpha(0);
        _logoVeltaTo.SetAlpha(0);
        _fader.blocksRaycasts = true;
        yield return new WaitForSeconds(_logoStayTime);
        // CheckLogosSkip ends the sequence in both cases: after a skip, or after this coroutine
        // clears its handle at the end.
        StartCoroutine(CheckLogosSkip());
        yield return _logoBrareZa.DOFade(1, _logoFadeTime).WaitForCompletion();
        yield return new WaitForSeconds(_logoStayTime);
        yield return _logoBrareZa.DOFade(0, _logoFadeTime).WaitForCompletion();
        yield return new WaitForSeconds(_logoFadeTime);

        yield return _logoVeltaTo.DOFade(1, _logoFadeTime).WaitForCompletion();
        yield return new WaitForSeconds(_logoStayTime);
        yield return _logoVeltaTo.DOFade(0, _logoFadeTime).WaitForCompletion();
        yield return new WaitForSeconds(_logoFadeTime);

        // Clearing the handle is what lets CheckLogosSkip leave its loop and show the menu.
        _showLogosCoroutine = null;
    }

    /// <summary>
    /// Ignores input for one second, then polls each frame until a key is pressed or the logo
    /// coroutine finishes. If the logos are still running, it stops them before showing the menu.
    /// </summary>
    IEnumerator CheckLogosSkip()
    {
        yield return new WaitForSeconds(1);
        while (_showLogosCoroutine != null && !CustomInputManager.AnyKeyIsPressed)
        {
            yield return null;
        }

        if (_showLogosCoroutine != null)
        {
            StopCoroutine(_showLogosCoroutine);
            _showLogosCoroutine = null;
        }

        OnShowLogoEnd();
    }

    /// <summary>
    /// Kills logo tweens and hides both logos. The fader then fades out over 1 s, the background
    /// fades in over 2 s, the logo after a 1 s delay and the menu items after 1.5 s, reaching full
    /// alpha at 2.5 s.
    /// </summary>
    private void OnShowLogoEnd()
    {
        _logoBrareZa.DOKill();
        _logoBrareZa.SetAlpha(0);

        _logoVeltaTo.DOKill();
        _logoVeltaTo.SetAlpha(0);

        _fader.blocksRaycasts = false;
        _fader.DOFade(0, 1);
        _backgroundImage.DOFade(1, 2);
        _logo.DOFade(1, 2).SetDelay(1);

        _menuItems.DOFade(1, 1).SetDelay(1.5f);
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// The stick states must update every frame for WasPressed to last exactly one frame.
    /// </summary>
    void Update()
    {
        UpdateControllStates();
    }

    public static bool LeftKeyPressed
    {
        get
        {
            return Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A) ||
                   InputManager.ActiveDevice.DPadLeft.WasPressed ||
                   _leftStickLeft.WasPressed || _rightStickLeft.WasPressed;
        }
    }

    public static bool RightKeyPressed
    {
        get
        {
            return Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D) ||
                   InputManager.ActiveDevice.DPadRight.WasPressed ||
                   _leftStickRight.WasPressed || _rightStickRight.WasPressed;
        }
    }

    /// <summary>
    /// Each horizontal direction is checked against the same stick's Y axis.
    /// </summary>
    public static void UpdateControllStates()
    {
        _leftStickLeft.UpdateState(InputManager.ActiveDevice.LeftStickLeft, InputManager.ActiveDevice.LeftStickY);
        _leftStickRight.UpdateState(InputManager.ActiveDevice.LeftStickRight, InputManager.ActiveDevice.LeftStickY);

        _rightStickLeft.UpdateState(InputManager.ActiveDevice.RightStickLeft, InputManager.ActiveDevice.RightStickY);
        _rightStickRight.UpdateState(InputManager.ActiveDevice.RightStickRight, InputManager.ActiveDevice.RightStickY);
    }
}
