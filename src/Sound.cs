using System;
using UnityEngine;

/// <summary>
/// A sound cue: one of its clips, picked at random, plays each time. A cue made by type
/// (Sound.WithType) holds no clips of its own and plays the clips that the AudioManager's library
/// lists under that type; with no such entry it is empty.
/// </summary>
[Serializable]
public class Sound
{
    [SerializeField] private AudioClip[] _clips = new AudioClip[0];

    [SerializeField] private string _type;

    /// <summary>
    /// A cue named by a type path such as "Footsteps/Zombie"; its clips are looked up when it plays,
    /// so it can be made in a field initialiser.
    /// </summary>
    public static Sound WithType(string type)
    {
        return new Sound { _type = type };
    }

    /// <summary>
    /// A cue of the one clip; empty when the clip is null.
    /// </summary>
    public static Sound Wrap(AudioClip clip)
    {
        return new Sound { _clips = clip == null ? new AudioClip[0] : new[] { clip } };
    }

    /// <summary>
    /// Own clips first; a typed cue without clips takes those of the library entry of its type.
    /// </summary>
    internal AudioClip[] Clips
    {
        get
        {
            if (_clips.Length > 0 || string.IsNullOrEmpty(_type))
                return _clips;

            AudioManager audio = GameManager.Audio;
            if (audio == null)
                return _clips;

            Sound entry = Array.Find(audio.Library, s => s._type == _type && s._clips.Length > 0);
            return entry == null ? _clips : entry._clips;
        }
    }

    internal AudioClip PickClip()
    {
        AudioClip[] clips = Clips;
        return clips[UnityEngine.Random.Range(0, clips.Length)];
    }

    internal bool Contains(AudioClip clip)
    {
        return Array.IndexOf(Clips, clip) >= 0;
    }
}

public static class SoundExtension
{
    /// <summary>
    /// True when the cue has a clip to play; false for a null (unassigned) or empty cue.
    /// </summary>
    public static bool IsNotEmpty(this Sound s)
    {
        return s != null && s.Clips.Length > 0;
    }
}
