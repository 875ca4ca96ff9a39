using UnityEngine;

/// <summary>
/// Persistent player of the current chapter's music while MusicEnabled is on.
/// </summary>
public class MusicController : MonoBehaviour
{
	AudioSource source;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		source = gameObject.GetOrAddComponent<AudioSource>();
		source.loop = true;
		source.playOnAwake = false;
		Level.SceneChanged += onSceneChanged;
		SoundManager.MusicEnabled.Changed += onMusicEnabled;
	}

	void OnDestroy()
	{
		Level.SceneChanged -= onSceneChanged;
		SoundManager.MusicEnabled.Changed -= onMusicEnabled;
	}

	void onSceneChanged(Level level)
	{
		updateMusic();
	}

	void onMusicEnabled(bool enabled)
	{
		updateMusic();
	}

	/// <summary>
	/// A clip that is already playing goes on uninterrupted across scenes of its chapter.
	/// </summary>
	void updateMusic()
	{
		var level = Level.currentLevel;
		if (!SoundManager.MusicEnabled.Value || level == null || level.chapter == null)
		{
			source.Stop();
			return;
		}
		var data = level.chapter.GetMusic();
		source.volume = data.volume;
		if (source.clip != data.Clip || !source.isPlaying)
		{
			source.clip = data.Clip;
			source.Play();
		}
	}
}
