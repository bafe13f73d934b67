/*
 * Heals Mus, Snakey, Snigel and Spider by taps, drags and drips, checking for the _Feeding load or
 * for miss clips. The last fact plays from the menu so music can be turned off first, then checks
 * that the foods stay put while the curtain opens.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	public class HealMusSnakeySnigelSpiderTests
	{
		/// <summary>
		/// Each tap is down, up and a 0.3 s wait, so Taps("EggPiece5", 8) gives 24 commands.
		/// </summary>
		static string[] Taps(string target, int count)
		{
			return Enumerable.Range(0, count).SelectMany(i => new[] { "down " + target, "up", "wait 0.3" }).ToArray();
		}

		[Fact]
		public void MusIsHealedByPoppingEveryBubble()
		{
			// Bubble1 to Bubble6 are each tapped once.
			string[] play = new[] { "wait 1" }.Concat(Enumerable.Range(1, 6).SelectMany(i => Taps("Bubble" + i, 1))).Concat(new[] { "wait 6" }).ToArray();
			Assert.Contains("scene loaded _Feeding", Play.Scene("_Mus", play));
		}

		[Fact]
		public void MusTapBesideTheBubblesIsAMiss()
		{
			string[] lines = Play.Scene("_Mus", "wait 1", "down 640 400", "up", "wait 1");
			Assert.Contains("clip MissBubble", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("clip BubblePop"));
		}

		[Fact]
		public void SnakeyIsHealedByCrackingTheEgg()
		{
			string[] play = new[] { "wait 1" }.Concat(Taps("EggPiece5", 8)).Concat(new[] { "wait 6" }).ToArray();
			Assert.Contains("scene loaded _Feeding", Play.Scene("_Snakey", play));
		}

		[Fact]
		public void SnigelIsHealedByDraggingTheWormsOut()
		{
			string[] play = new[] { "wait 1" }
				.Concat(Enumerable.Range(1, 3).SelectMany(i => new[] { "down Snailworm" + i, "move MoveTo 30", "wait 0.5", "up", "wait 0.5" }))
				.Concat(new[] { "wait 6" }).ToArray();
			Assert.Contains("scene loaded _Feeding", Play.Scene("_Snigel", play));
		}

		[Fact]
		public void SpiderIsHealedByDrippingOnEveryEye()
		{
			// The flask is held at four points 96 px apart along y 496 for 0.6 s each, and
			// FlaskCancel must never play.
			string[] lines = Play.Scene("_Spider", "wait 4", "down FlaskNew", "move 496 496 30", "wait 0.6", "move 592 496 20", "wait 0.6",
				"move 688 496 20", "wait 0.6", "move 784 496 20", "wait 0.6", "up", "wait 4");
			Assert.Contains("scene loaded _Feeding", lines);
			Assert.DoesNotContain("clip FlaskCancel", lines);
		}

		[Fact]
		public void WithMusicOffTheStarsCurtainKeepsTheFoodsOutOfReachUntilItHasOpened()
		{
			string[] play = new[] { "wait 4", "down SettingsButton", "up", "lock yes", "setting music_enabled off", "resume", "wait 1.5", "scene _Mus", "wait 1" }
				.Concat(Enumerable.Range(1, 6).SelectMany(i => Taps("Bubble" + i, 1)))
				.Concat(new[] { "wait 5.4", "where Apple", "down Apple", "move Mouth 30", "up", "wait 0.5", "where Apple" }).ToArray();
			// Play.Run is used instead of Play.Scene because the settings come first; only lines
			// after GardinOpen are kept.
			string[] apple = Play.Lines(Play.Run(play), "clip GardinOpen").Where(l => l.StartsWith("Apple at")).ToArray();
			Assert.Equal(2, apple.Length);
			// Both "where Apple" reports, before and after the drag to Mouth, must be equal, so
			// the apple could not be moved.
			Assert.Equal(apple[0], apple[1]);
		}
	}
}
