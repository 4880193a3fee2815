/*
 * When the dialog sequence on this object ends, fades the screen and makes every change while it
 * is covered. It swaps bosses, restores the lowered code and new passengers, hides the cargo
 * sprite and old passengers, opens the lid through its trigger and switches the outside train to
 * Type1, then fades back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceA07 : MonoBehaviour
{
    [SerializeField] GameObject _cargoSprite;
    [SerializeField] InteractiveTrigger _lidToOpen;
    [Space]
    [SerializeField] GameObject _code;
    [SerializeField] GameObject _passangersToHide;
    [SerializeField] GameObject _newPassangersOnEnd;
    [Space]
    [SerializeField] GameObject _bossOnStart;
    [SerializeField] GameObject _bossOnEnd;

    DialogSequence _dialogSequence;

    void Awake()
    {
        _dialogSequence = GetComponent<DialogSequence>();
        // Both objects start 30 units below their scene position until EndSequence raises them by
        // 30.
        _code.transform.OffsetY(-30);
        _newPassangersOnEnd.transform.OffsetY(-30);
        _bossOnEnd.SetActive(false);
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
        // Waiting for the fade first keeps all the changes below out of sight.
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(1, 0));
        // The dialog sequence stays marked as in process until the fade has finished.
        _dialogSequence.SequenceInProcess = false;
        _code.transform.OffsetY(30);
        _newPassangersOnEnd.transform.OffsetY(30);
        _cargoSprite.SetActive(false);
        _passangersToHide.SetActive(false);
        _lidToOpen.Interact();
        TrainOutside.Instance.ChangeTrainTo(TrainController.TrainType.Type1);
        _bossOnStart.SetActive(false);
        _bossOnEnd.SetActive(true);
        // The fade back is not awaited; the coroutine just waits one more second and ends.
        StartCoroutine(GameManager.Interface.Fader.ScreenFade(0, 0));
        yield return new WaitForSeconds(1);
    }
}
