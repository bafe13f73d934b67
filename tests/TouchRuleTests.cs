/*
 * Checks VirtualTouch rules in this process: whether a button that loads _Menu gets pressed, and
 * which of two overlapping animals takes a tap.
 */
using UnityEngine;
using Xunit;
using static Host.Build;

namespace Tests
{
	/// <summary>The touch handler's rules, on a button that goes to the menu and on animals of the waiting room.</summary>
	[Collection("in game")]
	public class TouchRuleTests
	{
		static void ButtonScene()
		{
			InGame.Load("_Button", () => GUIObj("Button", 0, 0, 2, 2).Add<GUI_Button_Back>(b => b.LoadLevelName = "_Menu"));
		}

		static bool Pressed(params string[] commands)
		{
			// A press is detected only by the _Menu load that the button's back action prints.
			return InGame.Run(commands).Contains("scene loaded _Menu");
		}

		[Fact]
		public void AFingerHeldWhenTheTouchesAreDroppedPressesNothing()
		{
			ButtonScene();
			InGame.Run("down Button");
			VirtualTouch.VTouches = null;
			// Touches dropped while a finger is down make the following up press nothing, yet a
			// fresh tap still works.
			Assert.False(Pressed("up", "wait 2"));
			Assert.True(Pressed("down Button", "up", "wait 2"));
		}

		[Fact]
		public void NoTouchIsHandedOutWhileInputIsBusy()
		{
			ButtonScene();
			VirtualTouch.inputBusy = true;
			Assert.False(Pressed("down Button", "up", "wait 2"));
			VirtualTouch.inputBusy = false;
			Assert.True(Pressed("down Button", "up", "wait 2"));
		}

		[Fact]
		public void AFingerSlidOffAButtonBeforeLiftingDoesNotPressIt()
		{
			ButtonScene();
			Assert.False(Pressed("down Button", "move 100 100", "up", "wait 2"));
			// Sliding to 100 100 leaves the button; sliding to 700 440 keeps the finger on it.
			Assert.True(Pressed("down Button", "move 700 440", "up", "wait 2"));
		}

		[Fact]
		public void OfTwoAnimalsUnderAFingerTheNearestTakesIt()
		{
			foreach (string[] animals in new[] { new[] { "Dog", "Cat" }, new[] { "Cat", "Dog" } })
			{
				// Each order gets its own scene name, because Load registers a name only once. Dog
				// gets 0 as the last Obj argument and Cat gets 1, and in both orders the Dog scene
				// must load.
				InGame.Load("_Pair" + animals[0], () =>
				{
					foreach (string name in animals)
						Obj(name, null, 0, 0, name == "Dog" ? 0 : 1).Add<CharacterSelect_Character>(c => c.AnimalName = name);
				});
				Assert.Contains("scene loaded _Dog", InGame.Run("down 640 400", "up", "wait 3"));
			}
		}
	}
}
