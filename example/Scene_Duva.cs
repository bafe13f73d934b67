// The _Duva heal scene: the pigeon's wing bones are dragged into their slots, the wing mends, then
// the bandage is scrubbed on.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Duva()
		{
			HealScene();

			GameObject duva = Obj("Duva", null, 0, 0, 6);
			Quad(duva, 8, 8);
			Audio(duva);
			Animation finish = Anim(Obj("DuvaBody", duva, 0, 0, -0.5f), "WingFlap:1.5");
			GameObject wing = Obj("Wing", null, 2, 0, 5);
			Quad(wing, 4, 5);
			Animation wingAnim = Anim(wing, "WingHeal:2");

			// Three bones slide in to the left; each has its slot on the wing, where a broken bone
			// shows until it is mended.
			Vector2[] slots = { new Vector2(1, 1.5f), new Vector2(2.5f, 0), new Vector2(1, -1.5f) };
			for (int i = 0; i < slots.Length; i++)
			{
				int n = i + 1;
				GameObject slot = Obj("Slot" + n, wing, slots[i].x - 2, slots[i].y, -1);
				GameObject broken = Obj("BrokenBone" + n, slot);
				Quad(broken, 0.4f, 1.2f);
				GameObject bone = Obj("Bone" + n, null, -10, 2 - 2 * i, 2);
				Quad(bone, 0.4f, 1.2f);
				Audio(bone);
				bone.Add<Bone>(b =>
				{
					b.MoveToTransform = slot.transform;
					b.InTransform = Obj("Bone" + n + "In", null, -6, 2 - 2 * i, 2).transform;
					b.brokenBone = broken;
					b.PickAudioClips = Clips("BonePick");
					b.CorrectAudioClip = Clip("BoneCorrect");
					b.FinishAudioClip = Clip("BoneFinish");
					b.CancelAudioClip = Clip("BoneCancel");
				});
			}

			// The bandage: its roll comes in, the first step wraps by itself, the next two are
			// scrubbed on.
			GameObject bandage = Obj("Bandage", null, 2, 0, 3);
			Quad(bandage, 3, 3);
			Audio(bandage);
			GameObject roll = Obj("BandageRoll", bandage, 8, 0, -1);
			Quad(roll, 1, 1);
			Animation[] steps = new Animation[3];
			GameObject[] statics = new GameObject[3];
			for (int i = 0; i < steps.Length; i++)
			{
				GameObject step = Obj("BandageStep" + i, bandage, 0, 0, -0.5f);
				Quad(step, 3, 3);
				steps[i] = Anim(step, "Take 001:" + (i == 0 ? "1" : "1.5"));
				steps[i].playAutomatically = true;
				step.Inactive();
				statics[i] = Obj("BandageStatic" + i, bandage, 0, 0, -0.4f);
				Quad(statics[i], 3, 3);
				statics[i].Inactive();
			}
			GameObject scrub = Obj("ScrubSound", bandage);
			AudioSource scrubSound = Audio(scrub, Clip("BandageScrub", 2));
			scrubSound.loop = true;
			scrubSound.playOnAwake = true;
			scrubSound.volume = 0;
			ScrubObject_LegacyAnimations wrap = bandage.Add<ScrubObject_LegacyAnimations>(s =>
			{
				s.InObject = roll.transform;
				s.InTransform = Obj("BandageIn", bandage, 0, 0, -1).transform;
				s.AnimationSteps = steps;
				s.StaticSteps = statics;
				s.ScrubSource = scrubSound;
				s.scrubMultiplier = 0.02f;
				s.InAudioClip = Clip("BandageIn");
				s.PickAudioClips = Clips("BandagePick");
				s.FinishAudioClip = Clip("BandageFinish");
				s.CancelAudioClip = Clip("BandageCancel");
			});
			bandage.Inactive();

			duva.Add<Heal_Duva>(h =>
			{
				h.crackBones = Clip("CrackBones");
				h.wingMove = Clip("WingMove");
				h.Bandage = wrap;
				h.WingAnim = wingAnim;
				h.WingFinishAnim = finish;
			});
		}
	}
}
