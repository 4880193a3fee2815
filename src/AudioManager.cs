using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound cues on pooled AudioSources (children of this object), the current area theme's
/// ambience, and keeps the master sound volume. Lives under the GameManager object.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string SoundVolumeTag = "_soundVolume";

    /// <summary>
    /// A cue asked for again within this many seconds of the same cue starting is a duplicate.
    /// </summary>
    private const float DuplicateWindow = 0.1f;

    /// <summary>
    /// Typed cues (Sound.WithType) play the clips of the entry with the same type.
    /// </summary>
    [SerializeField] private Sound[] _library = new Sound[0];

    private static bool _soundEnabled = true;

    private readonly List<AudioSource> _sources = new List<AudioSource>();
    private readonly Dictionary<string, AreaTheme> _themes = new Dictionary<string, AreaTheme>();

    private AudioSource _ambientSource;
    private AreaTheme _currentTheme;
    private float[] _nextRandomSoundTimes = new float[0];
    private float _ambientVolume = 1f;
    private float _duck = 1f;
    private float _duckRecoverySpeed;
    private AudioListener _listener;

    /// <summary>
    /// Master volume 0..1, kept in PlayerPrefs; it is the listener's volume, so it scales every
    /// source, the ambience and scene sources included.
    /// </summary>
    public static float SoundVolume
    {
        get { return PlayerPrefs.GetFloat(SoundVolumeTag, 1f); }
        set
        {
            PlayerPrefs.SetFloat(SoundVolumeTag, value);
            ApplyMasterVolume();
        }
    }

    /// <summary>
    /// Off mutes the listener; on restores it to SoundVolume.
    /// </summary>
    public static bool SoundEnabled
    {
        get { return _soundEnabled; }
        set
        {
            _soundEnabled = value;
            ApplyMasterVolume();
        }
    }

    /// <summary>
    /// Ambient volume 0..1 set by SetAmbientVolume.
    /// </summary>
    public float CurrentAmbientVolume
    {
        get { return _ambientVolume; }
    }

    internal Sound[] Library
    {
        get { return _library; }
    }

    private void Awake()
    {
        _ambientSource = CreateSource("Ambient");
        _ambientSource.loop = true;
        ApplyMasterVolume();
    }

    private void Update()
    {
        if (_duck < 1f)
        {
            _duck = Mathf.Clamp01(_duck + _duckRecoverySpeed * Time.unscaledDeltaTime);
            ApplyAmbientVolume();
        }

        if (_currentTheme == null)
            return;

        // Random one-shots run on game time, so they wait while the game is paused.
        RandomSound[] randomSounds = _currentTheme.RandomSounds;
        for (int i = 0; i < randomSounds.Length; i++)
        {
            if (Time.time < _nextRandomSoundTimes[i])
                continue;

            RandomSound randomSound = randomSounds[i];
            if (randomSound.Sound.IsNotEmpty())
                PlayClip(randomSound.Sound.PickClip(), _ambientSource.volume * randomSound.Volume, 1f, false);

            _nextRandomSoundTimes[i] = NextRandomSoundTime(randomSound);
        }
    }

    /// <summary>
    /// Themes and looping cues belong to the scene that started them; the new scene adds and sets
    /// its own themes in Scene.Start.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        _themes.Clear();
        SetCurrentTheme(null);

        foreach (AudioSource source in _sources)
        {
            if (source.loop)
                source.Stop();
        }
    }

    /// <summary>
    /// Plays one clip of the cue and returns its source, or null for an empty cue. With
    /// checkDuplicates, a cue that started less than 0.1 s ago and still plays is not started again;
    /// the source already playing it is returned.
    /// </summary>
    public AudioSource Play(Sound s, float volume = 1f, float pitch = 1f, bool loop = false, bool checkDuplicates = true)
    {
        if (!s.IsNotEmpty())
            return null;

        if (checkDuplicates)
        {
            AudioSource duplicate = _sources.Find(source => source.isPlaying && source.time < DuplicateWindow && s.Contains(source.clip));
            if (duplicate != null)
                return duplicate;
        }

        return PlayClip(s.PickClip(), volume, pitch, loop);
    }

    /// <summary>
    /// Plays one clip of the cue at a world position: full volume up to minDistance from the
    /// listener, silent from maxDistance, linear between (distance in the 2D plane, at play time).
    /// </summary>
    public void Play3D(Sound s, Vector3 position, float minDistance = 1f, float maxDistance = 500f, float volume = 1f, float pitch = 1f)
    {
        if (!s.IsNotEmpty())
            return;

        AudioSource source = PlayClip(s.PickClip(), volume * Rolloff(position, minDistance, maxDistance), pitch, false);
        source.transform.position = position;
    }

    /// <summary>
    /// Switches the ambience to the added theme named after the type; with none, the ambience stops.
    /// </summary>
    public void SetTheme(AmbientThemeType type)
    {
        AreaTheme theme;
        _themes.TryGetValue(type.ToString(), out theme);
        SetCurrentTheme(theme);
    }

    /// <summary>
    /// Registers the scene's themes by their Name (an AmbientThemeType name).
    /// </summary>
    public void AddThemes(AreaTheme[] themes)
    {
        foreach (AreaTheme theme in themes)
            _themes[theme.Name] = theme;
    }

    public void SetAmbientVolume(float volume)
    {
        _ambientVolume = volume;
        ApplyAmbientVolume();
    }

    /// <summary>
    /// Ducks the ambience to level at once, then brings it back to full over seconds.
    /// </summary>
    public void DumpVolume(float level, float seconds)
    {
        if (level < _duck)
            _duck = level;
        _duckRecoverySpeed = (1f - _duck) / seconds;
        ApplyAmbientVolume();
    }

    private static void ApplyMasterVolume()
    {
        AudioListener.volume = _soundEnabled ? SoundVolume : 0f;
    }

    private void SetCurrentTheme(AreaTheme theme)
    {
        if (theme == _currentTheme)
            return;

        _currentTheme = theme;
        _ambientSource.Stop();

        if (theme == null)
            return;

        ApplyAmbientVolume();
        if (theme.AmbientSound.IsNotEmpty())
        {
            _ambientSource.clip = theme.AmbientSound.PickClip();
            _ambientSource.Play();
        }

        _nextRandomSoundTimes = Array.ConvertAll(theme.RandomSounds, NextRandomSoundTime);
    }

    /// <summary>
    /// Set only on a change, so a fade that others apply to the ambient source holds.
    /// </summary>
    private void ApplyAmbientVolume()
    {
        if (_currentTheme != null)
            _ambientSource.volume = _currentTheme.BaseVolume * _ambientVolume * _duck;
    }

    private static float NextRandomSoundTime(RandomSound randomSound)
    {
        return Time.time + UnityEngine.Random.Range(randomSound.MinInterval, randomSound.MaxInterval);
    }

    private float Rolloff(Vector3 position, float minDistance, float maxDistance)
    {
        if (_listener == null)
            _listener = FindObjectOfType<AudioListener>();

        Transform listener = _listener != null ? _listener.transform : Camera.main != null ? Camera.main.transform : null;
        if (listener == null)
            return 1f;

        float distance = Vector2.Distance(listener.position, position);
        return 1f - Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance));
    }

    /// <summary>
    /// Plays the clip on the first pooled source that is not playing, adding one when all are busy.
    /// </summary>
    private AudioSource PlayClip(AudioClip clip, float volume, float pitch, bool loop)
    {
        AudioSource source = _sources.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = CreateSource("Sound " + _sources.Count);
            _sources.Add(source);
        }

        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
        return source;
    }

    private AudioSource CreateSource(string sourceName)
    {
        GameObject go = new GameObject(sourceName);
        go.transform.SetParent(transform, false);
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        return source;
    }
}
