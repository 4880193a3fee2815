using System;
using UnityEngine;

/// <summary>
/// An ambient one-shot of an AreaTheme: while the theme plays, the sound plays again after a random
/// pause between MinInterval and MaxInterval seconds, at Volume times the ambience's level.
/// </summary>
[Serializable]
public class RandomSound
{
    public Sound Sound;

    public float MinInterval = 10f;
    public float MaxInterval = 30f;

    [Range(0, 1)] public float Volume = 1f;
}
