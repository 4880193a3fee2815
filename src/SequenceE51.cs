/*
 * Runs the final cutscene in four stages, each started by the next notification from this object's
 * interactive-trigger listener. First the ambient audio fades and the player slows. Next the
 * player coughs and falls and a hunter walks in, then the player turns while the hunter reloads.
 * Last the hunter shoots, and the localized credits and closing quote play before the main menu
 * loads. Stages two and three end by opening a dialog through its trigger.
 */
using System;
using System.Collections;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityQuery;

public class SequenceE51 : MonoBehaviour
{
	[SerializeField]
	private bool _playShootSoundOnAnimationStart;

	[SerializeField]
	[Separator("Sounds", false)]
	private Sound _onPlayerFall;

	[SerializeField]
	private Sound _onHunterWalk;

	[SerializeField]
	private Sound _onHunterSmoke;

	[SerializeField]
	private Sound _onHunterReload;

	[SerializeField]
	private Sound _onShoot;

	[SerializeField]
	private Sound _creditsMusic;

	[SerializeField]
	private AudioSource _globalSceneAudio;

	[SerializeField]
	[Separator]
	private AudioSource _civilSoundTheme;

	[SerializeField]
	[MustBeAssigned]
	private AudioSource _finalMusic;

	private InteractiveTriggerListener _listener;

	[MustBeAssigned]
	[SerializeField]
	private InteractiveTrigger _door;

	[SerializeField]
	[MustBeAssigned]
	private Animator _hunterAnimator;

	[MustBeAssigned]
	[SerializeField]
	private DialogSystem _message1;

	[MustBeAssigned]
	[SerializeField]
	private DialogSystem _message2;

	[SerializeField]
	[MustBeAssigned]
	private AnimationClip _shootAnimationClip;

	[MustBeAssigned]
	[SerializeField]
	private GameObject _cigarett;

	[SerializeField]
	[MustBeAssigned]
	[Separator("Subtitles", false)]
	private GameObject _finalCanvas;

	[SerializeField]
	private TextMeshProUGUI _titlesHeader;

	[SerializeField]
	private TextMeshProUGUI _titlesNames;

	[SerializeField]
	private TextMeshProUGUI _finalQuote;

	/// <summary>
	/// Counts notifications; values 1 to 4 pick the stage, and any later notification starts
	/// nothing.
	/// </summary>
	private int sequence;

	[SerializeField]
	[Separator("Timing", false)]
	private float _soundThemeFadeTime = 3f;

	[SerializeField]
	private float _dropSpeedTo = 0.7f;

	[SerializeField]
	private float _dropSpeedTime = 1f;

	[Space]
	[SerializeField]
	private float _finalMusicFadeTime = 5f;

	[SerializeField]
	private float _waitOnCough = 3f;

	[SerializeField]
	private float _waitOnFall = 2f;

	[Space]
	[SerializeField]
	private float _hunterWalkDelay = 1f;

	[SerializeField]
	private float _hunterRunTime = 2f;

	[SerializeField]
	private float _hunterWaitAfterRun = 2f;

	[SerializeField]
	private float _waitAfterTurn = 2f;

	[Space]
	[Range(0f, 1f)]
	[SerializeField]
	private float _screenEffectForce = 0.6f;

	[SerializeField]
	private float _screenEffectPulsationRepeatTime = 3f;

	[SerializeField]
	private float _screenEffectPulsationFade = 2.5f;

	[SerializeField]
	[Space]
	private float _cutOffShootAnimation = 0.1f;

	[SerializeField]
	[Space]
	private float _finalTextAppearDelay = 3f;

	[SerializeField]
	private float _titlesTextFadeTime = 1.5f;

	[SerializeField]
	private float _titlesTextStayTime = 3f;

	[SerializeField]
	private float _titlesLongTextStayTime = 5f;

	[SerializeField]
	private float _quoteShowDelay = 2f;

	[SerializeField]
	private float _quoteStayTime = 8f;

	[SerializeField]
	private float _quoteFadeTime = 2f;

	private void Awake()
	{
		_listener = base.gameObject.InteractiveTriggerListener(saveNotifiedStateOnCP: false);
		// Final music starts silent so PlayMusic can fade it up from zero; the titles and quote
		// start fully transparent for their fade-ins.
		_finalMusic.volume = 0f;
		_cigarett.SetActive(value: false);
		_titlesHeader.color = _titlesHeader.color.WithAlphaSetTo(0f);
		_titlesNames.color = _titlesNames.color.WithAlphaSetTo(0f);
		_finalQuote.color = _finalQuote.color.WithAlphaSetTo(0f);
	}

	private void Start()
	{
		_message1.DisableInputToggle = true;
		_message2.DisableInputToggle = true;
	}

