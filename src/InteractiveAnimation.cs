/*
 * Plays animator states chosen by notification key, cycling through several cases for the same
 * key. On each notification, the next case with that ListenKey is picked. Its named state is
 * played on every child Animator and its optional sound is played. A non-interruptable case blocks
 * all notifications for its clip's length.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[AddComponentMenu ("Interactive/Interactive Animation")]
public class InteractiveAnimation : MonoBehaviour 
{
    [Serializable]
    public class InteractiveAnimationCase
    {
        public int ListenKey;
        public string Animation;
        public bool Interruptable;
        public AnimationClip Clip;
        public Sound SoundToPlay;
    }

    public InteractiveAnimationCase[] Cases;

    private Animator[] _animators;
    private InteractiveTriggerListener _listener;
    /// <summary>
    /// A 1-based index into the cases that match the current key. With 3 cases for key 2,
    /// successive calls pick 1, 2, 3, 1.
    /// </summary>
    private int _caseCounter;
    private bool _waitTillFinish;
    
    void Awake()
    {
        _animators = GetComponentsInChildren <Animator>();
        _listener = gameObject.InteractiveTriggerListener (true);
    }

    void OnEnable()
    {
        _listener.Notified += Notified;
    }

    void OnDisable()
    {
        _listener.Notified -= Notified;
        // Disabling stops a running WaitTillFinish, so its block is lifted here.
        _waitTillFinish = false;
    }

    private void Notified (int key, bool loaded)
    {
        if (_waitTillFinish)
            return;
        
        // The cases are filtered again on each call, so _caseCounter is one counter shared by all
        // keys.
        var cases = Cases.Where (c => c.ListenKey == key).ToArray();
        if (cases.Length == 0)
        {
            return;
        }

        // Wraps when the count passes the matching cases. If the counter stands at 2 and a key
        // with one case arrives, it becomes 3, which exceeds 1, so it resets to 1.
        _caseCounter ++;
        if (_caseCounter > cases.Length)
        {
            _caseCounter = 1;
        }

        var animCase = cases[_caseCounter-1];
        
        // Catches null entries left in the Cases array.
        if (animCase == null)
        {
            Debug.LogWarning (name + " caused: Animation Case " + key + " is missing", this);
            return;
        }

        Array.ForEach (_animators, a =>
            {
                a.Play (animCase.Animation);
            });

        if (!animCase.Interruptable)
        {
            // Blocks for the clip's length; Clip must be assigned on non-interruptable cases.
            StartCoroutine (WaitTillFinish(animCase.Clip.length));
        }

        if (animCase.SoundToPlay.IsNotEmpty())
        {
            GameManager.Audio.Play (animCase.SoundToPlay);
        }
    }
    
    IEnumerator WaitTillFinish (float time)
    {
        _waitTillFinish = true;
        yield return new WaitForSeconds (time);
        _waitTillFinish = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon  (transform.position, "!.png");
    }
}
