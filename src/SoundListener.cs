/*
 * Registers itself once in the current scene's SoundListeners at Start and passes each notified
 * sound position on to SoundDetected subscribers.
 */
using System;
using UnityEngine;

public class SoundListener : MonoBehaviour
{
	public Action<Vector2> SoundDetected;

	private void Start()
	{
		if (!GameManager.CurrentScene.SoundListeners.Contains(this))
		{
			GameManager.CurrentScene.SoundListeners.Add(this);
		}
	}

	public void Notify(Vector2 soundPosition)
	{
		if (SoundDetected != null)
		{
			SoundDetected.Invoke(soundPosition);
		}
	}
}
