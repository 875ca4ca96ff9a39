/*
 * Plays enum-named sounds unless the saved SoundEnabled flag is off. getSource lazily creates one
 * persistent holder object and caches one AudioSource per sound on it, loading that sound's clip
 * from Resources on first use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds from one persistent object, one AudioSource per sound.
/// </summary>
public static class SoundManager
{
	public static readonly Ref<bool> SoundEnabled = PlayerPrefsX.SaveableBool("SoundEnabled", true);
	public static readonly Ref<bool> MusicEnabled = PlayerPrefsX.SaveableBool("MusicEnabled", true);

	static readonly Dictionary<Sounds, AudioSource> sources = new Dictionary<Sounds, AudioSource>();
	static GameObject holder;

	/// <summary>
	/// With stopPrevious the sound restarts, cutting its previous play; otherwise plays overlap.
	/// </summary>
	public static void Play(Sounds sound, bool stopPrevious)
	{
		if (!SoundEnabled.Value)
		{
			return;
		}
		var source = getSource(sound);
		// A missing clip is cached like any other, so each later call logs again instead of
		// retrying the load.
		if (source.clip == null)
		{
			Debug.LogError("no clip for sound " + sound);
		}
		else if (stopPrevious)
		{
			source.Play();
		}
		else
		{
			source.PlayOneShot(source.clip);
		}
	}

	public static void PlayClickSound()
	{
		Play(Sounds.Click, true);
	}

	/// <summary>
	/// Sets both saved flags, though only SoundEnabled gates Play in this class.
	/// </summary>
	public static void SetAllSounds(bool enabled)
	{
		SoundEnabled.Value = enabled;
		MusicEnabled.Value = enabled;
	}

	static AudioSource getSource(Sounds sound)
	{
		AudioSource source;
		// A holder that is missing or destroyed takes its sources with it, so the cache is cleared
		// and then rebuilt on the new holder.
		if (holder == null)
		{
			holder = new GameObject("SoundManager");
			Object.DontDestroyOnLoad(holder);
			sources.Clear();
		}
		if (!sources.TryGetValue(sound, out source))
		{
			source = holder.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = Resources.Load<AudioClip>("Sounds/" + sound);
			sources[sound] = source;
		}
		return source;
	}
}
