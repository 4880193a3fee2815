/*
 * Central HUD component. Awake activates the main canvas, makes the fader opaque, builds the pause
 * menu and makes sure canvases carry SmartScale. Other panels are instantiated from References
 * only on first access to their properties. While enabled it listens to scene, input and Steam
 * overlay events, and it opens the pause menu when focus is lost or the overlay appears. It resets
 * on each level load. Every frame it drives a fake cursor and an averaged FPS value, and it also
 * pools line sprites for LineTrail.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InterfaceManager : MonoBehaviour
{
    [UnityEngine.SerializeField]
    [Space(20)]
    [Tooltip("Represent all elements in the interface")]
    private Canvas _mainInterface;

    [UnityEngine.SerializeField]
    [Tooltip("Code Patch on the interface, to show blocators code")]
    private CanvasGroup _codePatch;

    [UnityEngine.SerializeField]
    private CanvasGroup _screenEffects;

    [DisplayInspector(true)]
    public InterfaceManagerSettings References;

    private InterfaceIconsManager _iconsManager;
    public InterfaceIconsManager IconsManager
    {
        get
        {
            // Created with a null parent, so the icons manager sits at the scene root.
            return _iconsManager == null
                ? _iconsManager = References.GetInterfaceIconsManager(null)
                : _iconsManager;
        }
    }

    private PopupText _popupText;
    public PopupText PopupText
    {
        get { return this._popupText ?? (_popupText = References.GetPopupText(this.transform)); }
    }

    private GlobalFader _globalFader;
    public GlobalFader Fader
    {
        get
        {
            return this._globalFader ?? (_globalFader = References.GetGlobalFader(this.transform));
        }
    }

    private LevelInfoPanel _levelInfoPanel;
    public LevelInfoPanel LevelInfoPanel
    {
        get
        {
            // Level info, shop and passenger result panels are parented under the main canvas. The
            // popup text and fader are parented under this object instead.
            return this._levelInfoPanel ?? (_levelInfoPanel = this.References.GetLevelInfoPanel(_mainInterface.transform));
        }
    }

    private ShopController _shopPopup;
    public ShopController ShopPopup
    {
        get
        {
           return this._shopPopup ?? (_shopPopup = this.References.GetShopController(_mainInterface.transform));
        }
    }

    private PassangersResultController _passangersResultController;
    public PassangersResultController PassangersResultController
    {
        get
        {
            return _passangersResultController ?? (_passangersResultController = References.GetPassangersResultPanel(_mainInterface.transform));
        }
    }

    private PauseMenu _pauseMenuScript;

    /// <summary>
    /// Length of the FPS averaging window in seconds; _timeleft starts at -1 as a marker meaning no
    /// window has started yet.
    /// </summary>
    private const float UpdateInterval = 0.2f;
    private Vector2 _fakeCursorAt;
    private bool _setFakeCursor;
    private GameObject _fakeCursor;
    private bool _cursorVisible;
    private float _accum = 0;
    private int _frames = 0;
    private float _timeleft = -1f;
    private float _currentFps = 0;

    private GameObject _linesParent;
    /// <summary>
    /// Holds line sprites that have finished fading, ready for GetLine to reuse.
    /// </summary>
    private readonly Stack<SpriteRenderer> _lines = new Stack<SpriteRenderer>();

    private void Awake()
    {
        _mainInterface.gameObject.SetActive(true);
        // Reading Fader creates the fader on first access; a value of 1 means the screen starts
        // covered.
        Fader.Value = 1;

        // Must run here because OnEnable, which runs after Awake, subscribes
        // _pauseMenuScript.ToggleMenu.
        _pauseMenuScript = References.GetPauseMenu(transform);

        HandleScale(gameObject);

        SetCursorIcon();
    }


    private void Start()
    {
        ResetInterface();
    }

    private void OnEnable()
    {
        GameManager.SceneManager.OnExitToMainMenu += OnExitToMainMenu;
        GameManager.Input.OnPausePressed += _pauseMenuScript.ToggleMenu;
        SteamManager.OnOverlayActivated += OnSteamOverlay;
    }


    private void OnDisable()
    {
        // Removes the same delegates that OnEnable added, so a disabled interface no longer reacts
        // to those events.
        GameManager.SceneManager.OnExitToMainMenu -= OnExitToMainMenu;
        GameManager.Input.OnPausePressed -= _pauseMenuScript.ToggleMenu;
        SteamManager.OnOverlayActivated -= OnSteamOverlay;
    }

    private void OnApplicationFocus(bool on)
    {
        // The Paused check keeps a focus loss from toggling an already open menu closed.
        if (!on && !_pauseMenuScript.Paused)
        {
            _pauseMenuScript.ToggleMenu(true);
        }
    }

    private void OnSteamOverlay(bool on)
    {
        if (on && !_pauseMenuScript.Paused)
        {
            _pauseMenuScript.ToggleMenu(true);
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        ResetInterface();
    }

    private void ResetInterface()
    {
        _pauseMenuScript.Reset();

        // Hides the results panel only if it already exists, so a reset never instantiates it.
        if (_passangersResultController != null)
            _passangersResultController.Hide();

        _codePatch.alpha = 0;
        // Pooled lines are forgotten here; new ones come from the prefab afterwards.
        _lines.Clear();

        HandleScale();
    }

    /// <summary>
    /// Find all canvases and set on it ScaleHandler
    /// </summary>
    private void HandleScale()
    {
        // Runs on every reset, so canvases that arrived with a newly loaded scene also get
        // SmartScale.
        var canvases = FindObjectsOfType<Canvas>();
        for (var i = 0; i < canvases.Length; i++)
        {
            UnityQuery.GameObjects.GetOrAddComponent<SmartScale>(canvases[i].gameObject);
        }
    }

    /// <summary>
    /// Set ScaleHandler on the canvas of this object
    /// </summary>
    public void HandleScale(GameObject canvasHolder)
    {
        // Only the first Canvas found on the holder or its children gets SmartScale.
        var canvas = canvasHolder.GetComponentInChildren<Canvas>();

        if (canvas == null)
        {
            Debug.LogWarning(canvasHolder.name + " ScaleHandler not found Canvas on this object");
            return;
        }

        UnityQuery.GameObjects.GetOrAddComponent<SmartScale>(canvas.gameObject);
    }

    private void OnExitToMainMenu()
    {
        // remove event system
        DestroyImmediate(EventSystem.current.gameObject);
    }

    /// <summary>
    /// Toggle cursor visibility on or off
    /// </summary>
    public void TriggerCursor(bool show)
    {
        // The cursor stays visible when the scene's default says so, even if show is false.
        this.CursorVisible = show || GameManager.CurrentScene.DefaultCursorVisibility;
    }

    /// <summary>
    /// Set new position of mouse
    /// </summary>
    public Vector2 FakeCursorAt
    {
        get { return _fakeCursorAt; }
        // Each assignment shows the fake cursor for one Update only, so callers must set it every
        // frame to keep it visible.
        set
        {
            _fakeCursorAt = value;
            _setFakeCursor = true;
        }
    }

    private void UpdateFakeCursor()
    {
        if (_fakeCursor == null)
            _fakeCursor = CreateFakeCursor();

        // The flag is consumed here. Without a fresh assignment the cursor is hidden on the next
        // frame.
        if (_setFakeCursor)
        {
            _fakeCursor.gameObject.SetActive(true);
            _fakeCursor.transform.position = FakeCursorAt;
            _setFakeCursor = false;
        }
        else
        {
            _fakeCursor.gameObject.SetActive(false);
        }
    }

    private GameObject CreateFakeCursor()
    {
        var fakeCursor = new GameObject("Fake Cursor");
        fakeCursor.transform.SetParent(transform);

        var sprite = fakeCursor.AddComponent<SpriteRenderer>();
        sprite.sprite = References.CursorSprite;
        sprite.sortingLayerName = "Foreground";
        sprite.sortingOrder = 500;

        return fakeCursor;
    }

    private bool CursorVisible
    {
        get
        {
            return _cursorVisible;
        }
        set
        {
            _cursorVisible = value;
            // When shown, a coroutine keeps the system cursor in sync with whether mouse input is
            // in use.
            if (value)
            {
                StartCoroutine(CheckActualCursorVisibility());
            }
            else
            {
                StopCoroutine(CheckActualCursorVisibility());
                Cursor.visible = false;
            }
        }
    }

    private IEnumerator CheckActualCursorVisibility()
    {
        // The loop ends by itself once CursorVisible becomes false. Each frame Cursor.visible
        // follows GameManager.Input.UseMouse.
        while (CursorVisible)
        {
            yield return null;
            Cursor.visible = GameManager.Input.UseMouse;
        }
    }

    private void SetCursorIcon()
    {
        // The hotspot is the texture centre, for example (16,16) for a 32×32 cursor.
        Cursor.SetCursor(References.Cursor, new Vector2(References.Cursor.width / 2f, References.Cursor.height / 2f),
            CursorMode.Auto);
    }

    public void ScreenEffects(float value, float speedFactor = 1)
    {
        _screenEffects.DOKill();
        // DOKill cancels any running fade first. The peak alpha is 1.3 − value: value 0.8 peaks at
        // 0.5 over 0.3×speedFactor seconds, then bounces down to 0 over 5×speedFactor seconds.
        value -= 0.3f;
        _screenEffects.DOFade(1 - value, 0.3f*speedFactor)
            .OnComplete(() => _screenEffects.DOFade(0, 5f*speedFactor).SetEase(Ease.InOutBounce));
    }

    /// <summary>
    /// Show some code on interface
    /// </summary>
    public void SetCode(string code)
    {
        // Makes the code panel visible; ResetInterface hides it again by setting its alpha to 0.
        _codePatch.alpha = 1;
        _codePatch.GetComponentInChildren<Text>().text = code;
    }

    public void LineTrail(Vector2 from, Vector2 to)
    {
        // Takes a line from the pool or the prefab, draws it at 0.3 alpha and fades it to clear
        // over one second. It then returns to the pool, though its object stays in the scene.
        var line = GetLine();
        UpdateLine(line.transform, from, to, 0.01f);
        line.color = Color.white.WithAlphaSetTo(0.3f);

        line.DOColor(Color.clear, 1)
            .OnComplete(() => _lines.Push(line));
    }

    private void Update()
    {
        UpdateFakeCursor();
        UpdateFPSCounter();
    }

    private void UpdateFPSCounter()
    {
        if (_timeleft == -1)
            _timeleft = UpdateInterval;
        
        _timeleft -= Time.deltaTime;
        // Summing timeScale/deltaTime and dividing by the frame count gives the average frame rate
        // over the window. For example, 12 frames of about 0.0167 s each average 60; a timeScale
        // of 0.5 would report 30.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        if (_timeleft <= 0.0)
        {
            _currentFps = _accum / _frames;
            _timeleft = UpdateInterval;
            _accum = 0;
            _frames = 0;
        }
    }

    private void DrawFPSCounter()
    {
        // Set the colour of the text
        if (Singleton<GameManager>.Instance.Settings.DisableDevGUI) return;
        // Below 10 FPS the text is red, from 10 up to 30 it is dark brown, and above that it is
        // green.
        if (_currentFps < 10)
            GUI.contentColor = Color.red;
        else if (_currentFps < 30)
            GUI.contentColor = new Color(0.21F, 0.16F, 0.1F);
        else
            GUI.contentColor = Color.green;

        // Display it in the upper right of the screen
        GUI.Label(new Rect(Screen.width - 70, 5, 100, 100), string.Format("{0:F2} FPS", _currentFps));
    }

    public void UpdateLine(Transform lineTransform, Vector2 from, Vector2 to, float thickness = 0.01f)
    {
        // Places the sprite at the midpoint and rotates it along the segment. For example, from
        // (0,0) to (4,0) gives position (2,0), angle 0 and x scale 2.
        lineTransform.position = Vector2.Lerp(from, to, 0.5f);
        var distance = Vector2.Distance(from, to);

        Vector3 diff = to - from;
        var rotationZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        lineTransform.rotation = Quaternion.AngleAxis(rotationZ, Vector3.forward);

        lineTransform.localScale = new Vector3(distance / 2f, thickness, 1f);
    }

    private Transform LinesParent
    {
        get
        {
            // The parent is created at the scene root on first use and recreated if it has been
            // destroyed.
            return (_linesParent == null) ? (_linesParent = new GameObject("__TrailLines")).transform : _linesParent.transform;
        }
    }

    public SpriteRenderer GetLine()
    {
        SpriteRenderer line;

        // Pooled lines are reused before a new one is instantiated from References.Liine. Either
        // way the line is moved under LinesParent.
        if (_lines.Count > 0)
        {
            line = _lines.Pop();
        }
        else
        {
            var go = Instantiate(References.Liine);
            line = go.GetComponent<SpriteRenderer>();
        }

        line.transform.SetParent(LinesParent);

        return line;
    }
}
