/*
 * Runs the settings panel: switching between menu items and settings, and stepping volume,
 * language and resolution, plus the fullscreen toggle. Applied width, height and fullscreen
 * persist in PlayerPrefs, and each getter seeds its key from the current screen on first read. The
 * static Instance and Buttons array let MainMenuButton clear highlights across all buttons. Each
 * frame it restores a lost selection while the main items are visible and closes settings on
 * Escape or Action2.
 */
using System;
using System.Linq;
using DeadcowBox;
using I2.Loc;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityQuery;

public class MainMenuSettings : MonoBehaviour
{
    [SerializeField, MustBeAssigned]
    private GameObject _menuItems;
    [SerializeField, MustBeAssigned]
    private GameObject _settingsItems;
    [SerializeField, MustBeAssigned]
    private CanvasGroup _menuCanvas;

    [SerializeField, MustBeAssigned, Space]
    private TextMeshProUGUI _currentVolumeText;

    [SerializeField, MustBeAssigned, Separator("Resolution Settings")]
    private Button _applyResolutionButton;
    [SerializeField, MustBeAssigned]
    private Button _resolutionButton;
    [SerializeField, MustBeAssigned]
    private TextMeshProUGUI _viewedResolutionText;
    [SerializeField, MustBeAssigned]
    private TextMeshProUGUI _fullscreenStateText;

    [SerializeField, MustBeAssigned, Separator("Selections")]
    private Button _continueButton;
    [SerializeField, MustBeAssigned]
    private Button _newGameBitton;

    /// <summary>
    /// The continue button is active only when a continuable save exists, so otherwise New Game
    /// gets first focus.
    /// </summary>
    private UnityEngine.UI.Button FirstSelectable
    {
        get { return _continueButton.gameObject.activeSelf ? _continueButton : _newGameBitton; }
    }

    [SerializeField, MustBeAssigned]
    private Button _selectInSettings;
    [SerializeField, MustBeAssigned]
    private Button _selectAfterSettings;

    [SerializeField, Separator]
    private GameObject[] _hideOnMac;

    public static MainMenuSettings Instance { get; private set; }

    private const string ScreenHeightTag = "_screenHeight";
    private const string ScreenWidthTag = "_screenWidth";
    private const string FullscreenTag = "_fullscreen";

    private Resolution[] _resolutions;
    private int _viewedResolutionIndex;

    public MainMenuButton[] Buttons { get; private set; }

