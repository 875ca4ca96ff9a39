using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The world's jobs, each played through the start program.</summary>
	public class WorldJobsTests
	{
		// Splash and init; the first tap closes the IAP warning over the first level.
		internal const string Start = "wait 5\ntap 5 5\nwait 2\n";
		// 1-1: a quarter turn of the rotor brings "3" between "2" and the goal.
		internal const string Level1 = "drag np 3 150 0\nwait 1\ntapat np goal\nwait 8\n";
		// 1-2: two quarter turns.
		const string Level2 = "drag np 3 150 0\nwait 1\ndrag np 3 0 -51\nwait 1\ntapat np goal\nwait 8\n";
		// The story scene: four pages, a tap each.
		const string Story = "wait 2\ntap 640 360\nwait 3\nstate\ntap 640 360\nwait 3\nstate\ntap 640 360\nwait 3\nstate\ntap 640 360\nwait 1\n";
		internal const string Chapter1 = Start + Level1 + Level2 + Story;
		// In the main world after chapter 1: the rate-us window closed, the robot walks into door 2.
		internal const string IntoDoor2 = "wait 6\nclick Later\nwait 1\ntapat np hall 2\nwait 3\ntapat np door 2\nwait 6\n";
		// 2-1 or 2-2: the slider brings "2" into the gap before the goal.
		const string Slide = "drag np 2 -51 25\nwait 1\ntapat np goal\nwait 8\n";

		[Fact]
		public void LaunchStartsChapterOneOrResumesTheLastPlayedLevel()
		{
			var profile = Play.NewProfile();
			var first = Play.Run("state\n" + Start + Level1 + "state\n", profile);
			Assert.Contains("[Log] Cloud: signed in as the local player", first);
			Assert.Equal("01.0.1-1 1-1", Play.Lines(first, "level: ")[0]);
			Assert.Equal("01.1.1-2 1-2", Play.Last(first, "level: "));
			var second = Play.Run("wait 3\nstate\n", profile);
			Assert.Equal("1-2", Play.Last(second, "scene: "));
		}

		[Fact]
		public void MainWorldOpensDoorsAndItsDoorsLeadIntoChapters()
		{
			var profile = Play.NewProfile();
			var o = Play.Run(Chapter1 + "state\nwait 5\nstate\n" + IntoDoor2 + "state\n" + Slide + Slide
				+ "wait 2\nstate\ntapat np hall 3\nwait 3\ntapat np door 3\nwait 4\nstate\n", profile);
			var scenes = Play.Lines(o, "scene: ");
			var world = Play.Lines(o, "world: ");
			var walkers = Play.Lines(o, "walker: Robot at ");
			// Back from chapter 1: the robot comes out of door 1 to its hall, then door 2 opens.
			Assert.Equal(new[] { "main", "main", "2-1", "main", "main" }, scenes.Skip(3).ToArray());
			Assert.StartsWith("doors open 1;", world[3]);
			Assert.StartsWith("doors open 1 2;", world[4]);
			Assert.Equal("np hall 1", walkers[1]);
			// Back from chapter 2: out of door 2; door 3 is past the free chapters.
			Assert.Equal("np hall 2", walkers[3]);
			Assert.Equal("np door 3", walkers[4]);
			Assert.Equal("Get Full Version", Play.Last(o, "window: "));
			// The next run sees the doors of chapters 1 to 3 open and the robot on door 2.
			var again = Play.Run("wait 5\nstate\n", profile);
			Assert.Equal("main", Play.Last(again, "scene: "));
			Assert.StartsWith("doors open 1 2 3;", Play.Last(again, "world: "));
			Assert.Equal("np door 2", Play.Last(again, "walker: Robot at "));
		}

		[Fact]
		public void TapWalksOverPhysicalAndVisualLinksAndMarksAnUnreachableTap()
		{
			// "4" touches "2" only on screen: the robot goes 1, 2, then over the illusion to 4.
			var o = Play.Run(Start + "tapat np 4\nwait 5\nstate\ntapat np goal\nwait 3\nstate\n");
			var walkers = Play.Lines(o, "walker: Robot at ");
			Assert.Equal(new[] { "np 4", "np 4" }, walkers);
			var world = Play.Lines(o, "world: ");
			Assert.Contains("tap inner at -0.22 1.1 -2.22", world[0]);
			Assert.Contains("tap unreachable at 3 0.1 0", world[1]);
			Assert.Equal("1-1", Play.Last(o, "scene: "));
		}

		[Fact]
		public void PanTurnsAPieceThatSnapsDrivesItsCogAndChangesThePaths()
		{
			var o = Play.Run(Start + "tapat np goal\nwait 2\nstate\ndrag np 3 200 0\nwait 2\nstate\ntapat np goal\nwait 8\nstate\n");
			var world = Play.Lines(o, "world: ");
			Assert.StartsWith("Rotor 0 turned 0; Cog 0 turned 0;", world[0]);
			Assert.Contains("tap unreachable at 3 0.1 0", world[0]);
			// 200 pixels sweep most of a quarter turn: it snaps to the whole one; the cog turns back.
			Assert.StartsWith("Rotor 1 turned 90; Cog -1 turned 270;", world[1]);
			Assert.Equal("1-2", Play.Last(o, "scene: "));
		}

		[Fact]
		public void LevelScriptingRunsTheDoorsAndTheWayBackToTheMainWorld()
		{
			var o = Play.Run(Start + "click Main World\nwait 1\nstate\nclick Yes\nwait 6\nstate\ntapat np door 2\nwait 3\nstate\n"
				+ "tapat np hall 1\nwait 3\ntapat np door 1\nwait 6\nstate\n");
			Assert.Contains("label: Return to the main world?", o);
			var scenes = Play.Lines(o, "scene: ");
			Assert.Equal(new[] { "1-1", "main", "main", "1-1" }, scenes);
			// No door newly opened: the walk-out stays off, door 2 stays shut.
			var walkers = Play.Lines(o, "walker: Robot at ");
			Assert.Equal("np door 1", walkers[1]);
			Assert.Equal("np door 1", walkers[2]);
			Assert.Contains("tap unreachable at 2 0.1 1", Play.Lines(o, "world: ")[2]);
		}

		[Fact]
		public void FinishingLevelsStartsTheNextAndSavesFirstCompletions()
		{
			var profile = Play.NewProfile();
			var first = Play.Run(Start + Level1 + "state\n", profile);
			Assert.Equal("1-2", Play.Last(first, "scene: "));
			Assert.Contains("GA design: Level:Time:01.0.1-1 ", first);
			var second = Play.Run("wait 5\ntap 5 5\nwait 2\nclick Main World\nwait 1\nclick Yes\nwait 4\n"
				+ "tapat np hall 1\nwait 2\ntapat np door 1\nwait 6\nstate\n" + Level1 + "state\n", profile);
			Assert.Equal(new[] { "1-1", "1-2" }, Play.Lines(second, "scene: "));
			Assert.DoesNotContain("Level:Time:01.0.1-1", second);
			Assert.Contains("GA design: Level:Replay:Level01.0.1-1", second);
		}

		[Fact]
		public void StoryPagesAdvanceOnTapsWithCharactersAndAchievements()
		{
			var o = Play.Run(Chapter1 + "wait 5\nstate\n");
			var stories = Play.Lines(o, "story: ");
			Assert.Equal(3, stories.Distinct().Count());
			Assert.StartsWith("The byte people", stories[1]);
			var characters = Play.Lines(o, "world: characters ");
			Assert.Equal(new[] { "robot holder", "byte people holder", "cassette holder" }, characters);
			var meet = o.IndexOf("Achievement unlocked: MeetBitePeople");
			Assert.InRange(meet, 0, o.IndexOf("Achievement unlocked: MeetCassette"));
			Assert.Equal("main", Play.Last(o, "scene: "));
		}

		[Fact]
		public void CassetteTutorialHintsTheRecordedMovesInTurn()
		{
			var o = Play.Run(Chapter1 + IntoDoor2 + "state\ndrag cassette 51 25\nwait 1\nstate\nwait 3\nstate\n");
			Assert.Equal("2-1", Play.Last(o, "scene: "));
			var world = Play.Lines(o, "world: ");
			Assert.EndsWith("tutorial move 0 hint 1 0 0", world[world.Length - 3]);
			Assert.EndsWith("tutorial move 1 no hint", world[world.Length - 2]);
			Assert.EndsWith("tutorial move 1 hint 0 0 1", world.Last());
			Assert.Equal("np c2", Play.Last(o, "walker: Cassette at "));
		}

		// The end of the hall runs a sequence: wait for the condition (door 2 open), a timer, then
		// the camera's next point of interest; 0.4 s in, the timer still holds the camera.
		const string HallEnd = "tapat np hall 4\nwait 0.4\nstate\nwait 5\nstate\n";

		[Fact]
		public void CameraFramesEachSceneMovesBetweenPointsAndTakesBackgroundsAndColours()
		{
			var o = Play.Run(Start + "state\nclick Main World\nwait 1\nclick Yes\nwait 4\nstate\n" + HallEnd);
			var cams = Play.Lines(o, "camera: ");
			Assert.Equal("-23.49 20 -24.49 size 5 bg chapter1 RGBA(1.000, 1.000, 1.000, 1.000)", cams[0]);
			Assert.Equal("-22.49 20 -23.99 size 5 bg none RGBA(1.000, 1.000, 1.000, 1.000)", cams[1]);
			Assert.Equal(cams[1], cams[2]);
			// With chapter 2 opened the main world takes its dusk colours and the hall's end shows the
			// next point; 2-1 has its own background.
			o = Play.Run(Chapter1 + "wait 5\nstate\nwait 6\nclick Later\nwait 1\n" + HallEnd
				+ "tapat np hall 2\nwait 3\ntapat np door 2\nwait 6\nstate\n");
			cams = Play.Lines(o, "camera: ");
			Assert.Equal("-22.49 20 -23.99 size 5 bg none RGBA(0.400, 0.500, 0.800, 1.000)", cams[cams.Length - 3]);
			Assert.StartsWith("-20.49 20 -23.99 size 5", cams[cams.Length - 2]);
			Assert.Contains("bg chapter2", cams.Last());
		}
	}
}
