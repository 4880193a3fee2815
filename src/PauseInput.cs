/*
 * Blocks player input for Seconds after each interaction and then restores it. Awake registers the
 * trigger as DisableOnInteract when DisableOnInteracted is set, and otherwise only makes sure an
 * InteractiveTrigger component exists.
 */
using System.Collections;
using UnityEngine;
using UnityQuery;

[AddComponentMenu("Interactive/Pause Input")]
public class PauseInput : MonoBehaviour, IInteractive
{
	public float Seconds = 1f;
	[Space]
	public bool DisableOnInteracted;

	private void Awake()
	{
		if (DisableOnInteracted)
		{
			gameObject.EnableInteractiveTrigger(InteractiveTriggerType.DisableOnInteract);
			return;
		}
		gameObject.GetOrAddComponent<InteractiveTrigger>();
	}

	public bool ReadyToInteract
	{
		get { return true; }
	}

	public void OnInteracted()
	{
		StartCoroutine(PlayPause());
	}

	private IEnumerator PlayPause()
	{
		GameManager.Player.InputDisabled = true;
		// WaitForSeconds follows Time.timeScale, so the pause lasts Seconds of scaled game time.
		yield return new WaitForSeconds(Seconds);
		GameManager.Player.InputDisabled = false;
	}
}
