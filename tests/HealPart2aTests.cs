using System.Linq;
using Xunit;

namespace Tests
{
	public class HealPart2aTests
	{
		static string[] Taps(string target, int count)
		{
			return Enumerable.Range(0, count).SelectMany(i => new[] { "down " + target, "up", "wait 0.3" }).ToArray();
		}

		[Fact]
		public void MusIsHealedByPoppingEveryBubble()
		{
			string[] play = new[] { "scene _Mus", "wait 1" }.Concat(Enumerable.Range(1, 6).SelectMany(i => Taps("Bubble" + i, 1))).Concat(new[] { "wait 6" }).ToArray();
			Assert.Contains("scene loaded _Feeding", Play.Lines(Play.Run(play), "scene loaded _Mus"));
		}

		[Fact]
		public void MusTapBesideTheBubblesIsAMiss()
		{
			string[] lines = Play.Lines(Play.Run("scene _Mus", "wait 1", "down 640 400", "up", "wait 1"), "scene loaded _Mus");
			Assert.Contains("clip MissBubble", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("clip BubblePop"));
		}

		[Fact]
		public void SnakeyIsHealedByCrackingTheEgg()
		{
			string[] play = new[] { "scene _Snakey", "wait 1" }.Concat(Taps("EggPiece5", 8)).Concat(new[] { "wait 6" }).ToArray();
			Assert.Contains("scene loaded _Feeding", Play.Lines(Play.Run(play), "scene loaded _Snakey"));
		}

		[Fact]
		public void SnigelIsHealedByDraggingTheWormsOut()
		{
			string[] play = new[] { "scene _Snigel", "wait 1" }
				.Concat(Enumerable.Range(1, 3).SelectMany(i => new[] { "down Snailworm" + i, "move MoveTo 30", "wait 0.5", "up", "wait 0.5" }))
				.Concat(new[] { "wait 6" }).ToArray();
			Assert.Contains("scene loaded _Feeding", Play.Lines(Play.Run(play), "scene loaded _Snigel"));
		}

		[Fact]
		public void SpiderIsHealedByDrippingOnEveryEye()
		{
			string output = Play.Run("scene _Spider", "wait 4", "down FlaskNew", "move 496 496 30", "wait 0.6", "move 592 496 20", "wait 0.6",
				"move 688 496 20", "wait 0.6", "move 784 496 20", "wait 0.6", "up", "wait 4");
			Assert.Contains("scene loaded _Feeding", Play.Lines(output, "scene loaded _Spider"));
		}
	}
}
