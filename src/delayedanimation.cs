/*
 * Freezes every Animator on this object and its children by zeroing their speed, then sets speed 1
 * after Delay seconds.
 */
using UnityEngine;
using System.Collections;

public class DelayedAnimation : MonoBehaviour 
{
	public float Delay;

    private Animator[] _animations;

    private void Awake()
    {
        _animations = GetComponentsInChildren<Animator>();
    }

    private IEnumerator Start()
    {
        for (int i = 0; i < _animations.Length; i++)
        {
            _animations[i].speed = 0;
        }
        
        yield return new WaitForSeconds(Delay);

        for (int i = 0; i < _animations.Length; i++)
        {
            // Speed is set to 1 rather than to its earlier value, so any custom speed is lost.
            _animations[i].speed = 1;
        }
    }
}
