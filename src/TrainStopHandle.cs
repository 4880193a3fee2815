/*
 * Waits until the background has scrolled to 50 units before the level's end, then shows the
 * localized arrival popup, plays the sound and the Show animation, and after 1 s becomes ready for
 * interaction. Interacting plays the sound, schedules the Hide animation after 0.5 s and loads the
 * next scene.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using DeadcowBox;
using UnityQuery;

public class TrainStopHandle : MonoBehaviour, IInteractive
{
  [TermsPopup] [SerializeField] string _arrivedText;
  [SerializeField] Sound _soundToPlay;
  Animator _animator;
  bool _readyToStop;

  public bool ReadyToInteract { get { return _readyToStop; } }

  void Start()
  {
    _animator = GetComponent<Animator>();
    gameObject.EnableInteractiveTrigger(InteractiveTriggerType.DisableOnInteract);
    StartCoroutine(OnRoadLevelFinished());
  }

  IEnumerator OnRoadLevelFinished()
  {
    float whereToStop = GameManager.Background.LevelLength - 50;
    // E.g. a level length of 1000 keeps waiting until DistancePassed exceeds 950.
    while (whereToStop >= GameManager.Background.DistancePassed)
      yield return null;

    var popup = gameObject.GetOrAddComponent<PopupTextController>();
    popup.ShowType = PopupTextController.PopupShowType.Always;
    popup.Initialize();
    popup.SetText(ScriptLocalization.Get(_arrivedText, false, 0));
    GameManager.Audio.Play(_soundToPlay);
    _animator.Play(GameManager.AnimHash.Show);
    yield return new WaitForSeconds(1);
    // Disabling the Animator holds the shown pose until OnInteracted enables it again.
    _animator.enabled = false;
    _readyToStop = true;
  }

  public void OnInteracted()
  {
    _animator.enabled = true;
    StartCoroutine(MyCoroutine.DelayedAction(0.5f, () =>
    {
      _animator.Play(GameManager.AnimHash.Hide);
    }, false));
    GameManager.Audio.Play(_soundToPlay);
    GameManager.SceneManager.LoadScene(SceneToLoad.Next);
  }
}
