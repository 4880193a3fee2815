/*
 * An asset that pairs an area's looping ambient sound and its random sounds with a base volume
 * kept between 0 and 1. Other code gets these values as read-only properties.
 */
using System;
using UnityEngine;

[CreateAssetMenu, Serializable]
public class AreaTheme : ScriptableObject
{
	public string Name { get; set; }

	[SerializeField] private Sound _ambient;

	[SerializeField] private RandomSound[] _randomSounds;

	[SerializeField] [Range(0, 1)] private float _baseVolume = 1f;

	[JetBrains.Annotations.NotNull]
	public Sound AmbientSound { get { return _ambient; } }

	[JetBrains.Annotations.NotNull]
	public RandomSound[] RandomSounds { get { return _randomSounds; } }

	public float BaseVolume { get { return _baseVolume; } }
}
