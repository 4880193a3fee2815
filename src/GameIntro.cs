/*
 * Keeps one persistent intro object holding the main-menu music, the alarm-clock sound and the
 * intro text across scene loads. Static methods reach it through _instance: OnStartGame loads the
 * first game scene, StopMainMenuSound fades the menu music, FirstSceneLoadStart and
 * FirstSceneLoadEnd fade the intro text in and out around the alarm, and StopAlarmClock ends the
 * alarm and schedules the object's removal.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameIntro : MonoBehaviour
{
	[SerializeField]
	[MustBeAssigned]
	[Separator("Intro Text (Year)", false)]
	private CanvasGroup _introText;

	[Space]
	[SerializeField]
	private AudioSource _mainMenuMusic;

	[SerializeField]
	private AudioSource _alarmClockSound;

	private static GameIntro _instance;

	[SerializeField]
	private float _menuSoundfadeOutTime = 1f;

	[SerializeField]
	private float _introTextBeforeDelay = 2f;

	[SerializeField]
	private float _introTextFadeTime = 1.5f;

	public static GameIntro Instance => _instance;

	private void Awake()
	{
		// A newer instance destroys the older one, so the last one created is the one kept alive
		// by DontDestroyOnLoad.
		if (_instance != null)
		{
			Object.Destroy(_instance.gameObject);
		}
		_instance = this;
		_introText.alpha = 0f;
		Object.DontDestroyOnLoad(base.gameObject);
	}

	public static void OnStartGame()
	{
		// Static callers have no object to run a coroutine on, so the stored instance hosts it,
		// and an instance must already exist.
		_instance.StartCoroutine(OnStartGameCoroutine());
	}

	private static IEnumerator OnStartGameCoroutine()
	{
		yield return SceneManager.LoadSceneAsync(GameManager.FirstSceneIndex);
	}

	public static void StopMainMenuSound(int sceneIndex)
	{
		if (_instance == null)
		{
			return;
		}
		if (!(_instance._mainMenuMusic == null))
		{
			_instance._mainMenuMusic.DOFade(0f, _instance._menuSoundfadeOutTime);
			// For any other target scene the object is destroyed after the fade plus two seconds,
			// e.g. 1 + 2 = 3 seconds with the default fade time.
			if (sceneIndex != GameManager.FirstSceneIndex && sceneIndex != 1)
			{
				Object.Destroy(_instance.gameObject, _instance._menuSoundfadeOutTime + 2f);
			}
		}
	}

	public IEnumerator FirstSceneLoadStart()
	{
		if (_instance == null)
		{
			yield break;
		}
		if (!(_instance._alarmClockSound == null))
		{
			yield return new WaitForSeconds(_instance._introTextBeforeDelay);
			yield return _instance._introText.DOFade(1f, _instance._introTextFadeTime).WaitForCompletion();
			_instance._alarmClockSound.Play();
		}
	}

	public IEnumerator FirstSceneLoadEnd()
	{
		yield return _instance._introText.DOFade(0f, _instance._introTextFadeTime).WaitForCompletion();
	}

	public static void StopAlarmClock()
	{
		if (!(_instance == null) && !(_instance._alarmClockSound == null))
		{
			_instance._alarmClockSound.Stop();
			Object.Destroy(_instance.gameObject, _instance._menuSoundfadeOutTime + 2f);
		}
	}
}
