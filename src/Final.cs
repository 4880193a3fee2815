/*
 * Waits 8 unscaled seconds, then fades the CanvasGroup out over 3 seconds regardless of time scale
 * and returns to the main menu, about 11 seconds in all.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Final : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(FinishGame());
	}

	private IEnumerator FinishGame()
	{
		yield return new WaitForUnscaledSeconds(8f);
		yield return GetComponent<CanvasGroup>().DOFade(0f, 3f).SetUpdate(isIndependentUpdate: true).WaitForCompletion();
		GameManager.SceneManager.MainMenu();
	}
}
