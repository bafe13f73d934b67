/*
 * Heals Turtle, Undulat and Worm in separate host processes and expects _Feeding to load.
 * WormMistakeTests runs the worm in this process so it can read the Body's current sprite frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class HealTurtleUndulatWormTests
	{
		[Fact]
		public void TurtlePulledOverByALegLiesOnItsBackAndGoesToFeeding()
		{
			string[] lines = Play.Scene("_Turtle", "wait 1", "down FrontLegGrab", "move 770 200 20", "move 740 290 20",
				"move 640 380 20", "move 520 380 20", "move 480 300 20", "wait 2", "up", "wait 4");
			Assert.Contains("scene loaded _Feeding", lines);
		}

		[Fact]
		public void UndulatGumPulledOffInFivePullsGoesToFeeding()
		{
			// Play.Run joins the commands with newlines, so this one string becomes four input
			// lines.
			string pull = "down GumGrabSpot\nmove 664 120 20\nup\nwait 1";
			string[] lines = Play.Scene("_Undulat", "wait 1", pull, pull, pull, pull, pull, "wait 4");
			Assert.Contains("scene loaded _Feeding", lines);
		}

		[Fact]
		public void WormKnotUntiedInThreePullsGoesToFeeding()
		{
			// Tail, then Head, then Tail again, are each dragged once.
			string[] lines = Play.Scene("_Worm", "wait 1", "down Tail", "move 640 340", "up", "wait 1",
				"down Head", "move 640 460", "up", "wait 1", "down Tail", "move 640 340", "up", "wait 8");
			Assert.Contains("scene loaded _Feeding", lines);
		}
	}

	[Collection("in game")]
	public class WormMistakeTests
	{
		[Fact]
		public void AWormReleasedTooEarlyLoosensNothingAndGetsAngry()
		{
			List<string> lines = InGame.Run("scene _Worm", "wait 1", "down Tail", "move 640 270 5", "up", "wait 1");
			SpriteAnimsHelper body = GameObject.Find("Body").GetComponent<SpriteAnimsHelper>();
			SpriteAnimsHelper.SpriteAnimation angry = body.Animations.First(a => a.Name == "Angry");
			// The frame must lie in the Angry range; for example, FirstFrame 10 with FrameCount 4
			// allows frames 10 to 13.
			Assert.InRange(body.GetCurrentFrame(), angry.FirstFrame, angry.FirstFrame + angry.FrameCount - 1);
			Assert.DoesNotContain(lines, l => l.StartsWith("clip KnotOpen"));
		}
	}
}
