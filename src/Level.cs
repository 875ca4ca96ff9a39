/*
 * Describes one scene in a chapter and drives the level lifecycle. Start loads the scene behind a
 * fade; the static OnStart then arms the level and records it as last played; Finished marks it
 * completed and starts the next level or finishes the chapter. The static currentLevel and
 * isStarting are shared by all levels, and isStarting blocks a second Start until the post-load
 * input delay ends. The last played level name is kept both locally and in the cloud, and the
 * cloud copy is used once OnCloudLoadComplete has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System;
using SoundCategory = SoundController.SoundCategory;
using System.Linq;

[Serializable]
public class StoryData {
	public int firstStoryIndex;
	/// <summary>
	/// Both lists start with one entry: WalkerType.None and an empty line.
	/// </summary>
	public List<WalkerType> characters = new List<WalkerType> { 
		WalkerType.None
	};
	public List<string> story = new List<string> {
		string.Empty
	};
}

[Serializable]
public class Level {
	/// <summary>
	/// Not serialized; Chapter.PopulateAdditionalFields restores this back-link.
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public Chapter chapter;
	public int index;
	public string formattedName;
	public string sceneName;
	public Object scene;

	public const string StorySceneName = "story scene";
	public const string RocketSceneName = "rocket scene";
	public StoryData storyData = new StoryData();
	
	[HideInInspector]
	public bool editing;

	public static List<Level> Levels = new List<Level>();

	public static readonly Ref<string> LastPlayedLocal = PlayerPrefsX.SaveableString("last_played", string.Empty);
	public static readonly IValue<string> LastPlayedCloud = CloudWrapper.Impl.CloudString("last_played", Pribetor.CloudOnce.PersistenceType.Latest, string.Empty);

	static bool cloudLoadCompleted = false;

	public static VariableBoolSaver completedStateSaver;
	
	public static Level MainLevel { get { return Chapter.Chapters[0].FirstLevel(); } }
	public static string MainLevelName { get { return MainLevel.formattedName; } }
	
	public static event Action<Level> SceneChanged = a => {};
	
	public static Level currentLevel {
		get; private set;
	}

	public void PopulateAdditionalFields () {
		if (scene) {
			sceneName = scene.name;
		}
		if (chapter != null) {
			index = chapter.levels.IndexOf( this );
			// Needs chapter.index set first. Chapter 3, level 2 and scene "forest" give
			// "03.2.forest".
			formattedName = chapter.index.ToString("D2") + '.' + index + '.' + sceneName;
		}
	}

	public string GetStoryLabel () {
		// Null lines are skipped and line breaks become spaces: "Hi", a newline and "there", then
		// null, then "!" join to "Hi there!".
		var storyLabel = string.Concat(storyData.story.Where(str => str != null).SelectMany( str => str));
		storyLabel = storyLabel.Replace("\n", " ");
		return storyLabel;
	}

	public static void Init () {
		// Outside play mode completedStateSaver stays null, so IsCompleted must not be called
		// then.
		if (!Application.isPlaying) {
			return;
		}
		
		completedStateSaver = new VariableBoolSaver("level_completed");
	}

	static readonly string[] splashLevelNames = { "splash", "splash iap warning" };

	static bool isSplash (string loadedLevelName) {
		return splashLevelNames.ContainsX( loadedLevelName );
	}

	static void onSceneChanged () {
		if (currentLevel != null) {
			SceneChanged(currentLevel);
		}
	}

	public void Start () {
		// isStarting stays true until onStart's delayed callback runs, so a Start during a load or
		// during the input delay is dropped.
		if (isStarting) {
			Debug.LogWarning("ALREADY STARTING");
			return;
		}
		if (currentLevel != this) {
			// Set before loading so that onSceneChanged and OnStart see the new level.
			currentLevel = this;
			isStarting = true;
			new Task(LoadLevelCor(sceneName), false, true);
		}
		else {
			Debug.Log("already on this level " + formattedName);
		}
	}

	static System.Collections.IEnumerator LoadLevelCor (string sceneName) {
		// Fade
		if (Singleton<ResourceManager>.HasInstance()) {
			var fade = Singleton<ResourceManager>.Instance.Fade;
			if (fade) {
				fade.Execute(null);
				while (fade.IsRunning) {
					yield return null;
				}				
			} else {
				Debug.LogError("no fade");
			}
		}

		Application.LoadLevel(sceneName);
		Resources.UnloadUnusedAssets();
		onSceneChanged();
	}
	
	public static bool isStarting { get; private set; }
	
	public static void OnCloudLoadComplete () {
		cloudLoadCompleted = true;
		var chapter = Chapter.LastOpenedChapter.Value;
		Chapter.OpenChapters(chapter);
		var cloudChapter = Chapter.GetLastOpenedChapterIndex();
		if (cloudChapter > chapter) {
			Chapter.LastOpenedChapter.Value = cloudChapter;
			CloudWrapper.Save();
		}
		// Jumps to the last played level only when the player is on a different level that started
		// under 5 seconds ago. isStarting is cleared so Start does not reject the call.
		if (currentLevel != null && currentLevel.formattedName != getLastPlayedLevelFormattedName() && currentLevel.timeFromStart() < 5) {
			var level = GetLastPlayedLevel();
			if (level != null) {
				Debug.Log("---- STARTING LAST PLAYED LEVEL AFTER CLOUD LOAD ----");
				isStarting = false;
				level.Start();
			}
		}
	}
	
	public static void OnStart () {
		if (currentLevel != null) {
			currentLevel.onStart();
		}
	}
	
	private void onStart () {
		setInput(false);
		// Input stays off for levelFinishDelay; clearing isStarting here is what allows the next
		// Start.
		Task.DoDelayed(ScriptableObjectSingleton<ProjectSettings>.Instance.levelFinishDelay, () => {
			isStarting = false;
			setInput(true);
		}, shouldPause: false);
		
		if ( IsCompleted()  &&  ! IsMainOrStory() ) {
			GaWrapper.LevelReplay(this);
		}
		
		if ( ! isSplash( formattedName ) ) {
			setLastPlayedLevel();
		}

		// A positive startedTime arms finished. finished resets it to -1, so a second call does
		// nothing.
		startedTime = Time.time;
	}

	private void setLastPlayedLevel () {
		LastPlayedLocal.Value = formattedName;
		// The cloud copy is written only after the cloud load completes; before that, only the
		// local value changes.
		if (cloudLoadCompleted) {
			LastPlayedCloud.Value = formattedName;
			CloudWrapper.Save();
		}
	}

	static string getLastPlayedLevelFormattedName () {
		return cloudLoadCompleted ? LastPlayedCloud.Value : LastPlayedLocal.Value;
	}
	
	static void setInput (bool inputActive) {
		GameController.SetInput(inputActive, currentLevel);
	}
	
	public static void Finished () {
		if (currentLevel != null) {
			currentLevel.finished();
		}
		else {
			Debug.LogError("currentLevel == null");
		}
	}
	
	float startedTime = -1;
	
	public void finished () {
		if (startedTime > 0) {
			if (!IsCompleted () || ProjectSettings.DebugMode) {
				if (!IsMainOrStory()) {
					GaWrapper.LevelCompletedFirstTime(this, timeFromStart ());
				}
			}
			startedTime = -1;
			completedStateSaver.SetValue(formattedName, true);
			setInput( false); 
			// Story scenes advance at once; other levels wait levelFinishDelay with input off.
			var delay = currentLevel.sceneName == StorySceneName ? 0 : ScriptableObjectSingleton<ProjectSettings>.Instance.levelFinishDelay;
			Task.DoDelayed(delay, () => {
				var lev = chapter.levels;
				// The last level finishes the chapter, which returns to the main chapter;
				// otherwise the next level in the list starts.
				if (this == lev.Last()) {
					chapter.Finished();
				}
				else {
					lev[index + 1].Start();
				}
				InvitationModel.ReportIfRewardChapterCompleted ();
			}, shouldPause: false);
		}
	}
	
	int timeFromStart () {
		// Whole seconds since onStart, clamped so it is never negative.
		return Mathf.Clamp((Time.time - startedTime).RoundToInt(), 0, int.MaxValue);
	}

	static readonly string[] storyScenes = { StorySceneName, RocketSceneName };

	public bool IsStoryLevel () {
		return storyScenes.Contains(sceneName);
	}
	
	public bool IsMainOrStory () {
		return this == MainLevel || IsStoryLevel();
	}

	public bool IsLoading () {
		// True when the loaded scene is build index 0.
		return Application.loadedLevel == 0;
	}

	public static bool IsCurrentMainOrStoryOrLoading () {
		var cl = currentLevel;
		return cl != null && (cl.IsMainOrStory() || cl.IsLoading());
	}

	public bool IsCompleted () {
		return completedStateSaver.GetValue(formattedName);
	}

	public static void LoadLastPlayedLevel () {
		var level = GetLastPlayedLevel();
		if (level != null) {
			level.Start();
		} else {
			// With no recorded name, or one that matches no level, starts chapter index 1 at its
			// first level.
			Chapter.Start(1);
		}
	}

	public static Level GetLastPlayedLevel () {
		var lastPlayedLevelFormattedName = getLastPlayedLevelFormattedName();
		if ( ! lastPlayedLevelFormattedName.IsNullOrEmpty() ) {
			Level level = getLevel(l => l.formattedName == lastPlayedLevelFormattedName);
			if (level != null) {
				return level;
			}		
		}
		return null;
	}

	static Level getLevel (Func<Level, bool> predicate) {
		return Chapter.GetAlLLevels().FirstOrDefault(predicate);
	}
	
	public static void OnApplicationQuit () {
		reportLevelQuit();
	}
	
	public static void QuitToMainLevel () {
		reportLevelQuit();
		Chapter.LoadMainChapter();
	}
	
	static void reportLevelQuit () {
		if (currentLevel != null) {
			// On the main level it reports the active window name, or "NONE" if there is none;
			// elsewhere only levels not yet completed are reported.
			if (currentLevel.formattedName == MainLevelName) {
				var prevWin = "NONE";
				var win = Window.ActiveWindow;
				if (win) {
					prevWin = win.name;
				}
				GaWrapper.StringParameter( "Quit", "MainLevel", prevWin );
			}
			else if ( ! currentLevel.IsCompleted() ) {
				GaWrapper.LevelQuit( currentLevel );
			}
		}
	}

	public static void Load () {
		Debug.LogError("Level.Load() is obsolete!");
	}
	
	public static void OpenNext () {
		Debug.LogError("Level.OpenNext() is obsolete!");
	}
}
