/*
 * Checks SpriteAnimsHelper frames, the TPackManager atlas cache and the easing curves in this
 * process, on a one-sprite scene.
 */
using UnityEngine;
using Xunit;
using static Host.Build;

namespace Tests
{
	/// <summary>Sprite animation, the atlas cache and the easing curves that the scenes rest on.</summary>
	[Collection("in game")]
	public class SpriteRuleTests
	{
		/// <summary>
		/// Set by the build lambda each time the scene loads.
		/// </summary>
		static SpriteAnimsHelper sprite;

		/// <summary>A sprite whose frames are Idle 0-1, Walk 2-5 (holding its last frame) and Spin 6-8 (looping).</summary>
		static void SpriteScene()
		{
			InGame.Load("_Sprite", () => sprite = Sprite(Obj("Sprite"), "Idle:2:12:loop", "Walk:4:10", "Spin:3:10:loop"));
		}

		[Fact]
		public void ShowFramePercentIsDoneOnlyAtTheEndAndClampsPastIt()
		{
			SpriteScene();
			sprite.SetAnimation("Walk");
			Assert.False(sprite.ShowFramePercent(0.99f));
			Assert.True(sprite.ShowFramePercent(1.5f));
			// A percent of 1.5 clamps to Walk's last frame, 5; only a percent that reaches the end
			// reports done.
			Assert.Equal(5, sprite.GetCurrentFrame());
		}

		[Fact]
		public void PlayedInReverseAnAnimationRunsBackToItsFirstFrameAndStops()
		{
			SpriteScene();
			sprite.Play("Spin", -1, true);
			Assert.Equal(8, sprite.GetCurrentFrame());
			InGame.Run("wait 1");
			// Starting in reverse puts Spin on frame 8; after 1 s it rests on 6, even though Spin
			// loops.
			Assert.Equal(6, sprite.GetCurrentFrame());
		}

		[Fact]
		public void AdvancingHoldsTheLastFrameOfAnAnimationThatDoesNotLoopAndWrapsOneThatDoes()
		{
			SpriteScene();
			sprite.SetAnimation("Walk");
			sprite.AdvanceAnimation(6);
			// Walk starts at 2 and 6 steps would pass its end, so it holds 5.
			Assert.Equal(5, sprite.GetCurrentFrame());
			sprite.SetAnimation("Spin");
			sprite.AdvanceAnimation(4);
			// Spin runs 6, 7, 8, 6, 7, so 4 steps from 6 wrap to 7.
			Assert.Equal(7, sprite.GetCurrentFrame());
		}

		[Fact]
		public void TheAtlasCacheLoadsAgainOnlyAfterItIsCleared()
		{
			SpriteScene();
			AtlasAssetData first = TPackManager.GetAtlas(sprite.AtlasName), second = new AtlasAssetData();
			Engine.RegisterResource(sprite.AtlasName, second);
			// A newly registered resource is not seen while the first atlas is still cached.
			Assert.Same(first, TPackManager.GetAtlas(sprite.AtlasName));
			TPackManager.clear();
			Assert.Same(second, TPackManager.GetAtlas(sprite.AtlasName));
		}

		[Fact]
		public void EasingCurvesStartAtTheBeginningAndEndAtTheEnd()
		{
			foreach (System.Func<double, double, double, double, double> ease in new System.Func<double, double, double, double, double>[] { Cubic.EaseIn, Cubic.EaseOut, Cubic.EaseInOut, Linear.EaseNone })
			{
				Assert.Equal(2.0, ease(0, 2, 3, 0.5), 9);
				// With 0 as the first argument each curve gives 2; with the first argument equal
				// to the fourth (0.5) it gives 2 + 3 = 5.
				Assert.Equal(5.0, ease(0.5, 2, 3, 0.5), 9);
			}
		}
	}
}
