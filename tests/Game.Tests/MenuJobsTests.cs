/*
 * Plays the built game through Play.Run with scripted commands (wait, tap, tapat, click, type,
 * back, state, quit) and checks what it prints. Each check picks out window names, labels,
 * toggles, opened URLs or log lines by their prefix, using Play.Lines or Play.Last. ToMain and
 * ToMenu are shared script openings that take a fresh run to the main world and then into its
 * menu. A test that checks what persists runs twice on one profile from Play.NewProfile. The last
 * test instead calls WP8Helpers directly in this process.
 */
using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menu jobs, each played through the start program.</summary>
	public class MenuJobsTests
	{
		/// <summary>Closes the IAP warning, then the level's Main World button and its Yes: the main world.</summary>
		internal const string ToMain = "wait 5\ntap 5 5\nclick Main World\nclick Modal Button 1\nwait 4\n";
		internal const string ToMenu = ToMain + "click Menu\nwait 1\n";

		/// <summary>
		/// The text after each "window: " line of the output, for checking which windows the state
		/// commands found and in what order.
		/// </summary>
		internal static string[] Windows(string o) { return Play.Lines(o, "window: "); }

		[Fact]
		public void Localization_MatchesDeviceSwitchesShapesArabicAndCreditsTranslators()
		{
			var o = Play.Run(ToMenu + "state\nclick Languages Button\nwait 1\nclick English\nwait 2\nstate\n"
				+ "click Languages Close\nwait 1\nclick Credits Button\nwait 1\nstate\n", lang: "Russian");
			var labels = Play.Lines(o, "label: ");
			// The menu label comes out in Russian from the first state, taken before English is
			// picked, and the English help label after the switch.
			Assert.Contains("Настройки", labels);
			Assert.Contains("Help with translation", labels);
			var credits = Play.Last(o, "label: A game by");
			Assert.Contains("Анна Смирнова", credits);
			// "Translation:" occurs exactly once in the credits, so the translators are listed
			// under a single heading.
			Assert.Single(credits.Split("Translation:").Skip(1));

			var ar = Play.Run(ToMenu + "state\n", lang: "Arabic");
			// Characters in the Arabic presentation forms range (U+FE70 to U+FEFF) show that the
			// label was shaped into joined glyphs before display.
			Assert.Contains(Play.Lines(ar, "label: "), l => l.Any(c => c >= '\uFE70' && c <= '\uFEFF'));
		}

		[Fact]
		public void Windows_StackReplaceBackModalQueueAndLoadingAntispam()
		{
			var o = Play.Run(ToMenu + "click Settings Button\nwait 1\nstate\nback\nwait 1\nstate\nback\nwait 1\nstate\nback\nwait 1\nstate\n"
				+ "click Invite Friends Button\nwait 2\nstate\nclick Share\nwait 1\nstate\nback\nwait 1\nstate\n"
				+ "click YouTube\nclick YouTube\nstate\nwait 2.5\nstate\n");
			// Read as the script runs: back from Settings goes to Main Menu, a second back leaves
			// only the menu button, and a third opens the menu again. Invite shows Self Code,
			// Share replaces it with Invite Friends, and back returns to the menu. Two quick
			// YouTube clicks show Loading, which gives way to the menu again.
			Assert.Equal(new[] { "Settings", "Main Menu", "Main Menu Button", "Main Menu", "Self Code", "Invite Friends", "Main Menu", "Loading", "Main Menu" }, Windows(o));
			// The second YouTube click, made while Loading is up, opens no second URL.
			Assert.Single(Play.Lines(o, "OpenURL: "));

			// Rate Us opens over the new-version message; the review thanks waits behind that message.
			var q = Play.Run("wait 5\ntap 5 5\nwait 6\nclick Main World\nclick Modal Button 1\nwait 4\nclick Rate\nwait 3\nstate\nclick Later\nwait 1\nstate\n",
				null, "English", "--server-version", "9.9.9.9");
			// Both labels must appear, and in this order, with the thank-you after the version
			// message; q is printed if the check fails.
			Assert.True(new[] { "A new version is available", "Thank you for your review!" }.SequenceEqual(
				Play.Lines(q, "label: ").Where(l => l.StartsWith("A new") || l.StartsWith("Thank"))), q);
		}

		[Fact]
		public void MainMenu_LinksAchievementsAndQuitAfterYes()
		{
			var o = Play.Run(ToMenu + "click YouTube\nwait 3\nclick Twitter\nwait 3\nclick Facebook\nwait 3\nclick Achievements\nwait 3\n"
				+ "click Quit\nwait 1\nstate\nclick Yes\nstate\n");
			// One https URL for each of YouTube, Twitter and Facebook.
			Assert.Equal(3, Play.Lines(o, "OpenURL: https://").Length);
			Assert.Contains("Cloud: signed in as the local player", Play.Lines(o, "[Log] "));
			Assert.Contains("Achievement FirstTap: locked", Play.Lines(o, "[Log] "));
			Assert.Contains("Do you really want to quit?", Play.Lines(o, "label: "));
			// Each command is echoed after "> ", and no state echo follows click Yes, so the game
			// quit before the last state command ran.
			Assert.DoesNotContain("> state", o.Substring(o.IndexOf("> click Yes")));
		}

		[Fact]
		public void Settings_TogglesSavedVersionLabelAndRestore()
		{
			var profile = Play.NewProfile();
			var o = Play.Run(ToMenu + "click Settings Button\nwait 1\nclick Sound\nclick Save Battery\nclick Restore Purchases\nstate\nwait 3\nstate\n", profile);
			// Restore Purchases puts up Loading, and three seconds later Settings is back.
			Assert.Equal(new[] { "Loading", "Settings" }, Windows(o));
			Assert.Contains("Version: 0.0.0.0/1.0.0.1", Play.Lines(o, "label: "));

			var again = Play.Run("wait 2\nstate\n", profile);
			// The second run on the same profile finds Sound and Save Battery flipped by the first
			// run's clicks and Music as it was.
			Assert.Equal(new[] { "Sound off", "Music on", "Save Battery on" }, Play.Lines(again, "toggle: "));
		}

		[Fact]
		public void FullVersion_PriceShownPurchaseAnswersUnpaid()
		{
			// The script picks success in the purchase result choice, and the checks below still
			// expect the failure message, an unchanged Restore label and no fulfilment in the
			// output.
			var o = Play.Run(ToMenu + "click Full Version Button\nwait 1\nstate\nclick Buy\nwait 2\nstate\nclick success\nwait 1\nstate\n"
				+ "click OK\nwait 1\nclick Full Version Close\nwait 1\nclick Settings Button\nwait 1\nstate\n");
			var labels = Play.Lines(o, "label: ");
			Assert.Contains("$ 2.99", labels);
			Assert.Contains("select result", labels);
			Assert.Contains("The purchase failed", labels);
			Assert.Equal("Settings", Windows(o).Last());
			Assert.Equal("Restore purchases", labels.Last(l => l.StartsWith("Restore")));
			Assert.DoesNotContain("FULFILLING", o);
		}

		[Fact]
		public void RateUsAfterDelayAndNewVersionPrompt()
		{
			var o = Play.Run("wait 5\ntap 5 5\nwait 6\nclick Main World\nclick Modal Button 1\nwait 4\nstate\nclick Rate\nwait 3\nstate\n");
			// Rate Us opens on its own after the wait; after Rate it is replaced by a Modal
			// thanking for the review, and the store URL is opened once.
			Assert.Equal(new[] { "Rate Us", "Modal" }, Windows(o));
			Assert.Contains("Thank you for your review!", Play.Lines(o, "label: "));
			Assert.Single(Play.Lines(o, "OpenURL: https://play.google.com/"));

			var v = Play.Run(ToMain + "state\nclick Update\n", null, "English", "--server-version", "9.9.9.9");
			Assert.Contains("A new version is available", Play.Lines(v, "label: "));
			Assert.Single(Play.Lines(v, "OpenURL: https://play.google.com/"));
		}

		[Fact]
		public void Feedback_SentClosesTheWindowAnErrorShowsInTheModal()
		{
			var profile = Play.NewProfile();
			// Shared by both runs: opens the feedback window, types a message, sends it and dumps
			// the state two seconds later.
			const string send = "click Feedback Button\nwait 1\ntype Feedback Input Nice game, thanks\nclick Send Feedback\nwait 2\nstate\n";
			var o = Play.Run(ToMenu + send, profile);
			Assert.Equal("Main Menu", Windows(o).Last());
			// The first run sends without a logged request failure and ends back on the menu.
			Assert.DoesNotContain("sendRequest failed", o);

			// A new server run does not know this profile's user: the server's error is shown.
			var e = Play.Run("click Menu\nwait 1\n" + send, profile);
			Assert.Equal("Modal", Windows(e).Last());
			Assert.Contains("User does not exist", Play.Lines(e, "label: "));
		}

		[Fact]
		public void IapWarning_ShownOverTheFirstLevelClosedByTheFirstTapOnce()
		{
			// tapat on the warning is tried three times: before the first tap, after it, and in
			// the main world.
			var o = Play.Run("wait 5\ntapat Iap Warning\ntap 5 5\nwait 2\ntapat Iap Warning\nclick Main World\nclick Modal Button 1\nwait 6\ntapat Iap Warning\n");
			Assert.Single(Play.Lines(o, "screen: Iap Warning"));
			// Only the first try finds the warning; the other two report no active object.
			Assert.Equal(2, Play.Lines(o, "error: no active object Iap Warning").Length);
		}

		[Fact]
		public void Analytics_LevelWindowAndButtonReportsSubmittedOnQuit()
		{
			var o = Play.Run(ToMenu + "click YouTube\nwait 3\nquit\n");
			// GA design events logged after the quit command; they must account for every GA log
			// line in the output, so none were reported before quit.
			var ga = Play.Lines(o.Substring(o.IndexOf("> quit")), "[Log] GA design: ");
			Assert.Contains("Level:Quit:Level01.0.1-1", ga);
			Assert.Contains("Window:Opened:Main Menu", ga);
			Assert.Contains("Social:ButtonPressed:YouTube", ga);
			Assert.Equal(ga.Length, Play.Lines(o, "[Log] GA ").Length);
		}

		[Fact]
		public void WP8Helpers_HandsWorkToTheRegisteredMarshaller()
		{
			Action queued = null;
			bool ran = false;
			// The registered action receives the work instead of running it, so ran stays false
			// until the test calls queued.
			WP8Helpers.Init(a => queued = a);
			WP8Helpers.InvokeOnUIThread(() => ran = true);
			Assert.False(ran);
			queued();
			Assert.True(ran);

			// Without a marshaller the work is dropped with an error.
			var errors = new System.Collections.Generic.List<string>();
			Action<string, UnityEngine.LogType> log = (m, t) => { if (m.Contains("invokeOnUiThreadAction")) errors.Add(m); };
			UnityEngine.EngineHost.Logged += log;
			ran = false;
			// With no marshaller set, the work never runs and exactly one error naming
			// invokeOnUiThreadAction is logged; the handler is removed before the asserts.
			WP8Helpers.Init(null);
			WP8Helpers.InvokeOnUIThread(() => ran = true);
			UnityEngine.EngineHost.Logged -= log;
			Assert.False(ran);
			Assert.Single(errors);
		}
	}
}
