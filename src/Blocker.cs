/*
 * Raises BlockerStackedStart and BlockerStackedEnd from private parameterless methods, and plays
 * its stack sound when PlaySound is called.
 */
using System;
using UnityEngine;
using SolteTo;

public class Blocker : MonoBehaviour
{
    public event Action BlockerStackedStart;
    public event Action BlockerStackedEnd;

    [SerializeField]
    private Sound _stackSound;

	private void Start () 
	{
	    
	}

    private void StackedStart()
    {
        // The null check skips raising the event when nothing has subscribed.
        if (BlockerStackedStart != null)
        {
            BlockerStackedStart();
        }
    }

    private void StackedEnd()
    {
        if (BlockerStackedEnd != null)
        {
            BlockerStackedEnd();
        }
    }

    public void PlaySound()
    {
        GameManager.Audio.Play(_stackSound);
    }
}
