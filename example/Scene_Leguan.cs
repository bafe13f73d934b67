// The _Leguan heal scene: the iguana on the left, three flies buzzing on the right, walls just
// outside the screen edges. A blocker in front of the mouth keeps free flies out; a fly dragged to
// the mouth is eaten and spat out.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Leguan()
		{
			HealScene();

			GameObject leguan = Obj("leguan", null, -4, -1, 2);
			Quad(leguan, 7, 5);
			Animation anim = Anim(leguan, "leguanMinigameIdle:2", "leguanMinigameInteract:1");
			anim.playAutomatically = true;
			ClipOf(anim, "leguanMinigameIdle").wrapMode = WrapMode.Loop;
			GameObject face = Obj("Face", leguan, 1, 1.5f, -0.1f);
			Sprite(face, "Idle:4:6:loop", "Open:4", "OpenToIdle:4", "Spit:8", "SpitToIdle:4", "Smile:6");
			Transform mouth = Obj("LeguanMouth", leguan, 2, 1.5f, -0.2f).transform;

			Box(Obj("flytrigger", null, -1.5f, 0.5f, 1), 4, 4, true);
			Box(Obj("blocker", null, -1.5f, 0.5f, 1), 3.5f, 3.5f);
			Box(Obj("LeftWall", null, -8.5f, 0), 1, 12);
			Box(Obj("RightWall", null, 8.5f, 0), 1, 12);
			Box(Obj("Floor", null, 0, -5.5f), 18, 1);
			Box(Obj("Ceiling", null, 0, 5.5f), 18, 1);

			Fly(1, 3, 3, mouth);
			Fly(2, 5, 0, mouth);
			Fly(3, 3, -3, mouth);

			GameObject heal = Obj("Heal_Leguan");
			Audio(heal, Clip("LeguanHappy", 1.5f));
			heal.Add<Heal_Leguan>(h => h.FaceAnim = face.GetComponent<SpriteAnimsHelper>());
		}

		static void Fly(int n, float x, float y, Transform mouth)
		{
			GameObject fly = Obj("LeguanFly" + n, null, x, y, 0);
			Body(fly, 0);
			Circle(fly, 0.3f).sharedMaterial = new PhysicsMaterial2D("Fly") { bounciness = 0.5f };
			Audio(fly);
			fly.Add<LeguanFly>(f =>
			{
				f.MoveToTransform = mouth;
				f.FlyAudioClip = Clip("FlyBuzz", 2);
				f.PickAudioClips = Clips("FlyPick");
				f.CorrectAudioClips = Clips("FlyEaten1", "FlyEaten2");
				f.MoveSpeeds = new Vector2(1, 3);
				f.TurnSpeeds = new Vector2(-2, 2);
			});
			Sprite(Obj("FlySprite", fly), "Fly:2:24:loop");
		}
	}
}
