/*
 * Holds each chapter's assets and level list, plus the static logic that decides which chapters
 * are open and starts their levels. PopulateAllAdditionalFields must run before anything reads
 * index, because index, each level's back-link and each level's formattedName are derived there.
 * Opened flags live in ChaptersOpenedSaver, which Init creates, and the cloud value
 * LastOpenedChapter mirrors them. Finished opens the next chapter and then returns to chapter 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Chapter {
	[HideInInspector]
	public string name;
	public int index;
	public Sprite background;
	public string backgroundPath;
	public AudioClip music;
	public string musicPath;

	public List<Level> levels = new List<Level>();

	/// <summary>
	/// Cloud integer with default 1. Finished writes it, and Level.OnCloudLoadComplete raises it.
	/// </summary>
	public static readonly IValue<int> LastOpenedChapter = CloudWrapper.Impl.CloudInt("LastOpenedChapter", Pribetor.CloudOnce.PersistenceType.Highest, 1);
	public static VariableBoolSaver ChaptersOpenedSaver;
	public static List<Chapter> Chapters { get { return ScriptableObjectSingleton<ChaptersData>.Instance.Chapters; } }
	
	/// <summary>
	/// Finished sets this to the chapter it just opened; nothing shown here resets it.
	/// </summary>
	public static int NewlyOpened;

	public static void Init () {
		ChaptersOpenedSaver = new VariableBoolSaver("chapter_opened");
		Level.Init();
	}

	public static void PopulateAllAdditionalFields () {
		Chapters.ForEachX(ch => {
			ch.PopulateAdditionalFields();
		});
	}

	public void PopulateAdditionalFields () {
		// Position in the shared Chapters list. Level.PopulateAdditionalFields copies it into
		// formattedName, so it must be set before the loop below.
		index = Chapters.IndexOf(this);
		for (var i = 0; i < levels.Count; i++) {
			Level l = levels[i];
			// Null list entries are replaced with an empty Level, so every slot gets a chapter
			// back-link.
			if (l == null) {
				l = levels[i] = new Level();
			}
			l.chapter = this;
			l.PopulateAdditionalFields();
		}
	}

	public Level FirstLevel () {
		return levels[0];
	}

	public static void Start (int chapterIndex) {
		if (Chapters.IndexIsInRange(chapterIndex)) {
			Chapters[chapterIndex].FirstLevel().Start();
		} else {
			Debug.LogError("chapter index is out of range " + chapterIndex);
		}
	}

	public static void LoadMainChapter () {
		Start(0);
	}

	public void Finished () {
		var nextChapterIndex = index + 1;
		// Only the first completion opens the next chapter, saves the cloud value and sets
		// NewlyOpened; a replay just returns to the main chapter.
		if (!IsOpened( nextChapterIndex )) {
			openChapter(nextChapterIndex);
			Chapter.LastOpenedChapter.Value = nextChapterIndex;
			CloudWrapper.Save();
			NewlyOpened = nextChapterIndex;
		}
		LoadMainChapter();
	}

	static void openChapter (int nextChapterIndex) {
		ChaptersOpenedSaver.SetValue(nextChapterIndex, true);
	}

	public static bool IsOpened (int i) {
		// Chapter 1 always counts as open; any other chapter needs the saved flag or the debug
		// project setting.
		return i == 1 ||
			ChaptersOpenedSaver.GetValue(i, false) ||
				ProjectSettings.IsChapterOpened_DEBUG(i);
	}

	public static int? GetLastPlayedChapterIndex () {
		var level = Level.GetLastPlayedLevel();
		// Returns null when the last played level is the main level, as well as when nothing was
		// played.
		if (level != null && level != Level.MainLevel) {
			return level.chapter.index;
		}
		return null;
	}

	public static int GetLastOpenedChapterIndex () {
		// Returns the last index, in list order, for which IsOpened holds. Because chapter 1 is
		// always open, a list of two or more chapters always has a match.
		return Chapters.Select(chapter => chapter.index).Last(IsOpened);
	}

	public static int LastAvailableChapterIndex () {
		var ss = ServerSettings.Data;
		// Example: gateChapter 4, 2 keys and chaptersPerFriend 3 give 3 + 6 = 9; a platform limit
		// of 7 then lowers the result to 7.
		var lastChapterBasedOnServerKeys = ss.gateChapter - 1 + InvitationModel.KeysAvaliable.Value * ss.chaptersPerFriend;
		var max = Mathf.Min(lastChapterBasedOnServerKeys, PlatformSpecificServices.Impl.LastAvailableChapterLimit());
		return max;
	}

	public static IEnumerable<Level> GetAlLLevels () {
		return Chapters.SelectMany(ch => ch.levels);
	}

	public AudioClipData GetMusic() {
		if (musicPath.Any()) {
			return SoundSettings.GetMusicData(musicPath);
		} else {
			var music = ScriptableObjectSingleton<SoundSettings>.Instance.music;
			// Without a music path, the chapter index wraps over the music list: index 5 with 3
			// clips picks clip 2.
			var repeatedIndex = Mathf.Repeat(index, music.Count).RoundToInt();
			return music[repeatedIndex];
		}
	}

	public static void OpenChapters(int tillChapter) {
		// The range includes index 0 and tillChapter itself, so for 3 the chapters 0, 1, 2 and 3
		// are all flagged opened.
		for (var i = 0; i <= tillChapter; i++) {
			openChapter(i);
		}
	}
}
