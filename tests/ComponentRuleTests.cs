/*
 * Checks single components one rule at a time. Most facts build a small scene through InGame.Load
 * with Host.Build helpers and then read the component's state directly. The junk and fly facts
 * instead play whole scenes in a separate host process through Play.Scene and judge only the
 * printed lines.
 */
using UnityEngine;
using Xunit;
using static Host.Build;

namespace Tests
{
	/// <summary>Rules of single components (pusher, scrub sound, old-style food, toothbrush, spider eyes, fly), each shown by what breaking it does.</summary>
	[Collection("in game")]
	public class ComponentRuleTests
	{
		[Fact]
		public void PushAway2DPushesABodyOutwardWithoutLiftingIt()
		{
			Rigidbody2D body = null;
			InGame.Load("_PushAway", () =>
			{
				GameObject pusher = Obj("Pusher", null, 0, 3);
				Box(pusher, 4, 4, true);
				pusher.Add<PushAway2D>();
				GameObject pushed = Obj("Pushed", null, 1, 3);
				Circle(pushed, 0.2f);
				body = Body(pushed, 0);
			});
			InGame.Run("wait 0.2");
			// The circle starts at x 1, level with the pusher at y 3. After 0.2 s it must be past
			// x 1.1 while y still rounds to 3 at two decimals, so a push with any vertical part
			// fails.
			Assert.True(body.transform.position.x > 1.1f);
			Assert.Equal(3, body.transform.position.y, 2);
		}

		[Fact]
		public void ScrubbingDrivesTheScrubSoundsPitchAndVolumeByTheirOwnMultipliers()
		{
			AudioSource scrub = null;
			InGame.Load("_Scrub", () =>
			{
				GameObject go = Obj("Scrub");
				scrub = Audio(go, Clip("Scrub"));
				// Both start at 0, so any change comes from scrubbing; with a volume multiplier of
				// 0 the volume must stay 0 while the pitch rises.
				scrub.pitch = scrub.volume = 0;
				go.Add<ScrubObject>(s => { s.ScrubSource = scrub; s.ScrubPitchMultiplier = 1; s.ScrubVolumeMultiplier = 0; });
			});
			InGame.Run("down 600 400", "move 700 400 10", "move 600 400 10");
			Assert.True(scrub.pitch > 0);
			Assert.Equal(0, scrub.volume);
		}

		[Fact]
		public void ADroppedOldStyleFoodPutsItsSpriteBackWhereItWas()
		{
			Transform sprite = null;
			InGame.Load("_OldFood", () =>
			{
				GameObject food = Obj("Food");
				sprite = Obj("FoodSprite", food, 0.5f, 0).transform;
				Sprite(sprite.gameObject, "Pieces:3:0");
				food.Add<Food_oldstyle>(f => f.FeedTransform = Obj("Mouth", null, 5, 0).transform);
			});
			InGame.Run("down 640 400", "move 900 400", "up", "wait 1");
			// The sprite starts at local x 0.5 under the food and must be back there, to three
			// decimals, after the drag and drop.
			Assert.Equal(0.5f, sprite.localPosition.x, 3);
		}

		[Fact]
		public void JunkOnItsWayOutIsNotCountedAgain()
		{
			string[] lines = Play.Scene("_Marsvin", "wait 1", "down ToothPasteButton", "up", "wait 2.5", "down Toothbrush", "move 744 272 20",
				"move 774 272 3", "move 714 272 3", "move 774 272 3", "move 714 272 3", "move 648 272 10", "move 678 272 5", "move 618 272 5", "up", "wait 3", "where Junk3");
			// Twinkle must not play again, and "where" must still report Junk3, where a missing
			// object would print "no object".
			Assert.DoesNotContain(lines, l => l.StartsWith("clip Twinkle"));
			Assert.Contains(lines, l => l.StartsWith("Junk3 at"));
		}

		[Fact]
		public void HealingSpiderEyesLeavesTheUnhealedOnesTinted()
		{
			InGame.Run("scene _Spider", "wait 4", "down FlaskNew", "move 496 496 30", "wait 0.6", "up", "wait 1");
			Assert.Equal(Color.black, IrisColor("Eye1"));
			// Only the first eye, at x 496, is dripped on, so Eye4 must keep its tint.
			Assert.Equal(new Color(0.8f, 0.2f, 0.2f), IrisColor("Eye4"));
		}

		/// <summary>
		/// Reads the colour of vertex 0 of the shared mesh under the first MeshFilter found in the
		/// eye's children.
		/// </summary>
		static Color IrisColor(string eye) { return GameObject.Find(eye).GetComponentInChildren<MeshFilter>().sharedMesh.colors[0]; }

		[Fact]
		public void AFlyLetGoOverTheMouthTriggerIsBlockedAgainOnceOut()
		{
			// After 300 s the fly must still exist to be reported, so it was not eaten.
			string[] lines = Play.Scene("_Leguan", "wait 1", "down LeguanFly1", "move 600 380 20", "wait 0.5", "up", "wait 300", "where LeguanFly1");
			Assert.Contains(lines, l => l.StartsWith("LeguanFly1 at"));
		}
	}
}