	private void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps the handler attached only
		// while the component is enabled.
		_listener.Notified += OnNotified;
	}

	private void OnDisable()
	{
		_listener.Notified -= OnNotified;
	}

	private void OnNotified(int key, bool loaded)
	{
		// The key and loaded flag are ignored; only the order of notifications matters.
		sequence++;
		if (sequence == 1)
		{
			StartCoroutine(HoneyImHome());
		}
		if (sequence == 2)
		{
			StartCoroutine(LastOne());
		}
		if (sequence == 3)
		{
			StartCoroutine(OnTurn());
		}
		if (sequence == 4)
		{
			StartCoroutine(OnShoot());
		}
	}

	private IEnumerator HoneyImHome()
	{
		DOTween.To(() => _civilSoundTheme.volume, delegate(float v)
		{
			_civilSoundTheme.volume = v;
		}, 0f, _soundThemeFadeTime).SetEase(Ease.OutSine).Play();
		if (_globalSceneAudio != null)
		{
			DOTween.To(() => _globalSceneAudio.volume, delegate(float v)
			{
				_globalSceneAudio.volume = v;
			}, 0f, _soundThemeFadeTime).SetEase(Ease.OutSine).Play();
		}
		// SpeedFactorAffectAnimation is set before the speed factor is tweened toward
		// _dropSpeedTo, 0.7 by default, over _dropSpeedTime.
		GameManager.Player.SpeedFactorAffectAnimation = true;
		DOTween.To(() => GameManager.Player.SpeedFactor, delegate(float f)
		{
			GameManager.Player.SpeedFactor = f;
		}, _dropSpeedTo, _dropSpeedTime);
		yield return null;
	}

	private IEnumerator LastOne()
	{
		// Each step waits on the one before it: walk and cough, music, cough wait, fall, fall
		// wait, then the hunter's entrance. Only after these is the first dialog opened and player
		// input turned off.
		yield return StartCoroutine(MoveAndCough());
		PlayMusic();
		yield return new WaitForSeconds(_waitOnCough);
		FallDown();
		yield return new WaitForSeconds(_waitOnFall);
		yield return StartCoroutine(HunterEnters());
		_message1.Trigger.Interact();
		GameManager.Player.InputDisabled = true;
	}

	private IEnumerator MoveAndCough()
	{
		GameManager.Player.InputDisabled = true;
		GameManager.Interface.ScreenEffects(0.7f, 4f);
		// The walk coroutine and the DOMoveX tween both aim 2.5 units right; the tween's 1.5 s
		// completion ends the move, then the walk is stopped and speed zeroed before the cough.
		Coroutine move = StartCoroutine(GameManager.Player.GoToX(GameManager.Player.transform.position.x + 2.5f, keepInputDisabled: true));
		yield return GameManager.Player.transform.DOMoveX(GameManager.Player.transform.position.x + 2.5f, 1.5f).WaitForCompletion();
		StopCoroutine(move);
		GameManager.Player.CurrentSpeed = 0f;
		GameManager.Player.Animator.Play("Cough");
		GameManager.Interface.ScreenEffects(0.5f, 2f);
	}

	private void PlayMusic()
	{
		_finalMusic.DOFade(1f, _finalMusicFadeTime);
		_finalMusic.Play();
	}

	private void FallDown()
	{
		if (_onPlayerFall.IsNotEmpty())
		{
			GameManager.Audio.Play(_onPlayerFall);
		}
		GameManager.Player.Animator.Play("SFalling");
		// The pulsation is started without waiting, so it keeps running alongside the rest of the
		// sequence.
		StartCoroutine(ScreenEffectPulsation());
	}

	private IEnumerator ScreenEffectPulsation()
	{
		// Repeats every _screenEffectPulsationRepeatTime seconds for as long as the coroutine
		// keeps running.
		while (base.gameObject != null)
		{
			float force = Mathf.Clamp01(1f - _screenEffectForce);
			GameManager.Interface.ScreenEffects(force, _screenEffectPulsationFade);
			yield return new WaitForSeconds(_screenEffectPulsationRepeatTime);
		}
	}

	private IEnumerator HunterEnters()
	{
		yield return new WaitForSeconds(_hunterWalkDelay);
		// The door is opened first, then the hunter walks linearly to local x 16.625 over
		// _hunterRunTime, idles for _hunterWaitAfterRun and starts smoking.
		_door.Interact();
		if (_onHunterWalk.IsNotEmpty())
		{
			GameManager.Audio.Play(_onHunterWalk);
		}
		_hunterAnimator.Play("Walk");
		yield return _hunterAnimator.transform.DOLocalMoveX(16.625f, _hunterRunTime).SetEase(Ease.Linear).WaitForCompletion();
		_hunterAnimator.Play("Idle");
		yield return new WaitForSeconds(_hunterWaitAfterRun);
		if (_onHunterSmoke.IsNotEmpty())
		{
			GameManager.Audio.Play(_onHunterSmoke);
		}
		_hunterAnimator.Play("Smoke");
	}

	private IEnumerator OnTurn()
	{
		_cigarett.SetActive(value: true);
		GameManager.Player.Animator.Play("STurn");
		if (_onHunterReload.IsNotEmpty())
		{
			GameManager.Audio.Play(_onHunterReload);
		}
		_hunterAnimator.Play("Reload");
		yield return new WaitForSeconds(_waitAfterTurn);
		_message2.Trigger.Interact();
	}

	private IEnumerator OnShoot()
	{
		_hunterAnimator.Play("Shoot");
		if (_playShootSoundOnAnimationStart && _onShoot.IsNotEmpty())
		{
			GameManager.Audio.Play(_onShoot);
		}
		// Waits for the clip length minus the cut-off, e.g. 1.2 - 0.1 = 1.1 s; the sound plays
		// here only if it was not played at animation start.
		yield return new WaitForSeconds(_shootAnimationClip.length - _cutOffShootAnimation);
		if (!_playShootSoundOnAnimationStart && _onShoot.IsNotEmpty())
		{
			GameManager.Audio.Play(_onShoot);
		}
		yield return StartCoroutine(ShowCredits());
	}

	private IEnumerator ShowCredits()
	{
		// The final canvas is shown and the credits audio started before the first title delay.
		_finalCanvas.SetActive(value: true);
		PlayCreditsAudio();
		yield return new WaitForSeconds(_finalTextAppearDelay);
		int i = 1;
		// Reads numbered entries from 01 ("Main/FinalTitles/01Header" and "...01Names") and stops
		// at the first index whose Names entry is null or empty; an empty header alone does not
		// end it.
		while (true)
		{
			string header = ScriptLocalization.Get("Main/FinalTitles/" + i.ToString("00") + "Header");
			string names = ScriptLocalization.Get("Main/FinalTitles/" + i.ToString("00") + "Names");
			if (names.IsNullOrEmpty())
			{
				break;
			}
			i++;
			yield return StartCoroutine(FadeSubtitlesText(fadeIn: true, header, names));
			// A names block of three or fewer lines stays _titlesTextStayTime, otherwise
			// _titlesLongTextStayTime; e.g. four lines stay 5 s by default.
			yield return new WaitForSeconds((names.Split('\n').Length <= 3) ? _titlesTextStayTime : _titlesLongTextStayTime);
			yield return StartCoroutine(FadeSubtitlesText(fadeIn: false, header, names));
		}
		yield return new WaitForSeconds(_quoteShowDelay);
		yield return StartCoroutine(FadeQuote());
		yield return new WaitForSeconds(_finalTextAppearDelay);
		GameManager.SceneManager.MainMenu();
	}

	private void PlayCreditsAudio()
	{
		// Every active AudioSource found at this moment is muted; the credits music is requested
		// only afterwards.
		foreach (AudioSource audioSource in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			audioSource.volume = 0f;
		}
		if (_creditsMusic.IsNotEmpty())
		{
			GameManager.Audio.Play(_creditsMusic, 1f, 1f, true);
		}
	}

	private IEnumerator FadeSubtitlesText(bool fadeIn, string header, string names)
	{
		// Spaces are doubled in both texts, and names are upper-cased, before their alpha tweens
		// run.
		_titlesHeader.text = header.Replace(" ", "  ");
		// The header tween is not awaited; both tweens share _titlesTextFadeTime, so waiting on
		// the names tween covers both.
		DOTween.To(() => _titlesHeader.color.a, delegate(float a)
		{
			_titlesHeader.color = _titlesHeader.color.WithAlphaSetTo(a);
		}, fadeIn ? 1 : 0, _titlesTextFadeTime);
		_titlesNames.text = names.Replace(" ", "  ").ToUpper();
		yield return DOTween.To(() => _titlesNames.color.a, delegate(float a)
		{
			_titlesNames.color = _titlesNames.color.WithAlphaSetTo(a);
		}, fadeIn ? 1 : 0, _titlesTextFadeTime).WaitForCompletion();
	}

	private IEnumerator FadeQuote()
	{
		// The quote's existing text gets doubled spaces, then fades in over _quoteFadeTime, stays
		// _quoteStayTime and fades out again.
		_finalQuote.text = _finalQuote.text.Replace(" ", "  ");
		yield return DOTween.To(() => _finalQuote.color.a, delegate(float a)
		{
			_finalQuote.color = _finalQuote.color.WithAlphaSetTo(a);
		}, 1f, _quoteFadeTime).WaitForCompletion();
		yield return new WaitForSeconds(_quoteStayTime);
		yield return DOTween.To(() => _finalQuote.color.a, delegate(float a)
		{
			_finalQuote.color = _finalQuote.color.WithAlphaSetTo(a);
		}, 0f, _quoteFadeTime).WaitForCompletion();
	}
}
