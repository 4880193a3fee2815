/*
 * A UI fill bar shows a percentage that drains back toward zero after a hold delay, and fades its
 * CanvasGroup in or out when the value crosses MinShowPercent. Every change goes through the
 * ProgressPercents setter: it clamps the value, restarts the hold on increases, updates
 * visibility, writes the fill and raises Finished at 100. Update drains the bar each frame through
 * that same setter. Awake must run before any value is set, because the setter uses the
 * CanvasGroup fetched there.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProgressLine : MonoBehaviour
{
    public event Action Finished;

    public float MinShowPercent { get; set; }

    [SerializeField]
    private Image _progressSlider;

    public float ClearTime = 5f;

    public float DelayOnAddPercent;

    public bool HideOnFinished = true;

    private float _fadeTime = 0.3f;

    /// <summary>
    /// Seconds left before draining resumes; refilled from DelayOnAddPercent whenever a new value
    /// is not lower than the current one.
    /// </summary>
    private float _delayBeforeClear;

    private CanvasGroup _canvas;

    public float FadeTime
    {
        get
        {
            return _fadeTime;
        }

        set
        {
            _fadeTime = value;
        }
    }

    /// <summary>
    /// Значение от 0 до 100
    /// </summary>
    public float ProgressPercents
    {
        get
        {
            return _progressSlider.fillAmount * 100f;
        }

        set
        {
            float newPercents = Mathf.Clamp(value, 0f, 100f);
            // The current value is read back from the fill image, so setting the same value again
            // also restarts the hold.
            if (newPercents >= ProgressPercents)
            {
                _delayBeforeClear = DelayOnAddPercent;
            }

            // Must run before the fill is written, because CheckVisibility compares against the
            // old value still held by the fill.
            CheckVisibility(newPercents);

            float fillAmount = newPercents / 100f;
            if (!Mathf.Approximately(_progressSlider.fillAmount, fillAmount))
            {
                _progressSlider.fillAmount = fillAmount;
            }

            // On reaching 100, listeners run first; then the bar resets itself to 0 through this
            // setter, which can also trigger the fade-out.
            if (Mathf.Approximately(newPercents, 100f))
            {
                Finished?.Invoke();
                if (HideOnFinished)
                {
                    ProgressPercents = 0f;
                }
            }
        }
    }

    private void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
    }

    private void Start()
    {
        MyUI.SetCanvasState(_canvas, false);
        _progressSlider.fillAmount = 0f;
    }

    private void Update()
    {
        // Copies the parent's horizontal scale every frame; a parent flipped to x = -1 flips this
        // bar too.
        transform.localScale = transform.localScale.SetX(transform.parent.localScale.x);

        if (_delayBeforeClear > 0f)
        {
            _delayBeforeClear -= Time.deltaTime;
            return;
        }

        // Drains at 100 / ClearTime percent per second; with ClearTime 5 that is 20 percent per
        // second, so a full bar empties in 5 seconds.
        ProgressPercents -= Time.deltaTime / ClearTime * 100f;
    }

    private void CheckVisibility(float newPercents)
    {
        // Fades happen only on a crossing. With MinShowPercent 10, going from 5 to 20 shows the
        // bar and going from 20 to 10 hides it; 20 to 30 does neither.
        bool show = ProgressPercents <= MinShowPercent && newPercents > MinShowPercent;
        bool hide = ProgressPercents > MinShowPercent && newPercents <= MinShowPercent;

        if (show || hide)
        {
            // Stops a fade still running so the new fade does not compete with it.
            _canvas.DOKill();
            _canvas.DOFade(show ? 1 : 0, FadeTime);
        }
    }
}
