using System;
using UnityEngine;

/// <summary>
/// A clip named by its Resources path, with the volume it plays at.
/// </summary>
[Serializable]
public class AudioClipData
{
	public string path = string.Empty;
	public float volume = 1f;

	[NonSerialized]
	AudioClip clip;

	public AudioClip Clip
	{
		get
		{
			if (clip == null)
			{
				clip = Resources.Load<AudioClip>(path);
			}
			return clip;
		}
	}
}
