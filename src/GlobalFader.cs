/*
 * Fades the attached CanvasGroup's alpha toward a target. ScreenFade stops any running fade before
 * starting a new one, and IsFading reports whether one is active.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class GlobalFader : MonoBehaviour
{
	private const float FadeSpeed = 2.5f;

	private const float FastFadeSpeed = 0.3f;

	private CanvasGroup _canvas;

	private Coroutine _currentFader;

	public float Value
	{
		set
		{
			_canvas.alpha = value;
		}
		get
		{
			return _canvas.alpha;
		}
	}

	private void Awake()
	{
		_canvas = GetComponent<CanvasGroup>();
	}

	public bool IsFading => _currentFader != null;

	public float GetTimeToFade(float fadeTo = 1f, bool fastFade = false)
	{
		fadeTo = Mathf.Clamp(fadeTo, 0f, 1f);
		float distance = Mathf.Abs(fadeTo - Value);
		// Duration is seconds per full unit of alpha times the distance, e.g. 0.4 to 1 takes 2.5 *
		// 0.6 = 1.5 s, or 0.18 s when fast.
		return (fastFade ? FastFadeSpeed : FadeSpeed) * distance;
	}

	public IEnumerator ScreenFade(float fadeTo, float fadeDelay = 0f, bool fastFade = false, bool forced = false)
	{
		if (_currentFader != null)
		{
			StopCoroutine(_currentFader);
		}
		_currentFader = StartCoroutine(Fade(fadeTo, fadeDelay, fastFade, forced));
		yield return _currentFader;
		_currentFader = null;
	}

	private IEnumerator Fade(float fadeTo, float fadeDelay, bool fastFade, bool forced)
	{
		_canvas.DOKill();
		// Raycasts are blocked for any target above zero, so the canvas intercepts input while
		// fading in or shown.
		_canvas.blocksRaycasts = (fadeTo > 0f);
		fadeTo = Mathf.Clamp(fadeTo, 0f, 1f);
		float timeToFade = GetTimeToFade(fadeTo, fastFade);
		Tweener tween = _canvas.DOFade(fadeTo, timeToFade);
		if (fadeDelay > 0f)
		{
			tween.SetDelay(fadeDelay);
		}
		if (forced)
		{
			tween.SetUpdate(isIndependentUpdate: true);
		}
		tween.Play();
		yield return tween.WaitForCompletion();
		_currentFader = null;
	}
}
