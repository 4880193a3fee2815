/*
 * Plays named Animator states through the interactive trigger listener. PlayAnimation turns a name
 * into its index in Animations and passes that index to the listener's Notify. The Notified
 * handler maps the key back to a name and plays it on the first child Animator, so playback
 * happens in the handler and not in PlayAnimation itself.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Interactive/Animation Listener")]
public class AnimationListener : MonoBehaviour
{
	public string[] Animations;

    private InteractiveTriggerListener _listener;
    private Animator _animator;


    private void Awake()
    {
        _listener = gameObject.InteractiveTriggerListener();
        _animator = GetComponentInChildren<Animator>();
    }

    private void OnEnable()
    {
        _listener.Notified += ListenerOnNotified;
    }

    private void OnDisable()
    {
        _listener.Notified -= ListenerOnNotified;
    }

    public void PlayAnimation(string toPlay)
    {
        int index = System.Array.IndexOf(Animations, toPlay);

        if (index < 0)
        {
            Debug.LogError("PlayAnimation cause: animation " + toPlay + " is not in Animations array");
            return;
        }

        _listener.Notify(index);
    }


    /// <summary>
    /// The key is used directly as an index into Animations, so a key outside its bounds throws;
    /// the loaded flag is ignored.
    /// </summary>
    private void ListenerOnNotified(int key, bool loaded)
    {
        _animator.Play(Animations[key]);
    }
}
