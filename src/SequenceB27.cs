/*
 * When the dialog sequence on this object ends, fades the screen and makes every change while it
 * is covered. It places the player, moves the locked door onto the other door's spot, shows a
 * foreground sprite and moves the code. It then hands the camera back to the player and restores
 * input and turning before fading back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceB27 : MonoBehaviour
{
    [Space]
    public Transform EndSequencePlayerPosition;
    public Door DoorToReplace;
    public Door LockedDoor;
    public SpriteRenderer ForeToShow;
    public Transform Code;
    public Transform EndCodePosition;

    DialogSequence _dialogSequence;

    void Awake()
    {
        _dialogSequence = GetComponent<DialogSequence>();
    }

    void OnEnable()
    {
        _dialogSequence.OnSequenceEnd += OnDialogSequenceEnd;
    }

    void OnDisable()
    {
        _dialogSequence.OnSequenceEnd -= OnDialogSequenceEnd;
    }

    void OnDialogSequenceEnd()
    {
        StartCoroutine(EndSequence());
    }

    IEnumerator EndSequence()
    {
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(1, 0));
        // The dialog sequence stays marked as in process until the fade has finished.
        _dialogSequence.SequenceInProcess = false;
        GameManager.Player.transform.position = EndSequencePlayerPosition.position;
        // Only the locked door moves; the door it replaces is left where it is.
        LockedDoor.transform.position = DoorToReplace.transform.position;
        ForeToShow.enabled = true;
        Code.transform.position = EndCodePosition.transform.position;
        // The camera follows the player again after the dialog.
        GameManager.Camera.SetFollowBy(GameManager.Player.transform);
        GameManager.Player.InputDisabled = false;
        GameManager.Player.TurnDisabled = false;
        // The fade back is not awaited; the coroutine waits one second and ends.
        StartCoroutine(GameManager.Interface.Fader.ScreenFade(0, 0));
        yield return new WaitForSeconds(1);
    }
}
