using System.Collections.Generic;
using UnityEngine;

public class SoundSettings : ScriptableObjectSingleton<SoundSettings>
{
	[SerializeField]
	public List<AudioClipData> music = new List<AudioClipData>();

	/// <summary>
	/// The listed entry for the path; a path that is not listed plays at full volume.
	/// </summary>
	public static AudioClipData GetMusicData(string path)
	{
		return Instance.music.FirstOrDefaultX(m => m.path == path) ?? new AudioClipData { path = path };
	}
}
