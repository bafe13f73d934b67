/*
 * Runs the host for one second and expects the _Intro load first, then the music, a movie ending
 * in _480.mp4, and after it the menu.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void IntroPlaysTheMovieAndGoesToTheMenuWithMusic()
		{
			string[] lines = Play.Lines(Play.Run("wait 1"));
			Assert.Equal("scene loaded _Intro", lines[0]);
			Assert.Contains("clip WaitingRoomMusic", lines);
			Assert.Contains(lines, l => l.StartsWith("movie ") && l.EndsWith("_480.mp4"));
			Assert.Contains("scene loaded _Menu", Play.Lines(string.Join("\n", lines), "movie"));
		}
	}
}
