/*
 * Plays _Feeding in a separate host process, dragging foods to Mouth, and checks the printed bites
 * and the scene loads that follow.
 */
using Xunit;

namespace Tests
{
	public class FeedingTests
	{
		/// <summary>
		/// GameEnd.HealEveryAnimal reuses this script for every animal, so its timing matters there
		/// too.
		/// </summary>
		public static readonly string[] FeedEverything = { "wait 0.5",
			"down Apple", "move Mouth 30", "wait 0.5", "up", "wait 3",
			"down Seed", "move Mouth 30", "up", "wait 1",
			"down Carrot", "move Mouth 30", "wait 2.5", "up", "wait 0.5",
			"down Fly", "move Mouth 30", "wait 1", "up", "wait 4" };

		[Fact]
		public void FoodsDraggedToTheMouthAreEatenThenTheAnimalSleepsAndCloudsReturnToTheWaitingRoom()
		{
			string output = Play.Run(new[] { "scene _Feeding" }, FeedEverything);
			Assert.Contains("clip Bite1", Play.Lines(output, "scene loaded _Feeding"));
			// Lines from the first Bite clip on must include the return to _CharacterSelect.
			Assert.Contains("scene loaded _CharacterSelect", Play.Lines(output, "clip Bite"));
		}

		[Fact]
		public void AFoodFlungAtTheEdgeStopsAtTheWallAndCanStillBeEaten()
		{
			string[] lines = Play.Scene("_Feeding", "wait 0.5", "down Apple", "move 60 120 10", "up", "wait 3", "where Apple",
				"down Apple", "move Mouth 30", "wait 0.5", "up", "wait 3");
			Assert.Contains(lines, l => l.StartsWith("Apple at"));
			Assert.Contains(lines, l => l.StartsWith("clip Bite"));
		}
	}
}
