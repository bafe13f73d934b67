/*
 * Each fact heals one animal in a separate host process and passes only if _Feeding then loads.
 */
using Xunit;

namespace Tests
{
	public class HealKanarieKaninLeguanMarsvinTests
	{
		/// <summary>
		/// Nothing else is asserted, so a heal that ends without loading _Feeding within the waits
		/// fails.
		/// </summary>
		static void PlaysToFeeding(string scene, params string[] play)
		{
			Assert.Contains("scene loaded _Feeding", Play.Scene(scene, play));
		}

		[Fact]
		public void KanarieIceBagOnTheBumpThenBandAidScrubbedOn()
		{
			PlaysToFeeding("_Kanarie", "wait 2", "down IceBag", "move IceBagTarget 20", "wait 0.5", "up", "wait 6",
				"down 640 300", "move 840 300 10", "move 640 300 10", "up", "wait 5");
		}

		[Fact]
		public void KaninPatchesDraggedOntoTheSpots()
		{
			PlaysToFeeding("_Kanin", "wait 2",
				"down Patch1", "move PatchSpot1 20", "wait 0.5", "up", "wait 1",
				"down Patch2", "move PatchSpot2 20", "wait 0.5", "up", "wait 1",
				"down Patch3", "move PatchSpot3 20", "wait 0.5", "up", "wait 8");
		}

		[Fact]
		public void LeguanFliesDraggedToTheMouth()
		{
			PlaysToFeeding("_Leguan", "wait 1",
				"down LeguanFly1", "move LeguanMouth 20", "wait 1", "up", "wait 1.5",
				"down LeguanFly2", "move LeguanMouth 20", "wait 1", "up", "wait 1.5",
				"down LeguanFly3", "move LeguanMouth 20", "wait 1", "up", "wait 5");
		}

		[Fact]
		public void MarsvinToothpasteThenJunkBrushedAway()
		{
			// The toothbrush is rubbed in three short back-and-forth groups at x 840, 744 and 648,
			// all at y 272.
			PlaysToFeeding("_Marsvin", "wait 1", "down ToothPasteButton", "up", "wait 2.5", "down Toothbrush",
				"move 840 272 20", "move 870 272 5", "move 810 272 5",
				"move 744 272 10", "move 774 272 5", "move 714 272 5",
				"move 648 272 10", "move 678 272 5", "move 618 272 5", "move 648 272 5", "up", "wait 5");
		}
	}
}
