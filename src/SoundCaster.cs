/*
 * Notifies each registered SoundListener within Range of this position, either on demand through
 * CastSound or every 0.2 seconds while Repetitive is set. The repeating loop starts in Start and
 * ends once Disabled is true; clearing Disabled later does not restart it.
 */
using System.Collections;
using UnityEngine;

public class SoundCaster : MonoBehaviour
{
	public bool Repetitive;
	[Range(2f, 15f)]
	public float Range;

	[HideInInspector] public bool Disabled;

	public void CastSound()
	{
		for (int i = 0; i < GameManager.CurrentScene.SoundListeners.Count; i++)
		{
			SoundListener listener = GameManager.CurrentScene.SoundListeners[i];
			// Destroyed listeners stay in the list and compare equal to null, so they are skipped.
			if (listener == null)
			{
				continue;
			}
			bool closeEnough = (listener.transform.position - transform.position).magnitude <= Range;
			if (closeEnough)
			{
				listener.Notify(transform.position);
			}
		}
	}

	private void Start()
	{
		StartCoroutine(RepetitiveNotification());
	}

	private IEnumerator RepetitiveNotification()
	{
		while (!Disabled)
		{
			yield return new WaitForSeconds(0.2f);
			if (Repetitive)
			{
				CastSound();
			}
		}
		yield return null;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, Range);
	}
}
