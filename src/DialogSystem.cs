/*
 * Plays this object's dialogs through a DialogCanvas when the player interacts. Start loads the
 * dialogs matching the current scene id and the object's name, sorts each dialog's messages, and
 * starts two per-frame coroutines. CheckDialogsIsReady marks dialogs ready and moves the last
 * ready one into CurrentDialog. DialogController sets _isWantToSpeak whenever a current dialog
 * exists and nothing is being said. OnInteracted runs ShowDialog, which calls Say for each message
 * and waits for modal close input between them. It then hides the box and may notify listeners.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using I2.Loc;

[DisallowMultipleComponent]
public class DialogSystem : MonoBehaviour, IInteractive
{
    public Dialog[] Dialogs;
    
    public bool ReadyToTalk { get { return CurrentDialog != null; } }

    public InteractiveTrigger Trigger { get; private set; }

    public bool Paused;

    public float SecondsLeft
    {
        get
        {
            // -1 means there is no current dialog.
            if(CurrentDialog == null) return -1;
            return CurrentDialog.Duration - CurrentDialog.TimeElapsed;
        }
    }
    
    public int NotificationKey;
    
    public bool DisableInputToggle;

    public float LatestDialogIndex = -1;

    private DialogCanvas _dialogCanvas;
    
    private Dialog CurrentDialog { get; set; }
    public int CurrentDialogIndex { get; set; }
    
    private bool _disabled;
    
    private bool _isWantToSpeak;
    private bool _saying;

    public void DisableSystem()
    {
        _disabled = true;
        Paused = true;
        DontWantToSay();
    }

    private void Awake()
    {
        _dialogCanvas = GameManager.Interface.References.CreateDialogPopup(transform);
        
        Trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
    }
    
    private void Start()
    {
        LoadBase();

        StartCoroutine(CheckDialogsIsReady());
        StartCoroutine(DialogController());
    }

    private IEnumerator DialogController()
    {
		// Runs until the system is disabled, or until no dialogs remain and none is current.
		while(!_disabled && (Dialogs.Length != 0 || ReadyToTalk))
		{
			if(_saying || ReadyToTalk == _isWantToSpeak) yield return null;
			
			if(ReadyToTalk && !_saying)
			{
				_isWantToSpeak = true;
			}
			else
			{
				DontWantToSay();
			}
			
			yield return null;
		}
    }
    
    public bool ReadyToInteract
    {
	    // Paused and _isWantToSpeak both gate the trigger, which lets DialogSequence hold children
	    // back.
	    get { return ReadyToTalk && !_saying && !Paused && _isWantToSpeak; }
    }
    public void OnInteracted()
    {
	    if(!_isWantToSpeak) return;
	    _saying = true;
        if(!DisableInputToggle) GameManager.Player.InputDisabled = true;
        StartCoroutine(ShowDialog());
    }

    private IEnumerator ShowDialog()
    {
        yield return null;
        GameManager.Player.LookAtPoint(transform.position.x);

        // Read before Say, because Say clears CurrentDialog after its last message.
        bool notify = CurrentDialog.Notifier;

        // While the canvas is still revealing, Say finishes that reveal and returns true without
        // advancing. So one press completes the text and the next press shows the next message.
        while(Say())
        {
            yield return new WaitForSeconds(.2f);
            while(!GameManager.Input.CloseModal(false, true)) yield return null;
        }
        
        yield return new WaitForSeconds(.2f);
        while(!GameManager.Input.CloseModal(false, true)) yield return null;
        
        yield return new WaitForSeconds(.2f);
        // A last message still revealing is completed, and one more close input is awaited.
        if(_dialogCanvas.IsProcessing)
        {
            _dialogCanvas.ShowAll();
            yield return new WaitForSeconds(.2f);
            while(!GameManager.Input.CloseModal(false, true)) yield return null;
        }
        Close();

        // Listeners are notified for a Notifier dialog, or once no dialogs remain.
        if(notify || Dialogs.Length == 0)
        {
	        gameObject.NotifyListeners(NotificationKey);
        }
        
        if(!DisableInputToggle)
        {
            GameManager.Player.InputDisabled = false;
        }

        _saying = false;
        
        // If no new dialog became current during the talk, the trigger stays off.
        if(!ReadyToTalk)
        {
	        DontWantToSay();
        }
    }

    private void DontWantToSay()
    {
	    _isWantToSpeak = false;
    }
    
    /// <summary>
    /// Loads all dialogs for current instance
    /// </summary>
    public void LoadBase(bool forEditor = false)
    {
        // Editor-only loads are skipped in play mode.
        if(Application.isPlaying && forEditor) return;
        Dialogs = GameManager.Dialog.GetDialogs(SceneControlManager.CurrentSceneId, name, forEditor);
        Array.ForEach(Dialogs, d => d.Messages = d.Messages.OrderBy(m => m.MessageNumber).ToArray());
    }
    
    /// <summary>
    /// Starts a single message. Returns true if more messages follow in sequence
    /// </summary>
    public bool Say()
    {
        if(CurrentDialog == null) return false;
        
        if(_dialogCanvas.IsProcessing)
        {
            _dialogCanvas.ShowAll();
            return true;
        }

        // With three messages, successive calls return true, true and false, and the third call
        // clears CurrentDialog.
        _dialogCanvas.ShowMessage(LocalizationManager.GetTermTranslation(CurrentDialog.Messages[CurrentDialog.CurrentIndex].Term.Term));
        CurrentDialog.CurrentIndex++;
        
        if(CurrentDialog.CurrentIndex < CurrentDialog.Messages.Length) return true;
        
        CurrentDialog = null;
        return false;
    }
    
    public void Close()
    {
        _dialogCanvas.Hide();
    }
    
    private IEnumerator CheckDialogsIsReady()
    {
        bool roadScene = GameManager.CurrentScene.Type == SceneType.Road;
        // Kept across frames: set when a dialog becomes current, read each frame it stays current.
        bool enableCountdown = false;
        while(!_disabled && (Dialogs.Length > 0 || CurrentDialog != null))
        {
		    // ready-check
            if(roadScene)
            {
                for(int i = 0; i < Dialogs.Length; i++)
                {
                    // A dialog becomes ready once background progress reaches its cached
                    // percentage.
                    if(GameManager.Background.PercentsPassed >= Dialogs[i].CachedPercents) Dialogs[i].Ready = true;
                }
            }
            else if(CurrentDialog == null && Dialogs.Any())
            {
                Dialogs.First().Ready = true;
            }
            
            // load
            var newReadyDialogs = Dialogs.Where(d => d.Ready).ToList();
            if(newReadyDialogs.Any())
            {
                // Dialogs arrive sorted by PercentOrIndex, so the latest ready one wins. For
                // example, at 35 percent with dialogs at 10, 30 and 50, the one at 30 becomes
                // current, and the one at 10 is removed with it.
                CurrentDialog = newReadyDialogs.Last();
                int duration = CurrentDialog.Duration;
                // Durations of 0 or 600 and above never expire. A shorter one clears the dialog
                // only if the player has not begun to talk to it.
                enableCountdown = duration > 0 && duration < 600;
                Dialogs = Dialogs.Except(newReadyDialogs).ToArray();
            }
            
            // update
            if(CurrentDialog != null)
            {
                CurrentDialog.TimeElapsed += Time.deltaTime;
                // Expiry applies only before the first message is said.
                if(enableCountdown && !_saying && CurrentDialog.TimeElapsed >= CurrentDialog.Duration && CurrentDialog.CurrentIndex == 0)
                {
                    CurrentDialog = null;
                }
            }
            
            yield return null;
        }
    }

    private void OnDrawGizmos()
    {
        // Loads dialogs outside play mode so the icon can show in the editor.
        if(Dialogs == null) LoadBase(true);

        if(Dialogs == null || Dialogs.Length == 0) return;
        Gizmos.DrawIcon(transform.position.OffsetY(.5f), "d.png");
    }
}
