// The _Dog heal scene: fleas hop in the dog's hair and are carried into the jar, over three waves;
// the dog's scratching foot brings each new wave.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Dog()
		{
			HealScene();

			// The jar, bottom centre on the GUI camera: it opens when the first fleas are out,
			// shakes for each flea put in and gets its sticker at the end.
			GameObject jar = GUIObj("Burken", 0, -3.8f, 3, 2.4f);
			Audio(jar);
			Animation jarAnim = Anim(jar, "hundBucketOpen:1", "hundBucketShake:0.5", "hundBucketFinish:1");
			ClipOf(jarAnim, "hundBucketOpen").AddEvent(new AnimationEvent { time = 0.3f, functionName = "OpenSound" });
			GameObject sticker = Obj("Sticker", jar, 0, 0, -0.1f);
			Quad(sticker, 1.5f, 1);
			Anim(sticker, "StickerOn:1").playAutomatically = true;
			sticker.Inactive();
			jar.Add<Burken>(b =>
			{
				b.BugEnterPos = Obj("BugEnterPos", jar, 0, 1.2f).transform;
				b.StickerAnim = sticker.GetComponent<Animation>();
				b.FinishAnimName = "hundBucketFinish";
				b.OpenClip = Clip("JarOpen");
			});

			GameObject bug = Engine.Prefab("Bug");
			Audio(bug);
			bug.Add<Bug>(b =>
			{
				b.JumpSounds = Clips("FleaJump1", "FleaJump2");
				b.JarSounds = Clips("FleaInJar");
				b.CatchSounds = Clips("FleaCatch1", "FleaCatch2");
				b.sizeToHit = 0.75f;
			});
			Sprite(Obj("BugSprite", bug, 0, 0.5f), "Idle:4:8:loop", "Jump:6", "Walk:4:12:loop", "Struggle:4:12:loop");

			// The scratching foot: its clip scratches, lets out the fleas and has them laugh.
			GameObject foot = Engine.Prefab("Foot");
			foot.transform.localPosition = new Vector3(4, 2, 1);
			Quad(foot, 2, 3);
			Audio(foot, Clip("Scratch", 0.8f));
			AnimationClip scratch = Anim(foot, "FootScratch:2").clip;
			scratch.AddEvent(new AnimationEvent { time = 0.4f, functionName = "Scratch" });
			scratch.AddEvent(new AnimationEvent { time = 0.9f, functionName = "SpawnBugs" });
			scratch.AddEvent(new AnimationEvent { time = 1.0f, functionName = "BugsLaugh" });
			foot.Add<FootAnimEvents>(f => f.SpawnBugsPos = Obj("SpawnBugsPos", foot, 0, -1.5f).transform);

			GameObject dog = Obj("Dog", null, 0, 0, 10);
			Quad(dog, 16, 10);
			Audio(dog);
			dog.Add<Heal_Dog>(h =>
			{
				h.BugPrefabs = new[] { bug };
				h.HairMat = new Material(Shader.Find("Sprite")) { name = "Hair" };
				h.HairMeshes = new[] { QuadMesh(0.3f, 0.8f), QuadMesh(0.4f, 0.6f) };
				h.HairSize = new Vector2(1, 1);
				h.FootPrefab = foot;
				h.burken = jar.GetComponent<Burken>();
				h.fleaShouts = Clips("FleaLaugh1", "FleaLaugh2");
			});
		}
	}
}
