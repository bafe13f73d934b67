/*
 * GameEnd builds one script: from the menu, every animal in Host.Shared.Animals is picked and then
 * fed in _Feeding. The reset facts run it in this process, because they read shader globals and
 * the camera. The home facts run it in a separate host process and use only the printed lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>With every animal healed the waiting room turns to night and the reset panel comes in.</summary>
	public static class GameEnd
	{
		/// <summary>From the menu, every animal picked in the waiting room and fed, then time for the night to set in.</summary>
		public static string[] HealEveryAnimal()
		{
			List<string> commands = new List<string> { "scene _Menu", "wait 1", "down PlayButton", "up", "wait 3" };
			foreach (string animal in Host.Shared.Animals)
			{
				// The animal is tapped, then "scene _Feeding" jumps straight to feeding without
				// playing its heal.
				commands.AddRange(new[] { "down " + animal, "up", "wait 3", "scene _Feeding" });
				commands.AddRange(FeedingTests.FeedEverything);
				commands.Add("wait 3");
			}
			commands.Add("wait 14");
			return commands.ToArray();
		}
	}

	[Collection("in game")]
	public class GameEndResetTests
	{
		[Fact]
		public void WithEveryAnimalHealedTheRoomSleepsAndResetStartsANewRoundInPlace()
		{
			List<string> end = InGame.Run(GameEnd.HealEveryAnimal());
			// After the last GardinOpen, exactly Snore and then Whoosh must be printed, and
			// nothing more.
			Assert.Equal(new[] { "clip Snore", "clip Whoosh" }, end.Skip(end.LastIndexOf("clip GardinOpen") + 1));
			Assert.Equal(Color.black, Shader.GetGlobalColor("_GlobalColorTint"));
			Assert.Equal(-2.4f, Camera.main.transform.position.x, 2);
			// While the room sleeps, tapping Cat must not load its scene.
			Assert.DoesNotContain("scene loaded _Cat", InGame.Run("down Cat", "up", "wait 3"));
			// The reset must print exactly these two clips, in this order, within 6 s.
			Assert.Equal(new[] { "clip WakerKlocken", "clip WaitingRoomMusic" }, InGame.Run("down ResetButton", "up", "wait 6"));
			Assert.Equal(Color.white, Shader.GetGlobalColor("_GlobalColorTint"));
			Assert.Contains("scene loaded _Cat", InGame.Run("down Cat", "up", "wait 3"));
		}
	}

	public class GameEndHomeTests
	{
		[Fact]
		public void TheResetPanelsHomeButtonGoesToTheMenu()
		{
			// "where ResetHome" runs before anything else, so the first ResetHome line shows the
			// panel off screen at the start.
			string output = Play.Run(new[] { "where ResetHome" }.Concat(GameEnd.HealEveryAnimal()).ToArray(), "down ResetHome", "up", "wait 4");
			Assert.Equal("ResetHome is off screen", Play.Lines(output, "ResetHome")[0]);
			// Of the scene lines after the first Snore, the second must be the menu load.
			Assert.Equal("scene loaded _Menu", Play.Lines(output, "clip Snore").Where(l => l.StartsWith("scene")).ElementAt(1));
		}

		[Fact]
		public void AfterAResetWithMusicOffTheSnoreStopsAndTheMenusBackKeyQuits()
		{
			string output = Play.Run(MenuTests.MusicOff.Concat(GameEnd.HealEveryAnimal()).ToArray(), "down ResetButton", "up", "wait 6",
				"down BackButton", "up", "wait 4", "key escape", "wait 4");
			string[] afterThePanel = Play.Lines(output, "clip Whoosh");
			// With music off, the reset must stop the snore between the Whoosh and the
			// WakerKlocken.
			Assert.Equal(new[] { "clip Whoosh", "clip Snore stopped", "clip WakerKlocken" }, afterThePanel[0..3]);
			Assert.Equal("quit", afterThePanel.Last());
		}
	}
}
