/*
 * Pause menu that fades itself and Time.timeScale together. Setting Paused also pauses audio,
 * toggles the cursor and switches the game state. Each frame it restores a selection for gamepad
 * navigation and cross-fades the keyboard or gamepad hint images. The button handlers reload the
 * scene, save, change volume or leave the game.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections;
using TMPro;

public class PauseMenu : MonoBehaviour
{
    [SerializeField, MustBeAssigned]
    private Button _defaultSelectedButton;
    [SerializeField]
    private Button _restartCheckPointButton;
    [SerializeField]
    private Button _restartLevelButton;
    [SerializeField]
    private Button _saveGameButton;
    [SerializeField]
    private Button _mainMenuButton;
    [SerializeField, MustBeAssigned]
    private Image _gamepadImage;
    [SerializeField, MustBeAssigned]
    private Image _keyboardImage;
    [SerializeField, MustBeAssigned]
    private TextMeshProUGUI _currentVolumeText;

    public PauseMenuButton[] Buttons { get; private set; }
    
    private bool _paused;
    private CanvasGroup _canvas;
    private UnityEngine.UI.GraphicRaycaster _raycaster;
    private bool _interrupted;
    private bool _running;
    /// <summary>
    /// Starts true to match Awake, which hides the gamepad image. The first frame in gamepad mode
    /// then triggers the cross-fade.
    /// </summary>
    private bool _mouseInput = true;

    /// <summary>
    /// Every assignment has side effects. Audio, the cursor and GameManager's state all follow this
    /// value.
    /// </summary>
    public bool Paused
    {
        get
        {
            return _paused;
        }
        private set
        {
            _paused = value;
            AudioListener.pause = value;
            GameManager.Interface.TriggerCursor(_paused);
            GameManager.Instance.CurrentState = value ? GameState.Pause : GameState.Gameplay;
        }
    }

    #region Monobehaviour logic
    void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
        _raycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
        Buttons = GetComponentsInChildren<PauseMenuButton>();
        _saveGameButton.gameObject.SetActive(false);
        // Forces an unpaused, hidden state with timeScale 1, so no pause can carry over from a
        // previous scene.
        Reset();
        SetVolumeText();
        _gamepadImage.SetAlpha(0);
    }
    void Update()
    {
        CheckSelection();

        UpdateControllsImage();

        if (Paused) global::MainMenu.UpdateControllStates();
    }
    #endregion
    #region Public functions
    public void Reset()
    {
        MyUI.SetCanvasState(_canvas,false);
        Time.timeScale = 1f;
        Paused = false;
    }
    public void ToggleMenu(bool toggleOn)
    {
        // ToggleMenu(false) does nothing unless the game is paused. ToggleMenu(true) while paused
        // closes the menu, so true acts as a toggle.
        if (Paused || toggleOn)
        {
            bool cpExists = GameManager.Savegame.CPExists;
            // The checkpoint restart is offered only when a checkpoint save exists and the scene
            // is not a CivilStation.
            this._restartCheckPointButton.gameObject.SetActive(cpExists && GameManager.CurrentScene.Type != SceneType.CivilStation);

            this._mainMenuButton.gameObject.SetActive(Showcase.Showcase.Instance == null);

            if (!Paused) Show();
            else Hide();
        }
    }
    #endregion
    #region Private functions
    private void CheckSelection()
    {
        if (!Paused) return;
        if (EventSystem.current == null) return;
        // A mouse click on empty space clears the selection. Reselecting the default button here
        // keeps the menu usable with a gamepad.
        if (EventSystem.current.currentSelectedGameObject != null) return;

        SelectDefaultButton();
    }
    private void SelectDefaultButton()
    {
        TeldaliaBox.MyCoroutine.DelayedUiSelection(this, _defaultSelectedButton.gameObject);
    }
    private IEnumerator SmoothPause(bool fadein, float timeToFade, bool toggleTimeScale = true)
    {
        _raycaster.enabled = true;
        _canvas.interactable = fadein;
        _canvas.blocksRaycasts = fadein;

        // If another fade is running, it is signalled and this one waits until it exits. The
        // waiting coroutine then clears the flag so its own loop isn't stopped.
        if (_running)
        {
            _interrupted = true;

            while (_running && _interrupted)
                yield return null;

            _interrupted = false;
        }

        _running = true;

        // Lerping from the current alpha and timeScale lets a reversed fade continue from where
        // the previous one stopped. For example, a close at alpha 0.4 fades 0.4 to 0 instead of
        // jumping to 1.
        float initA = _canvas.alpha;
        float newA = fadein ? 1 : 0;

        float initTs = Time.timeScale;
        float newTs = fadein ? 0 : 1;

        float elapsed = 0;
        while (elapsed <= timeToFade)
        {
            if(_interrupted)
            {
                _running = false;
                yield break;
            }

            // Unscaled time is needed because timeScale falls toward 0 during a fade-in. Scaled
            // time would stall the fade.
            elapsed += Time.unscaledDeltaTime;

            _canvas.alpha = Mathf.Lerp(initA, newA, elapsed / timeToFade);

            if (toggleTimeScale)
            {
                Time.timeScale = Mathf.Lerp(initTs, newTs, elapsed / timeToFade);
            }

            yield return null;
        }

        _canvas.alpha = newA;

        if (toggleTimeScale)
        {
            Time.timeScale = newTs;
        }

        // The raycaster is disabled only after a fade-out completes. An interrupted fade leaves
        // that to the coroutine that replaced it.
        if (!fadein)
        _raycaster.enabled = false;

        _running = false;
    }
    private void UpdateControllsImage()
    {
        if (GameManager.Input.UseMouse == _mouseInput)
            return;

        this._mouseInput = GameManager.Input.UseMouse;

        _gamepadImage.DOKill();
        _keyboardImage.DOKill();
        // SetUpdate(true) runs the tweens on unscaled time, so they still play while timeScale is
        // 0. DOKill first drops any half-finished fade.
        _gamepadImage.DOFade(this._mouseInput ? 0 : 1, .5f).SetUpdate(true);
        _keyboardImage.DOFade(this._mouseInput ? 1 : 0, .5f).SetUpdate(true);
    }
    #region Buttons
    void Show()
    {
        Paused = true;
        SelectDefaultButton();

        _restartLevelButton.gameObject.SetActive(GameIntro.Instance == null);

        float fadetime = GameManager.Interface.Fader.GetTimeToFade();
        StartCoroutine(SmoothPause(true, fadetime));
    }
    void Hide()
    {
        Paused = false;

        float fadetime = GameManager.Interface.Fader.GetTimeToFade();
        StartCoroutine(SmoothPause(false, fadetime));
    }
    void FadeOut()
    {
        float fadetime = GameManager.Interface.Fader.GetTimeToFade(1f, false);
        // Passing false to toggleTimeScale leaves timeScale untouched while the scene change runs.
        StartCoroutine(SmoothPause(false, fadetime, false));
    }

    void ReloadScene(bool loadCP)
    {
        GameManager.SceneManager.LoadScene(SceneToLoad.Same, loadCP, false);
        FadeOut();
    }
    public void SaveGame()
    {
        GameManager.Savegame.SaveGame();
        // The game is paused here, so this call closes the menu.
        ToggleMenu(false);
    }
    void MainMenu()
    {
        GameManager.SceneManager.MainMenu();
        FadeOut();
    }
    public void OnChangeVolume(float offset)
    {
        // The volume is clamped to 0..1. For example, 0.95 plus 0.1 gives 1.
        AudioManager.SoundVolume = Mathf.Clamp01(AudioManager.SoundVolume + offset);
        SetVolumeText();    
    }
    void SetVolumeText()
    {
        // Shows the volume in tenths. For example, 0.7 gives "7/10".
        this._currentVolumeText.text = Mathf.RoundToInt(AudioManager.SoundVolume * 10) + "/10";
    }
    void ExitApplication()
    {
        // A showcase build goes back to the main menu instead of quitting.
        if (Showcase.Showcase.Instance != null) MainMenu();
        else Application.Quit();
    }
    #endregion
    #endregion
}
