/*
 * Each fact plays one heal scene in a separate host process through Play.Scene. Most pass only if
 * _Feeding loads afterwards; the early-release and far-drop facts check the clips and positions
 * that are printed instead.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	public class HealCatDogDuvaGrodilainenTests
	{
		[Fact]
		public void CatIsCleanedDrippedAndPatched()
		{
			string[] lines = Play.Scene("_Cat", "wait 4", "down Cotton", "move 400 320 20", "move 880 320 20", "move 400 320 20",
				"move 880 320 20", "move 400 320 20", "move 880 320 20", "up", "wait 6",
				"down Flask", "move 640 560 20", "wait 3", "up", "wait 4", "down Patch", "move PatchGoal 20", "wait 0.5", "up", "wait 6");
			Assert.Contains("clip CottonBrush", lines);
			Assert.Contains("scene loaded _Feeding", lines);
		}

		[Fact]
		public void CatCottonReleasedEarlyReportsNothing()
		{
			string[] lines = Play.Scene("_Cat", "wait 4", "down Cotton", "move 400 320 20", "up", "wait 6", "where Flask");
			Assert.DoesNotContain(lines, l => l.StartsWith("clip CottonFinish"));
			// Released early, the cotton must not finish, and "where Flask" must report that no
			// Flask exists yet.
			Assert.Contains("no object Flask", lines);
		}

		[Fact]
		public void DogFleasGoIntoTheJarOverThreeWaves()
		{
			// The same four commands repeated 12 times give 48: each one grabs a Bug(Clone) and
			// drops it on Burken.
			string[] catches = Enumerable.Repeat(new[] { "down Bug(Clone)", "move Burken 20", "up", "wait 2" }, 12).SelectMany(c => c).ToArray();
			string[] lines = Play.Scene("_Dog", new[] { "wait 3.5" }.Concat(catches).Concat(new[] { "wait 4" }).ToArray());
			// Exactly two Scratch clips must play over the catching.
			Assert.Equal(2, lines.Count(l => l == "clip Scratch"));
			Assert.Contains("scene loaded _Feeding", lines);
		}

		[Fact]
		public void DuvaBonesAreSetAndTheBandageScrubbedOn()
		{
			string[] lines = Play.Scene("_Duva", "wait 2",
				"down Bone1", "move Slot1 20", "wait 0.5", "up", "wait 1",
				"down Bone2", "move Slot2 20", "wait 0.5", "up", "wait 1",
				"down Bone3", "move Slot3 20", "wait 0.5", "up", "wait 7",
				"down 640 400", "move 1000 400 20", "move 300 400 20", "move 1000 400 20", "up", "wait 4");
			Assert.Contains("scene loaded _Feeding", lines);
		}

		[Fact]
		public void DuvaBoneDroppedFarFromItsSlotReturns()
		{
			string[] lines = Play.Scene("_Duva", "wait 2", "where Bone1", "down Bone1", "move 640 720 20", "wait 0.5", "up", "wait 1", "where Bone1");
			// "Bone1 at 160 560" must be printed twice, before and after the drag, so the bone
			// went back to its exact start.
			Assert.Equal(2, lines.Count(l => l == "Bone1 at 160 560"));
			Assert.Contains("clip BoneCancel", lines);
			Assert.DoesNotContain("clip BoneCorrect", lines);
		}

		[Fact]
		public void GrodilainenCreamIsRubbedOnTheSpots()
		{
			// The cream is grabbed by its clone name after the tube is tapped.
			string[] lines = Play.Scene("_Grodilainen", "wait 2.5", "down CreamTube", "up", "wait 1", "down FrogCream(Clone)",
				"move 840 400 30", "move 640 240 30", "move 440 400 30", "move 840 400 40", "up", "wait 5");
			Assert.Contains("scene loaded _Feeding", lines);
		}
	}
}
