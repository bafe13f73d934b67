using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
	public class GameEndTests
	{
		/// <summary>Every animal picked in the waiting room and fed, back to the room at night, with the reset panel in.</summary>
		static string[] HealEveryAnimal(params string[] then)
		{
			List<string> commands = new List<string> { "wait 1", "down PlayButton", "up", "wait 3", "where Cat", "where ResetButton" };
			foreach (string animal in Host.Shared.Animals)
			{
				commands.AddRange(new[] { "down " + animal, "up", "wait 3", "scene _Feeding" });
				commands.AddRange(FeedingTests.FeedEverything);
				commands.Add("wait 3");
			}
			commands.AddRange(new[] { "wait 14", "where Cat" });
			return commands.Concat(then).ToArray();
		}

		[Fact]
		public void WithEveryAnimalHealedTheRoomSleepsAndResetStartsANewRoundInPlace()
		{
			string output = Play.Run(HealEveryAnimal("down ResetButton", "up", "wait 6", "down Cat", "up", "wait 3"));
			string[] end = Play.Lines(output, "clip Snore");
			Assert.Contains("ResetButton is off screen", Play.Lines(output));
			Assert.NotEqual(Play.Lines(output, "Cat at")[0], end.First(l => l.StartsWith("Cat at")));
			Assert.Equal("clip Whoosh", end[1]);
			Assert.Equal(new[] { "clip WakerKlocken", "clip WaitingRoomMusic", "clip GardinClose", "scene loaded _Loader", "scene loaded _Cat" },
				Play.Lines(output, "clip WakerKlocken")[0..5]);
		}

		[Fact]
		public void TheResetPanelsHomeButtonGoesToTheMenu()
		{
			string[] end = Play.Lines(Play.Run(HealEveryAnimal("down ResetHome", "up", "wait 4")), "clip Snore");
			Assert.Equal("scene loaded _Menu", end.Where(l => l.StartsWith("scene")).ElementAt(1));
		}
	}
}
