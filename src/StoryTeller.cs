/*
 * Plays a level's story pages one at a time and waits for a tap between them. PrepareExecution
 * takes storyData from Level.currentLevel and may hook Level.Finished to Finished.
 * ContinuousExecution shows the first page, then for each later page runs the fader, swaps the
 * text and the shown character, and runs the fader back. Tap attractors appear after a delay
 * whenever a tap is awaited. At the end the attractors hide and an AlphaAnimator on this object,
 * if any, is run and awaited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;
using UnityEngine.UI;

public class StoryTeller : ScriptableEvent {
	public GameObject textGo;
	public ScriptableEvent fader;
	public float delayBetween;
	
	public GameObject robotHolder, cassetteHolder, bytePeopleHolder, byteDeadHolder;
	
	[SerializeField]
	private Text textComp;
	
	[HideInInspector]
	public StoryData storyData;
	
	public float attractorsDelay = 1;
	public ScriptableEvent[] tapAttractors;
	
	private Task showAttractorsTask;

	public bool finishLevel = true;
	
	/// <summary>
	/// Static, so it is shared by every StoryTeller. Update polls it each frame and unlocks an
	/// achievement when it reports done.
	/// </summary>
	private static readonly MultipleClick impatienceCondition = new MultipleClick(5, 0.2f);
	
	/// <summary>
	/// Keys are story indices, the number before the colon in a story entry. setStoryText unlocks
	/// the mapped achievement whenever that index is set.
	/// </summary>
	private static readonly Dictionary<int, String> storyAchievements = new Dictionary<int, string> {
		{7, "MeetBitePeople"},
		{8, "MeetCassette"},
		{32, "SaveBitePeople"},
	};

	protected void Awake() {
		// Each present holder starts active. setStory later keeps only the one matching the page's
		// character.
		new [] {robotHolder, cassetteHolder, bytePeopleHolder, byteDeadHolder}.ForEachX(h=> {
			if (h) {
				h.SetActive(true);
			}
		});
	}

	protected void Update() {
		if (impatienceCondition.Done()) {
			CloudWrapper.Impl.UnlockAchievement("Impatient");
		}
	}
	
	protected override bool doFastForwardOnStartFromCompleted() {
		return false;
	}
	
	protected override bool PrepareExecution() {
		var level = Level.currentLevel;
		if (level) {
			storyData = level.storyData;
			if (finishLevel) {
				Finished += Level.Finished;
			}
			return true;
		}
		Debug.LogError("current level was null on story scene");
		return false;
	}
	
	/// <summary>
	/// Reading this has side effects: a distinct tap unlocks FirstTap on every read that sees one.
	/// The back button also counts as a tap.
	/// </summary>
	private bool tapped {
		get {
			var tapped = Utils.DistinctTap();
			if (tapped) {
				CloudWrapper.Impl.UnlockAchievement("FirstTap");
			}
			return tapped || Window.BackButtonPressed();
		}
	}
	
	protected override IEnumerable ContinuousExecution(object parameter) {
		var length = storyData.story.Count;
		// An empty story logs with the level name, or a placeholder if there is no level, and ends
		// at once.
		if (length == 0) {
		    var level = Level.currentLevel;
		    var levelName = level == null ? "[NULL LEVEL]" : level.formattedName;
			Debug.LogError("no texts on scene " + levelName, this);
			yield break;
		}
		setStory(storyData, 0);
		// The first attractors appear after this second plus attractorsDelay, which is 2 seconds
		// with the default delay.
		yield return new WaitForSeconds(1);
		showAttractors();
		while (!tapped) {
			yield return null;
		}
		if (length > 1) {
			for (var i = 1; i < length; i++) {
				// Setting the fader Completed and waiting out its run comes before the text swap.
				// Setting it back to false and waiting again comes before the next tap is awaited.
				fader.Completed = true;
				while (fader.IsRunning) {
					yield return null;
				}
				hideAttractors();
				setStory(storyData, i);
				yield return new WaitForSeconds(delayBetween);
				fader.Completed = false;
				while (fader.IsRunning) {
					yield return null;
				}
				showAttractors();
				while (!tapped) {
					yield return null;
				}
			}
		}
		hideAttractors();
		// The closing animation is optional and is awaited only when present.
		var alphaAnimator = GetComponent<AlphaAnimator>();
		if (alphaAnimator) {
			alphaAnimator.Execute(this);
			while (alphaAnimator.IsRunning) {
				yield return null;
			}
		}
	}
	
	private void showAttractors() {
		// An attractor task that is already pending or running is not started again, so repeated
		// calls don't stack.
		if (!showAttractorsTask.IsRunning()) {
			showAttractorsTask = new Task(showAttractorsCor());
		}
	}

	private void hideAttractors() {
		// Hiding cancels the pending delay as well as stopping each attractor.
		showAttractorsTask.StopIfRunning();
		tapAttractors.ForEachX(a=>a.Stop());
	}
	
	private IEnumerator showAttractorsCor() {
		yield return new WaitForSeconds(attractorsDelay);
		tapAttractors.ForEachX(a => {
			a.Execute();
		});
	}
	
	public void setStory(StoryData data, int i) {
		var story = data.story;
		// Out-of-range indices are ignored.
		if (!story.IndexIsInRange(i)) {
			return;
		}
		// Character holders change only when the text actually changed. The character comes from
		// data.characters at the same index as the story entry.
		if (setStoryText(getStoryIndex(story[i]))) {
			var charType = data.characters[i];
			if (robotHolder) {
				robotHolder.SetActive(charType == WalkerType.Robot);
			}
			if (cassetteHolder) {
				cassetteHolder.SetActive(charType == WalkerType.Cassette);
			}
			if (bytePeopleHolder) {
				bytePeopleHolder.SetActive(charType == WalkerType.Zen);
			}
			if (byteDeadHolder) {
				byteDeadHolder.SetActive(charType == WalkerType.ByteDead);
			}
		}
	}
	
	/// <summary>
	/// Parses the integer before the first colon. For example "7:..." gives 7, which unlocks
	/// MeetBitePeople. Text with no colon or no number logs and gives -1.
	/// </summary>
	public static int getStoryIndex(string s) {
		var index = s.IndexOf(":", StringComparison.Ordinal);
		if (index != -1 && int.TryParse(s.Substring(0, index), out index)) {
			return index;
		}
		Debug.LogError("STORY INDEX NOT FOUND: " + s);
		return -1;
	}
	
	public bool setStoryText(int index) {
		String achievementName;
		if (storyAchievements.TryGetValue(index, out achievementName)) {
			CloudWrapper.Impl.UnlockAchievement(achievementName);
		}
		var txt = getStoryText(index);
		// Returns true only when the text differs from what is shown. The achievement check above
		// runs either way.
		if (textComp.text != txt) {
			textComp.text = txt;
			textComp.SetDirty();
			return true;
		}
		return false;
	}

	public static String getStoryText(int index) {
		// Looks up the localization key "Story_" plus the index, such as Story_7, passing the
		// storyLineLength from ProjectSettings.
		return Loc.Trans("Story_" + index, ScriptableObjectSingleton<ProjectSettings>.Instance.storyLineLength);
	}
}
