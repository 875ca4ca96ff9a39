using System;
using System.Collections;
using System.IO;
using System.Linq;
using Translation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Rules of the game's framework and world parts that the jobs rest on, run in this process on
	/// the engine stand-in (one class, so its tests never run at the same time).
	/// </summary>
	public class FrameworkRulesTests
	{
		public FrameworkRulesTests()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = Play.NewProfile();
			// The loop walks up from the output folder to the drive root, and each ancestor that
			// holds Resources overwrites the last hit, so the highest such folder is the one kept.
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources")))
					EngineHost.ResourcesPath = Path.Combine(d.FullName, "Resources");
		}

		[Fact]
		public void RefRunsChangedAtOnceAndOnChangesOnly()
		{
			int stored = 1;
			var r = new Ref<int>(() => stored, v => stored = v);
			var changed = new System.Collections.Generic.List<int>();
			var passive = new System.Collections.Generic.List<int>();
			r.Changed += changed.Add;
			r.ChangedPassive += passive.Add;
			// Writing 1 over a stored 1 still raises Changed but not ChangedPassive, and the
			// change to 2 raises both, so changed ends as 1,2 and passive as 2 alone.
			r.Value = 1;
			r.Value = 2;
			Assert.Equal(new[] { 1, 2 }, changed);
			Assert.Equal(new[] { 2 }, passive);
		}

		[Fact]
		public void AnEditedOrCopiedPurchaseStateDoesNotUnlockTheFullVersion()
		{
			// With no saved state the flag reads false, and a plain "True" string stored under the
			// key must read false too.
			Assert.False(Products.GetFullVersionAvailable());
			PlayerPrefs.SetString("FullVersionAvailable", "True");
			Assert.False(Products.GetFullVersionAvailable());
			// A secured true of another key, copied over, does not decrypt under this key.
			PlayerPrefsSecured.SaveableBool("OtherFlag", false).Value = true;
			PlayerPrefs.SetString("FullVersionAvailable", PlayerPrefs.GetString("OtherFlag"));
			Assert.False(Products.GetFullVersionAvailable());
			// A secured int written and read back under its own key keeps its value (3 in, 3 out).
			var keys = PlayerPrefsSecured.SaveableInt("KeysForTest");
			keys.Value = 3;
			Assert.Equal(3, keys.Value);
		}

		[Fact]
		public void TranslatorFallsBackToTheFirstLanguageAndTheKeyAndRejectsOtherText()
		{
			Translator t = null;
			// Text with no delimited header is refused: the call returns false and leaves the ref
			// target null.
			Assert.False(Translator.FromCsvFile("bad", "just some text", ';', ref t));
			Assert.Null(t);
			const string csv = "key;en;ru\nversion;2.0;\nlanguage_name;English;Русский\ntranslators;;Anna\nyes;Yes;Да\nno;No;\n";
			Assert.True(Translator.FromCsvFile("good", csv, ';', ref t));
			t.LoadDictionary("ru");
			// After loading ru, "yes" has a Russian cell, "no" has an empty one and falls back to
			// English (the first language), and "missing" has no row, so the key itself comes
			// back.
			Assert.Equal(new[] { "Да", "No", "missing" }, new[] { t["yes"], t["no"], t["missing"] });
			Assert.Equal("2.0", t.version);
			Assert.Equal("Русский", t.GetLanguageName("ru"));
			// The translators row gives one entry per language column, and the entry is empty for
			// en.
			Assert.Equal(new[] { "", "Anna" }, t.translationHelpers);
		}

		/// <summary>
		/// Adds one per frame without end, so only stopping the task ends it; the one-element array
		/// lets the test read the count from outside.
		/// </summary>
		static IEnumerator Count(int[] counter)
		{
			while (true)
			{
				counter[0]++;
				yield return null;
			}
		}

		[Fact]
		public void ASceneTaskStopsWhenTheNextSceneLoadsAndAPlainOneGoesOn()
		{
			EngineHost.RegisterScene("a", () => new GameObject("in a"));
			EngineHost.RegisterScene("b", () => new GameObject("in b"));
			Application.LoadLevel("a");
			EngineHost.Step();
			int[] scene = { 0 }, plain = { 0 };
			// stopOnNewCoroutineStart ties this task to the current scene, so loading b must stop
			// it, while plainTask keeps counting across the load.
			var sceneTask = new Task(Count(scene), stopOnNewCoroutineStart: true);
			var plainTask = new Task(Count(plain));
			EngineHost.Run(0.2f);
			Application.LoadLevel("b");
			EngineHost.Run(0.2f);
			Assert.False(sceneTask.IsRunning());
			Assert.True(plainTask.IsRunning());
			// The plain counter ran through the second 0.2 s as well, so it has to lead the
			// stopped one by more than a few frames.
			Assert.True(plain[0] > scene[0] + 3);
			// Count never ends by itself, so the plain task is stopped by hand.
			plainTask.Stop();
		}

		[Fact]
		public void ACyclicPieceBoundedAboveZeroTurnsWithinItsBounds()
		{
			// Bounds one to three: a value at the lower bound stands there (a quarter turn).
			var rotor = new GameObject("rotor").AddComponent<Rotatable>();
			rotor.min = 1;
			rotor.max = 3;
			rotor.cyclic = true;
			EngineHost.Step();
			rotor.AddDampedDelta(1);
			// The third argument is the precision (two decimal places) of the angle comparison.
			Assert.Equal(90, rotor.GetAngleZ(), 2);
		}

		[Fact]
		public void AWalkerPlacedOnAWallStandsOnItAndAnEmptyBoundarySlotIsSkipped()
		{
			// The nav point sits under wall, which sits under block, and is turned -90° about z,
			// so its normal is not world up and the robot has to follow it.
			var wall = new GameObject("wall");
			wall.transform.parent = new GameObject("block").transform;
			var np = new GameObject("np").AddComponent<NavPoint>();
			np.transform.parent = wall.transform;
			np.transform.rotation = Quaternion.Euler(0, 0, -90);
			// A single null boundary slot, which GetSiblings must skip to give an empty result
			// instead of failing.
			np.Boundaries = new NavBoundary[1];
			np.InvisiblePoint = true;
			Assert.Empty(np.GetSiblings(null, true));
			np.BreakConnections();
			var robot = new GameObject("robot").AddComponent<Robot>();
			robot.SetToPointPosition(np, true);
			// The robot's up lies within 0.1 degrees of the point's normal.
			Assert.True(Vector3.Angle(robot.transform.up, np.Normal) < 0.1f);
		}

		static T Event<T>(string name) where T : ScriptableEvent
		{
			return new GameObject(name).AddComponent<T>();
		}

		[Fact]
		public void ASequenceRunsItsEventsInTurnHoldsInputAndFastForwardsToTheEnd()
		{
			var first = Event<Wait>("first");
			var second = Event<Wait>("second");
			first.delay = second.delay = 0.5f;
			var seq = Event<EventSequence>("sequence");
			seq.eventsAndDelays = new[] { first, second }.Select(e => new EventAndDelay(e, 0.5f)).ToList();
			seq.lockInput = true;
			var finished = 0;
			seq.Finished += () => finished++;
			var ends = new System.Collections.Generic.List<string>();
			first.Finished += () => ends.Add("first");
			second.Finished += () => ends.Add("second");
			seq.Execute();
			// 0.8 s lets first finish but not second, so the sequence is still running and
			// lockInput is still holding input.
			EngineHost.Run(0.8f);
			Assert.Equal(new[] { "first" }, ends);
			Assert.True(seq.IsRunning);
			Assert.False(GameController.inputEnabled);
			// FastForward completes every remaining event at once, ends the run, gives input back
			// and raises the sequence's Finished exactly once.
			seq.FastForward();
			Assert.True(first.Completed && second.Completed && seq.Completed);
			Assert.False(seq.IsRunning);
			Assert.True(GameController.inputEnabled);
			Assert.Equal(1, finished);
			// A disabled event ignores Execute.
			seq.eventEnabled = false;
			seq.Execute();
			Assert.True(seq.Completed);
		}
	}
}