    /// <summary>
    /// Set in Awake so MainMenuButton code can use them; inactive children are included, so buttons
    /// on hidden panels are listed too.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Buttons = GetComponentsInChildren<MainMenuButton>(true);
    }

    void Start()
    {
        InitMenuSettings();
        InitVolume();
        InitLanguages();
        InitResolutions();

        EventSystem.current.firstSelectedGameObject = FirstSelectable.gameObject;
    }

    void Update()
    {
        CheckSelection();

        UpdateSettingEscapedState();
    }

    /// <summary>
    /// Acts only while the menu canvas is active, at least 0.9 alpha, and showing the main items.
    /// If nothing is selected, it selects the first selectable button again.
    /// </summary>
    void CheckSelection()
    {
        if (!_menuCanvas.gameObject.activeInHierarchy || _menuCanvas.alpha < .9f || !_menuItems.gameObject.activeInHierarchy)
            return;

        if (EventSystem.current.currentSelectedGameObject == null)
        {
            Debug.LogError("none selected");
            FirstSelectable.Select();
        }
    }

    /// <summary>
    /// Offset: -1/1
    /// </summary>
    /// <param name="indexOffset"></param>
    public void OnResolutionToggle(int indexOffset)
    {
        if (_resolutions.Length == 0)
            return;

        // Shows the apply button only when the viewed size differs from the stored applied size.
        // Example: applied 1920×1080, stepping to 1600×900 shows it and stepping back hides it.
        _viewedResolutionIndex = _resolutions.ValidateIndex(_viewedResolutionIndex + indexOffset);
        Resolution viewed = _resolutions[_viewedResolutionIndex];

        bool notEqual = viewed.width != AppliedWidth || viewed.height != AppliedHeight;

        _applyResolutionButton.gameObject.SetActive(notEqual);

        SetResolutionText();
    }

    /// <summary>
    /// Applies straight away with the currently viewed resolution, so an unapplied resolution
    /// change takes effect with the toggle.
    /// </summary>
    public void OnFullscreenToggle()
    {
        Fullscreen = !Fullscreen;
        OnApplyResolution();
    }

    /// <summary>
    /// Returns with index -1, which InitResolutions sets when no mode qualifies. It also returns
    /// when the screen already matches; otherwise it sets the mode, stores the applied size and
    /// focuses the resolution button.
    /// </summary>
    public void OnApplyResolution()
    {
        if(_viewedResolutionIndex < 0)
            return;

        _applyResolutionButton.gameObject.SetActive(false);

        Resolution resolution = _resolutions[_viewedResolutionIndex];

        if (Screen.height == resolution.height
            && Screen.width == resolution.width
            && Screen.fullScreen == Fullscreen)
        {
            //Don't apply - all is set
            return;
        }

        Screen.SetResolution(resolution.width, resolution.height, Fullscreen);
        AppliedWidth = resolution.width;
        AppliedHeight = resolution.height;

        _resolutionButton.Select();
    }

    private void InitResolutions()
    {
        // Keeps modes at least 1024 wide and 768 high, sorted by height.
        _resolutions = Screen.resolutions.Where(r => r.width >= 1024
                                                     && r.height >= 768)
            .OrderBy(r => r.height).ToArray();

        // Starts at the stored applied size; if that size is not in the list, it falls back to the
        // last, tallest entry.
        int index = _resolutions.IndexOf(r => r.height == AppliedHeight && r.width == AppliedWidth);
        _viewedResolutionIndex = index >= 0 ? index : (_resolutions.Length - 1);

        // Self-assignment runs the setter, which writes the on/off text. On first run the getter
        // also seeds the stored value from Screen.fullScreen.
        Fullscreen = Fullscreen; //Init text
        OnApplyResolution();

        SetResolutionText();
    }

    private void SetResolutionText()
    {
        // Skips when the list is empty or the index is not one that ValidateIndex returns
        // unchanged.
        if (_resolutions.Length == 0 || _viewedResolutionIndex != _resolutions.ValidateIndex(_viewedResolutionIndex))
            return;

        _viewedResolutionText.text = _resolutions[_viewedResolutionIndex].width + "X" + _resolutions[_viewedResolutionIndex].height;
    }

    /// <summary>
    /// On first read it seeds from Screen.currentResolution, not the window size.
    /// </summary>
    private int AppliedWidth
    {
        get
        {
            if (!PlayerPrefs.HasKey(ScreenWidthTag))
                PlayerPrefs.SetInt(ScreenWidthTag, Screen.currentResolution.width);

            return PlayerPrefs.GetInt(ScreenWidthTag);
        }
        set { PlayerPrefs.SetInt(ScreenWidthTag, value); }
    }

    private int AppliedHeight
    {
        get
        {
            if (!PlayerPrefs.HasKey(ScreenHeightTag))
                PlayerPrefs.SetInt(ScreenHeightTag, Screen.currentResolution.height);

            return PlayerPrefs.GetInt(ScreenHeightTag);
        }
        set { PlayerPrefs.SetInt(ScreenHeightTag, value); }
    }

    /// <summary>
    /// Stored as 1 or 0 in PlayerPrefs.
    /// </summary>
    private bool Fullscreen
    {
        get
        {
            if (!PlayerPrefs.HasKey(FullscreenTag))
                Fullscreen = Screen.fullScreen;

            return (PlayerPrefs.GetInt(FullscreenTag) == 1);
        }
        set
        {
            PlayerPrefs.SetInt(FullscreenTag, (value ? 1 : 0));
            _fullscreenStateText.text = value ? ScriptLocalization.Main.On : ScriptLocalization.Main.Off;
        }
    }

    /// <summary>
    /// Offset: -1/1
    /// </summary>
    /// <param name="indexOffset"></param>
    public void OnChangeLanguage(int indexOffset)
    {
        // The current language is looked up in the sorted list, and IndexOf gives -1 when it is
        // missing.
        int currentIndex = Array.IndexOf(_languages, LocalizationManager.CurrentLanguage);
        int newIndex = _languages.ValidateIndex(currentIndex + indexOffset);

        LocalizationManager.CurrentLanguage = _languages[newIndex];
    }

    private void InitLanguages()
    {
        _languages = LocalizationManager.GetAllLanguages().ToArray();
        Array.Sort(_languages);
    }

    /// <summary>
    /// Offset: -1/1
    /// </summary>
    /// <param name="offset"></param>
    public void OnChangeVolume(float offset)
    {
        // Volume stays within 0..1 and displays in tenths, so 0.34 shows as "3/10".
        AudioManager.SoundVolume = Mathf.Clamp01(AudioManager.SoundVolume + offset);
        SetVolumeText();
    }

    private void InitVolume()
    {
        // Opening the menu always turns sound on.
        AudioManager.SoundEnabled = true;
        SetVolumeText();
    }

    private void SetVolumeText()
    {
        _currentVolumeText.text = (Mathf.RoundToInt(AudioManager.SoundVolume * 10)) + "/10";
    }

    private void InitMenuSettings()
    {
        _menuItems.SetActive(true);
        _settingsItems.SetActive(false);

        FirstSelectable.Select();
    }

    private string[] _languages;

    private bool _settingsToggledOn;

    /// <summary>
    /// Clears every button's highlight first, so no highlight from the hidden panel lingers. Focus
    /// then moves into or out of the settings panel.
    /// </summary>
    public void OnToggleSettings(bool toggleOn)
    {
        Array.ForEach(Buttons, b => b.SetSelected(false));

        _menuItems.SetActive(!toggleOn);
        _settingsItems.SetActive(toggleOn);

        _settingsToggledOn = toggleOn;

        if(toggleOn)
            _selectInSettings.Select();
        else
            _selectAfterSettings.Select();
    }

    /// <summary>
    /// Only while settings are open, Escape or the device's Action2 closes them.
    /// </summary>
    private void UpdateSettingEscapedState()
    {
        if (!_settingsToggledOn)
            return;

        if (Input.GetKeyDown(KeyCode.Escape) || InputManager.ActiveDevice.Action2.WasPressed)
        {
            OnToggleSettings(false);
        }
    }
}
