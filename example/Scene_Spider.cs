// The _Spider heal scene: the flask comes in; held over the spider's sore eyes it drips on them until all are healed.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Spider()
		{
			HealScene();

			GameObject heal = Obj("Heal_Spider");
			Audio(heal, Clip("SpiderHappy", 1.5f));
			heal.Add<Heal_Spider>();

			GameObject head = Obj("SpiderHead", null, 0, -1.5f, 2);
			Quad(head, 6, 4);
			Anim(head, "spindelMinigameIdle:2", "spindelMinigameInteract:0.8").Play("spindelMinigameIdle");
			float[] eyesX = { -1.8f, -0.6f, 0.6f, 1.8f };
			// The irises share one mesh, as they share one asset in the game.
			Mesh iris = QuadMesh(0.6f, 0.6f);
			for (int i = 0; i < eyesX.Length; i++)
			{
				GameObject eye = Obj("Eye" + (i + 1), head, eyesX[i], 0.5f, -1);
				Circle(eye, 0.4f);
				Anim(eye, "OpenToTired:0.5", "TiredBlink:0.3", "TiredToOpen:0.5", "OpenBlink:0.3", "Close:0.4", "Open:0.4");
				Quad(Obj("Iris", eye, 0, 0, -0.1f)).GetComponent<MeshFilter>().sharedMesh = iris;
				eye.Add<Eye>(e => e.NotHealedColor = new Color(0.8f, 0.2f, 0.2f));
			}

			// It waits above the view on the right and slides in.
			GameObject flask = Obj("FlaskNew", null, 6, 7, 0);
			Quad(flask, 1, 2);
			GameObject liquid = Obj("Liquid", flask, 0, -0.3f, -0.1f);
			Sprite(liquid, "Idle:1", "Squeeze:4:12");
			flask.Add<FlaskNew>(f =>
			{
				f.InTransform = Obj("FlaskIn", null, 5, 2, 0).transform;
				f.OutTransform = Obj("FlaskOut", null, 6, 7, 0).transform;
				f.PickedMesh = QuadMesh(1, 2);
				f.InAudioClip = Clip("FlaskIn");
				f.PickAudioClips = Clips("FlaskPick");
				f.CorrectAudioClip = Clip("FlaskCorrect");
				f.FinishAudioClip = Clip("FlaskFinish");
				f.CancelAudioClip = Clip("FlaskCancel", 0.5f);
				f.spawnDropsTransform = Obj("DropSpawn", flask, 0, -1.2f, 0).transform;
				f.DropPrefab = SpiderDropPrefab();
				f.MainAudioSource = Audio(flask);
				f.DripAudioSource = Audio(Obj("Drip", flask), Clip("Drip", 0.3f));
			});
		}

		static GameObject SpiderDropPrefab()
		{
			GameObject drop = Engine.Prefab("Drop");
			Body(drop);
			Circle(drop, 0.12f);
			GameObject sprite = Obj("DropSprite", drop);
			Sprite(sprite, "Drop:2", "Splat:6");
			Audio(sprite);
			drop.Add<Drop>(d => { d.dropSounds = Clips("DropHit1", "DropHit2"); d.lastDropSound = Clip("DropLast", 1.5f); });
			return drop;
		}
	}
}
