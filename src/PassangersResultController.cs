/*
 * Shows a passenger results panel and holds the game on it until the player closes it. Show turns
 * on the cursor, disables player input and starts RemoveOnAction. That coroutine fades the canvas
 * in and waits for FillPanel to finish. It then waits for a close input or the close button,
 * restores input, fades out, clears the panel and turns the cursor off. Hide stops both coroutines
 * at any point and clears the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class PassangersResultController : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private GameObject _passangersContainer;
    [SerializeField]
    private TextMeshProUGUI _stationName;
    [SerializeField]
    private TextMeshProUGUI _passangersAmount;
    [SerializeField]
    private TextMeshProUGUI _moneyAmount;
    [SerializeField, Space]
    private GameObject _passangerEntryGO;
    [SerializeField] private Button _closeButton;

    private CanvasGroup _canvas;
    private bool _toClose;

    private Coroutine _removeOnActionCoroutine;
    private Coroutine _fillPanelCoroutine;
    #endregion

    #region Properties
    private CanvasGroup Canvas
    {
        get
        {
            // Looks the CanvasGroup up on first use and caches it, so HidePanel can run from Awake
            // before any other setup.
            return _canvas ?? (_canvas = GetComponent<CanvasGroup>());
        }
    }
    /// <summary>
    /// Read-and-clear flag. Reading true resets it to false, so one button press ends exactly one
    /// wait loop in RemoveOnAction.
    /// </summary>
    public bool ToClose
    {
        get
        {
            if (_toClose)
            {
                _toClose = false;
                return true;
            }
            return false;
        }
        set
        {
            _toClose = value;
        }
    }
    #endregion

    private void Awake()
    {
        // Starts hidden with an empty entry container.
        HidePanel();
    }

    #region Public functions
    public void Show()
    {
        gameObject.SetActive(true);
        // A running RemoveOnAction means the panel is already up. Returning here keeps a second
        // call from disabling input again or starting a second wait loop.
        if (_removeOnActionCoroutine != null) return;
        GameManager.Interface.TriggerCursor(true);
        GameManager.Player.InputDisabled = true;
        this._removeOnActionCoroutine = StartCoroutine(this.RemoveOnAction());

        TeldaliaBox.MyCoroutine.DelayedUiSelection(this, _closeButton.gameObject);
    }
    public void Hide()
    {
        // Stopping the coroutines here skips the end of RemoveOnAction, so player input and the
        // cursor are not restored by this path.
        if (_removeOnActionCoroutine != null)
        {
            StopCoroutine(this._removeOnActionCoroutine);
            this._removeOnActionCoroutine = null;
        }
        if (_fillPanelCoroutine != null)
        {
            StopCoroutine(this._fillPanelCoroutine);
            this._fillPanelCoroutine = null;
        }
        HidePanel();
    }
    #endregion

    #region Private functions
    private IEnumerator RemoveOnAction()
    {
        yield return null;

        StartCoroutine(MyUI.FadeCanvas(Canvas, true, 1, true));

        // Keeping the handle lets Hide stop the fill. Yielding it makes the close wait begin only
        // after the fill has finished.
        yield return _fillPanelCoroutine = StartCoroutine(FillPanel());

        //Espero hasta que la parada llegue a su fin
        yield return null;
        while (!GameManager.Input.CloseModal() && !ToClose) yield return null;

        // Reached once CloseModal or the consumed ToClose flag ends the wait. Input comes back
        // before the fade-out, not after it.
        GameManager.Player.InputDisabled = false;

        yield return StartCoroutine(MyUI.FadeCanvas(Canvas, false, 1, false));

        HidePanel();

        GameManager.Interface.TriggerCursor(false);

        // Clearing the handle lets the next Show start a new cycle.
        _removeOnActionCoroutine = null;
    }
    private void HidePanel()
    {
        //Destruyo todas las entradas del panel (en caso que hubiera)
        foreach (Transform t in _passangersContainer.transform)
        {
            // Unity destroys these objects at the end of the frame, so the children still exist
            // for the rest of this frame.
            Destroy(t.gameObject);
        }
        MyUI.SetState(Canvas, false);
    }

    public void CloseButtonPressed()
    {
        ToClose = true;
    }

    /// <summary>
    /// Counts below 3 never unlock anything. Scene 7 needs exactly 3 survivors and scenes 19, 31
    /// and 43 need exactly 6. For example, 5 survivors in scene 19 unlock nothing.
    /// </summary>
    private void CheckPassengerAchievements(int survived)
    {
        if (survived < 3)
            return;

        switch (SceneControlManager.CurrentSceneNumber)
        {
            case 7:
                if (survived == 3)
                {
                    SteamManager.SetAchievement(SteamManager.Achievement.AchAct1AllPassengers);
                }
                break;
            case 19:
                if (survived == 6)
                {
                    SteamManager.SetAchievement(SteamManager.Achievement.AchAct2AllPassengers);
                }
                break;
            case 31:
                if (survived == 6)
                {
                    SteamManager.SetAchievement(SteamManager.Achievement.AchAct3AllPassengers);
                }
                break;
            case 43:
                if (survived == 6)
                {
                    SteamManager.SetAchievement(SteamManager.Achievement.AchAct4AllPassengers);
                }
                break;
        }
    }

    #endregion
}
