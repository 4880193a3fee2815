/*
 * Plays a sound either on direct interaction or, when ByKey is 0 or more, on a notification with
 * that key.
 */
using UnityEngine;
using UnityQuery;

[AddComponentMenu ("Interactive/Interactive Sound Caster")]
public class InteractiveSoundCaster : MonoBehaviour, IInteractive 
{
    public Sound SoundToPlay;
    public bool Loop;
    [Range (0, 1)] public float Volume = 1;

    [Space]
    public bool DisableOnInteracted;
    public int ByKey = -1;

    void Start()
    {
        // DisableOnInteracted sets up a trigger of the DisableOnInteract type; otherwise the code
        // only makes sure a trigger exists.
        if (DisableOnInteracted)
        {
            gameObject.EnableInteractiveTrigger (InteractiveTriggerType.DisableOnInteract);
        }
        else
        {
            gameObject.GetOrAddComponent<InteractiveTrigger>();
        }

        if (ByKey >= 0)
        {
            var listener = gameObject.InteractiveTriggerListener (false);
            listener.Notified += (i, l) => 
                {
                    // Notifications with any other key are ignored.
                    if (i != ByKey)
                    {
                        return;
                    }
                    
                    PlaySound();
                };
        }
    }

    public bool ReadyToInteract
    {
        // Keyed casters are never ready for direct interaction, so they sound only through
        // notifications.
        get { return ByKey < 0; }
    }

    public void OnInteracted()
    {
        if (ByKey >= 0)
        {
            return;
        }

        PlaySound();
    }

    void PlaySound()
    {
        GameManager.Audio.Play(SoundToPlay, Volume, loop: Loop);
    }
}
