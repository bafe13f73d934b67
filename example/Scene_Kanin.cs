// The _Kanin heal scene: the rabbit. Three patches slide in on the right and are dragged onto the
// sore spots on the rabbit (each patch a Bone); after the last one the ufo flies by.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Kanin()
		{
			HealScene();

			GameObject kanin = Obj("kanin", null, -2, -0.5f, 2);
			Quad(kanin, 5, 7);
			Animation anim = Anim(kanin, "kaninMinigameIdle:2", "kaninMinigameInteract:1");
			anim.playAutomatically = true;
			ClipOf(anim, "kaninMinigameIdle").wrapMode = WrapMode.Loop;
			string[] face = { "Idle:1", "Sniff:4", "Blink:3", "Happy:6", "HappyToIdle:3", "VeryHappy:8" };
			GameObject leftEye = Obj("LeftEye", kanin, -0.6f, 2.2f, -0.1f);
			Sprite(leftEye, face);
			GameObject rightEye = Obj("RightEye", kanin, 0.6f, 2.2f, -0.1f);
			Sprite(rightEye, face);
			GameObject mouth = Obj("Mouth", kanin, 0, 1.3f, -0.1f);
			Sprite(mouth, face);

			Patch(kanin, 1, -1, 0.5f, 2.5f);
			Patch(kanin, 2, 1, -0.8f, 0);
			Patch(kanin, 3, -0.8f, -2.2f, -2.5f);

			GameObject ufo = Obj("Ufo", null, 0, 3.5f, 0);
			Sprite(ufo, "Hidden:1", "Ufo:24");

			GameObject heal = Obj("Heal_Kanin");
			Audio(heal);
			heal.Add<Heal_Kanin>(h =>
			{
				h.MouthAnim = mouth.GetComponent<SpriteAnimsHelper>();
				h.LeftEyeAnim = leftEye.GetComponent<SpriteAnimsHelper>();
				h.RightEyeAnim = rightEye.GetComponent<SpriteAnimsHelper>();
				h.UfoAnim = ufo.GetComponent<SpriteAnimsHelper>();
				h.UfoSound = Clip("Ufo", 2);
				h.HappySound = Clip("KaninHappy", 1.5f);
				h.ufoSoundVolume = 0.7f;
			});
		}

		/// <summary>Patch n: a sore spot on the rabbit at (x, y) and the patch that slides in to rest at the right.</summary>
		static void Patch(GameObject kanin, int n, float x, float y, float restY)
		{
			GameObject spot = Obj("PatchSpot" + n, kanin, x, y, -0.2f);
			GameObject wound = Obj("Wound" + n, spot, 0, 0, 0.05f);
			Quad(wound, 0.8f, 0.8f);
			GameObject patch = Obj("Patch" + n, null, 10, restY, 0);
			Quad(patch, 1, 1);
			Audio(patch);
			patch.Add<Bone>(b =>
			{
				b.MoveToTransform = spot.transform;
				b.InTransform = Obj("PatchRest" + n, null, 5.5f, restY, 0).transform;
				b.brokenBone = wound;
				b.PickAudioClips = Clips("PatchPick1", "PatchPick2");
				b.CorrectAudioClip = Clip("PatchCorrect");
				b.CancelAudioClip = Clip("PatchCancel");
				b.FinishAudioClip = Clip("PatchFinish");
			});
		}
	}
}
