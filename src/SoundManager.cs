/*
 * Plays named clips, creating and caching one AudioSource per name on first play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips of Resources/Sounds, one AudioSource per sound name.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();

	public void Play(string sound)
	{
		Play(sound, false);
	}

	public void Play(string sound, bool loop)
	{
		AudioSource source;
		// The first play of a name adds a source and loads Sounds/name; later plays reuse it,
		// setting loop and restarting it.
		if (!_sources.TryGetValue(sound, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Sounds/" + sound);
			_sources[sound] = source;
		}

		source.loop = loop;
		source.Play();
	}

	public void Stop(string sound)
	{
		AudioSource source;
		// Stopping a name never played does nothing.
		if (_sources.TryGetValue(sound, out source))
			source.Stop();
	}
}
