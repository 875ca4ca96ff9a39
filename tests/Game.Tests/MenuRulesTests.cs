/*
 * Checks the menu rules by feeding command scripts to Play.Run, which starts the program in a
 * fresh process, and asserting on the printed output. Tests that need state across runs pass one
 * profile folder to two runs, so saved preferences carry from the first to the second. Windows,
 * ToMain and ToMenu come from MenuJobsTests through the static using.
 */
using System.Linq;
using Xunit;
using static Game.Tests.MenuJobsTests;

namespace Game.Tests
{
	/// <summary>The rules the menu jobs rest on: back-button permissions, prompts' conditions, saved choices.</summary>
	public class MenuRulesTests
	{
		[Fact]
		public void BackButton_FollowsEachWindowsPermission()
		{
			// A two-button message closes with back only when allowed (quit: yes; return to main world: no);
			// the loading window never.
			var o = Play.Run("wait 5\ntap 5 5\nclick Main World\nback\nstate\nclick No\nwait 1\nstate\n"
				+ "click Main World\nclick Yes\nwait 4\nclick Menu\nwait 1\nclick Quit\nback\nwait 1\nstate\nclick YouTube\nback\nstate\n");
			Assert.Equal(new[] { "Modal", "Level Menu", "Main Menu", "Loading" }, Windows(o));
		}

		[Fact]
		public void RateUsAndNewVersion_NotShownBeforeTheDelayOrWhenUpToDate()
		{
			var o = Play.Run(ToMain + "wait 10\nstate\n");
			Assert.Equal("Main Menu Button", Windows(o).Last());
			Assert.DoesNotContain("Opened:Rate Us", o);
			Assert.DoesNotContain("new version", o);
		}

		[Fact]
		public void Feedback_SendNeedsFourCharactersAndTheFieldIsClearedOnOpen()
		{
			var o = Play.Run(ToMenu + "click Feedback Button\nwait 1\ntype Feedback Input abc\nclick Send Feedback\n"
				+ "type Feedback Input abcd\nclick Send Feedback\nwait 2\nstate\nclick Feedback Button\nwait 1\nclick Send Feedback\n");
			// "abc" has three characters, so its click finds no clickable button; reopening clears
			// the field, so the last click fails too, giving exactly two errors.
			Assert.Equal(2, Play.Lines(o, "error: no clickable Send Feedback").Length);
			Assert.Equal(new[] { "Main Menu" }, Windows(o));
		}

		[Fact]
		public void Localization_DeviceLanguageIsMatchedOnlyOnTheFirstRun()
		{
			var profile = Play.NewProfile();
			var o = Play.Run(ToMenu + "state\n", profile, "German");
			Assert.Contains("no matched lang", Play.Lines(o, "[Log] "));
			Assert.Contains("Settings", Play.Lines(o, "label: "));

			// Same profile, another device language: the label stays "Settings", so the first
			// run's match is kept.
			var again = Play.Run("click Menu\nwait 1\nstate\n", profile, "Russian");
			Assert.Contains("Settings", Play.Lines(again, "label: "));
		}

		[Fact]
		public void PauseSoundToggle_SwitchesSoundAndMusicOffAndIsSaved()
		{
			var o = Play.Run("wait 5\ntap 5 5\nclick Sound\nstate\nclick Main World\nclick Yes\nwait 4\nstate\n");
			// The later state, after loading the main world, lists both sound and music off.
			Assert.Equal(new[] { "Sound off", "Sound off", "Music off", "Save Battery off" }, Play.Lines(o, "toggle: "));
		}

		[Fact]
		public void IapWarning_SavedChoiceShowsItAgainOnTheNextRun()
		{
			var profile = Play.NewProfile();
			Play.Run("wait 5\ntap 5 5\n", profile);
			// Same profile again: exactly one Iap Warning screen line must appear.
			var again = Play.Run("wait 5\ntapat Iap Warning\n", profile);
			Assert.Single(Play.Lines(again, "screen: Iap Warning"));
		}
	}
}
