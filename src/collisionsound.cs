/*
 * Plays a 3D sound on each 2D collision. When DelayOnAwake is set, it stays silent for the first
 * half second after Start.
 */
using System.Collections;
using SolteTo; using UnityEngine;

public class CollisionSound : MonoBehaviour
{
	public Sound Sounds;
	[Tooltip("Add short delay on awake while sound is not played")]
	public bool DelayOnAwake = true;

	private bool _mayBePlayed;

    private void Start()
	{
		// Without the delay, objects touching each other right after Start would play sounds at
		// once.
		if (DelayOnAwake)
		{
			StartCoroutine (CalculateDelayOnAwake ());
		}
		else
		{
			_mayBePlayed = true;
		}
	}

	private void OnCollisionEnter2D (Collision2D collision) 
	{
		Play ();
	}

	public void Play()
	{
		if (_mayBePlayed)
		{
			GameManager.Audio.Play3D (Sounds, transform.position, 0.5f, 1.5f);
		}
	}

	private IEnumerator CalculateDelayOnAwake ()
	{
		yield return new WaitForSeconds (0.5f);
		_mayBePlayed = true;
	}
}
