/*
 * A paged tutorial overlay runs while the game is paused. Start shows only the first slide,
 * selects Next, begins a screen fade the next frame, sets timeScale and ambient volume to zero,
 * and shows the cursor. SwitchPage crossfades slides with tweens set to unscaled time, because
 * timeScale is 0. Moving past the last slide fades the whole overlay, ramps timeScale and ambient
 * volume back to 1 over 2 seconds, hides the cursor, and destroys the object. _inProcess blocks
 * page presses while a transition runs.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public CanvasGroup[] Tutorials;

    public Button NextButton;

    public Button PrevButton;

    private CanvasGroup _baseCanvas;

    private int _currentSlide;

    private bool _inProcess;

    private void Awake()
    {
        _baseCanvas = GetComponent<CanvasGroup>();
    }

    private IEnumerator Start()
    {
        // Starts at 1, so the first slide keeps its alpha while the rest start transparent.
        for (int i = 1; i < Tutorials.Length; i++)
        {
            Tutorials[i].alpha = 0f;
        }

        PrevButton.interactable = false;

        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(NextButton.gameObject);

        yield return null;

        StartCoroutine(GameManager.Interface.Fader.ScreenFade(0, 0, false, true));

        Time.timeScale = 0;
        GameManager.Audio.SetAmbientVolume(0f);

        GameManager.Interface.TriggerCursor(true);
    }

    public void SwitchPage(bool next)
    {
        if (_inProcess)
        {
            return;
        }

        // After the last page this flag is never cleared, so further presses are ignored while the
        // overlay fades out.
        _inProcess = true;

        // Previous on slide 0 would index -1; only PrevButton being non-interactable at slide 0
        // prevents that.
        int increment = next ? 1 : -1;

        //last page
        if (_currentSlide + increment >= Tutorials.Length)
        {
            // SetUpdate(true) runs the tween on unscaled time; on scaled time it would not advance
            // while timeScale is 0.
            _baseCanvas.DOFade(0, 1).SetUpdate(true).OnComplete(() =>
            {
                DOTween.To(() => Time.timeScale, v => Time.timeScale = v, 1, 2).SetUpdate(true);
                DOTween.To(() => GameManager.Audio.CurrentAmbientVolume, GameManager.Audio.SetAmbientVolume, 1, 2).SetUpdate(true);

                GameManager.Interface.TriggerCursor(false);
                Destroy(gameObject, 2);
            });
            return;
        }

        // Stops earlier fades on both slides, so rapid switching never leaves two tweens on one
        // group.
        Tutorials[_currentSlide].DOKill();
        Tutorials[_currentSlide + increment].DOKill();

        Tutorials[_currentSlide].DOFade(0, 1).SetUpdate(true);
        Tutorials[_currentSlide + increment].DOFade(1, 1).SetUpdate(true);
        TeldaliaBox.MyCoroutine.DelayedAction(this, 0.3f, () => _inProcess = false);

        _currentSlide += increment;
        PrevButton.interactable = _currentSlide > 0;
    }
}
