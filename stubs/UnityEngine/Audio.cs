// Stand-in for Unity's audio (Unity engine, not available here): AudioClip (a named blank
// placeholder with a length), AudioSource (keeps clip, volume, pitch, loop and playing state; a
// clip that does not loop stops when its length has played), AudioListener (pause, volume).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank placeholder clip of that name and length in seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public int priority = 128;

        private bool _playing;
        private float _startedAt;

        public bool isPlaying
        {
            get
            {
                if (!_playing) return false;
                if (!loop && clip != null && pitch > 0f && time >= clip.length) _playing = false;
                return _playing;
            }
        }

        /// <summary>Seconds played of the clip, on the unscaled clock.</summary>
        public float time
        {
            get
            {
                if (!_playing) return 0f;
                var played = (Time.unscaledTime - _startedAt) * Mathf.Abs(pitch);
                return clip == null || clip.length <= 0f ? played : loop ? played % clip.length : played;
            }
            set { _startedAt = Time.unscaledTime - value; }
        }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
