using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the world's jobs rest on: input locks, snapping and bounds, the tutorial's order.</summary>
	public class WorldRulesTests
	{
		const string Chapter2 = WorldJobsTests.Chapter1 + WorldJobsTests.IntoDoor2;

		[Fact]
		public void WhileTheIapWarningHoldsInputNeitherPansNorTapsReachTheWorld()
		{
			// The drag's release only closes the warning; once it has faded, taps walk again.
			var o = Play.Run("wait 5\ndrag np 3 200 0\nwait 2\nstate\ntapat np 2\nwait 3\nstate\n");
			var world = Play.Lines(o, "world: ");
			Assert.StartsWith("Rotor 0 turned 0;", world[0]);
			Assert.Equal(new[] { "np 1", "np 2" }, Play.Lines(o, "walker: Robot at "));
		}

		[Fact]
		public void PiecesSnapToTheNearestWholeValueWithinTheirBounds()
		{
			// A pan under half a turn falls back; a slide past either end stops there.
			var o = Play.Run(WorldJobsTests.Start + "drag np 3 60 0\nwait 2\nstate\n"
				+ Chapter2.Substring(WorldJobsTests.Start.Length)
				+ "drag np 2 -150 75\nwait 2\nstate\ndrag np 2 150 -75\nwait 2\nstate\n");
			var world = Play.Lines(o, "world: ");
			Assert.StartsWith("Rotor 0 turned 0; Cog 0 turned 0;", world[0]);
			Assert.StartsWith("Slider 1;", world[world.Length - 2]);
			Assert.StartsWith("Slider 0;", world[world.Length - 1]);
		}

		[Fact]
		public void ACassetteMoveOffTheRecordingStepsTheHintBack()
		{
			// A roll off its ground is no move; a roll the other way than hinted goes back one hint,
			// but not before the first: the hint is shown again.
			var o = Play.Run(Chapter2 + "drag cassette -51 -25\nwait 3\nstate\ndrag cassette -51 25\nwait 3\nstate\n"
				+ "drag cassette 51 25\nwait 3\nstate\ndrag cassette 51 -25\nwait 3\nstate\n");
			var world = Play.Lines(o, "world: ").TakeLast(4).Select(l => l.Substring(l.IndexOf("tutorial")));
			Assert.Equal(new[] { "tutorial move 0 hint 1 0 0", "tutorial move 0 hint 1 0 0", "tutorial move 1 hint 0 0 1",
				"tutorial move 0 hint 1 0 0" }, world);
			Assert.Equal(new[] { "np c1", "np c4", "np c5", "np c2" }, Play.Lines(o, "walker: Cassette at "));
		}
	}
}
