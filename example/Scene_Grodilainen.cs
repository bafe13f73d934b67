// The _Grodilainen heal scene: the cream tube slides in, a tap squeezes out a dab of cream, and the
// cream is rubbed on the frog's spots.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Grodilainen()
		{
			HealScene();

			GameObject frog = Obj("Grodilainen", null, 0, 0, 6);
			Quad(frog, 10, 8);
			Audio(frog);
			SpriteAnimsHelper mouth = Sprite(Obj("Mouth", frog, 0, 1, -1), "Idle:1", "Annoyed:6", "Happy:6", "HappyToAnnoyed:6", "VeryHappy:8");
			GameObject eyes = Obj("Eyes", frog, 0, 2.5f, -1);
			Quad(eyes, 3, 1);
			Animation eyesAnim = Anim(eyes, "BlinkOpen:0.3", "BlinkSatisfaction:0.3", "BlinkOpenTOBlinkSatisfaction:0.5", "BlinkSatisfactionTOBlinkOpen:0.5");
			GameObject stomach = Obj("Stomach", frog, 0, -1.5f, -1);
			Quad(stomach, 3, 2);
			Animation stomachAnim = Anim(stomach, "StomachRumble:1");
			stomachAnim.playAutomatically = true;
			stomach.Inactive();

			// The spots on the frog's back, each vanishing with its own clip.
			Vector2[] spots = { new Vector2(-2.5f, 0), new Vector2(0, -2), new Vector2(2.5f, 0) };
			for (int i = 0; i < spots.Length; i++)
			{
				GameObject spot = Obj("FrogSpot" + (i + 1), null, spots[i].x, spots[i].y, 4);
				Quad(spot, 1.5f, 1.5f);
				Anim(spot, "SpotVanish:0.5");
				Audio(spot);
				spot.Add<FrogSpot>(s => { s.POWERRR = 150; s.radius = 0.75f; });
			}

			// The dab of cream: it flies from the tube to its place and shrinks away when used.
			GameObject cream = Engine.Prefab("FrogCream");
			Quad(cream, 1, 1);
			Particles(Obj("CreamParticles", cream), true).loop = true;
			cream.Add<FrogCream>(c =>
			{
				c.MainAudioSource = Audio(cream);
				c.BrushAudioSource = Audio(cream, Clip("CreamBrush", 2));
				c.BrushAudioSource.loop = true;
				c.InAudioClip = Clip("CreamIn");
				c.PickAudioClip = Clip("CreamPick");
				c.FinishAudioClip = Clip("CreamFinish");
			});

			// The tube waits off screen, right; it slides in to the screen's edge.
			GameObject tube = Obj("CreamTube", null, 10, -3, 2);
			Quad(tube, 1.5f, 3);
			Box(tube, 1.5f, 3);
			Anim(tube, "TubeWiggle:0.5");
			Audio(tube);
			tube.Add<CreamTube>(t =>
			{
				t.OutTransform = Obj("CreamTubeOut", null, 10, -3, 2).transform;
				t.CreamObj = cream;
				t.SqueezedMesh = QuadMesh(1.5f, 2.6f);
				t.CreamSpawnPos = Obj("CreamSpawnPos", tube, -0.5f, 1.5f).transform;
				t.CreamGoTo = Obj("CreamGoTo", null, 4, -2, 1).transform;
				t.InAudioClip = Clip("TubeIn");
				t.PickAudioClip = Clip("TubeSqueeze");
				t.OutAudioClip = Clip("TubeOut");
			});

			frog.Add<Heal_Grodilainen>(h =>
			{
				h.mouthAnim = mouth;
				h.stomachAnim = stomachAnim;
				h.eyesAnim = eyesAnim;
				h.croakFinal = Clip("CroakFinal", 1.5f);
				h.croakSmall = Clip("CroakSmall", 0.5f);
			});
		}
	}
}
