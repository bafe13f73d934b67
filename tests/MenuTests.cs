/*
 * Plays the menu in a separate host process and checks the printed lines in order: the loads on
 * Play, quitting on Escape, the parental lock before For Parents and Settings, and music following
 * its setting after a resume.
 */
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		/// <summary>From the menu's start, music turned off on the settings page, then the game resumed.</summary>
		public static readonly string[] MusicOff = { "wait 4", "down SettingsButton", "up", "lock yes", "setting music_enabled off", "resume", "wait 2" };

		[Fact]
		public void PlayAsksForARatingAndFadesToTheWaitingRoomThroughTheLoader()
		{
			string[] lines = Play.Lines(Play.Run("wait 1", "down PlayButton", "up", "wait 3"), "scene loaded _Menu");
			// Only _Loader and then _CharacterSelect may load besides the menu, in that order.
			Assert.Equal(new[] { "scene loaded _Loader", "scene loaded _CharacterSelect" }, System.Array.FindAll(lines, l => l.StartsWith("scene loaded _") && !l.EndsWith("_Menu")));
			Assert.Contains("rating prompt asked after 1 s", lines);
		}

		[Fact]
		public void TheBackKeyQuitsFromTheMenu()
		{
			Assert.Equal("quit", Play.Lines(Play.Run("wait 1", "key escape", "wait 5"), "quit")[0]);
		}

		[Fact]
		public void ForParentsOpensItsPageOnlyBehindTheLockAndHidesWhileItsSettingIsOff()
		{
			string output = Play.Run("wait 4.5", "down ForParentsButton", "up", "lock no", "down ForParentsButton", "up", "lock yes",
				"down SettingsButton", "up", "lock yes", "setting for_parents_enabled off", "resume", "wait 2", "down ForParentsButton", "up",
				"down SettingsButton", "up", "lock yes", "setting for_parents_enabled on", "resume", "wait 2", "down ForParentsButton", "up");
			string[] locks = Play.Lines(output, "parental lock shown");
			// The first tap is refused at the lock and the second is accepted, so the third line
			// from the first lock is the page opening.
			Assert.Equal(new[] { "parental lock shown", "parental lock shown" }, locks[0..2]);
			Assert.StartsWith("page opened http", locks[2]);
			// With the setting off, the For Parents tap prints nothing: the next lock belongs to
			// the Settings tap.
			Assert.Equal(new[] { "setting for_parents_enabled off", "app resumed", "parental lock shown", "settings page shown" },
				Play.Lines(output, "setting for_parents_enabled off")[0..4]);
			Assert.Equal(new[] { "setting for_parents_enabled on", "app resumed", "parental lock shown" }, Play.Lines(output, "setting for_parents_enabled on"));
		}

		[Fact]
		public void MusicTurnedOffInTheSettingsStopsAfterAResumeAndComesBackWhenTurnedOn()
		{
			string output = Play.Run(MusicOff, "down SettingsButton", "up", "lock yes", "setting music_enabled on", "resume", "wait 2");
			// The music stops only after the resume, and with the setting on again it restarts
			// after the next resume.
			Assert.Equal(new[] { "setting music_enabled off", "app resumed", "clip WaitingRoomMusic stopped", "parental lock shown", "settings page shown",
				"setting music_enabled on", "app resumed", "clip WaitingRoomMusic" }, Play.Lines(output, "setting music_enabled off"));
		}
	}
}
