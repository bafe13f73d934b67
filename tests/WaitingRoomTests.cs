/*
 * Tests feed scripted input steps to Play.Run and check the order of clip and scene-load lines in
 * its output for the waiting room and heal scenes. The music test instead calls InGame.Run between
 * PlayerPrefs changes.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class WaitingRoomTests
	{
		/// <summary>
		/// A shared opening passed first to each Run call below, ahead of each test's own steps.
		/// </summary>
		static readonly string[] ToTheWaitingRoom = { "wait 1", "down PlayButton", "up", "wait 3" };

		[Fact]
		public void TappingAnAnimalOpensItsHealSceneBehindTheCurtain()
		{
			string[] lines = Play.Lines(Play.Run(ToTheWaitingRoom, "down Kanin", "up", "wait 3"), "scene loaded _CharacterSelect");
			// The order is checked: the curtain-close clip comes before both loads and the open
			// clip after them.
			Assert.Equal(new[] { "clip GardinClose", "scene loaded _Loader", "scene loaded _Kanin", "clip GardinOpen" }, lines[1..5]);
		}

		[Fact]
		public void TheBackButtonFadesToTheMenu()
		{
			string[] lines = Play.Lines(Play.Run(ToTheWaitingRoom, "down BackButton", "up", "wait 3"), "scene loaded _CharacterSelect");
			// Only lines that start with "scene" are kept, so clip lines between the loads don't
			// affect the match.
			Assert.Equal(new[] { "scene loaded _Loader", "scene loaded _Menu" }, System.Array.FindAll(lines[1..], l => l.StartsWith("scene")));
		}

		[Fact]
		public void TheHomeButtonAndTheBackKeyLeaveAHealSceneForTheMenu()
		{
			// One run covers both heal scenes, so each check below starts from its own scene's
			// load line and reads the third scene line from there.
			string output = Play.Run("scene _Cat", "wait 1", "down HomeButton", "up", "wait 3", "scene _Dog", "wait 1", "key escape", "wait 3");
			foreach (string scene in new[] { "_Cat", "_Dog" })
				Assert.Equal("scene loaded _Menu", System.Array.FindAll(Play.Lines(output, "scene loaded " + scene), l => l.StartsWith("scene"))[2]);
		}
	}

	/// <summary>
	/// xUnit does not run tests in one collection in parallel, so runs sharing this game state do
	/// not overlap.
	/// </summary>
	[Collection("in game")]
	public class WaitingRoomMusicTests
	{
		[Fact]
		public void MusicTurnedBackOnInTheWaitingRoomIsTheWaitingRoomSong()
		{
			InGame.Run("scene _CharacterSelect", "wait 3");
			// Music is switched off during one resume and back on for the next, so the final run's
			// output is read after music returns.
			PlayerPrefs.SetInt("music_enabled", 0);
			InGame.Run("resume", "wait 2");
			PlayerPrefs.SetInt("music_enabled", 1);
			Assert.Contains("clip WaitingRoomMusic", InGame.Run("resume", "wait 2"));
		}
	}
}
