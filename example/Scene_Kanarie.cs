// The _Kanarie heal scene: the dizzy bird. The ice bag is dragged onto the bump; when the bump has
// shrunk the band-aid flies in and is scrubbed on, then the bird goes to feeding.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Kanarie()
		{
			HealScene();

			GameObject bird = Obj("kanarie", null, 0, -0.5f, 2);
			Quad(bird, 4, 5);
			Animation sway = Anim(bird, "BodySway:2", "BodyStill");
			sway.playAutomatically = true;
			ClipOf(sway, "BodySway").wrapMode = WrapMode.Loop;
			GameObject head = Obj("Head", bird, 0, 2, -0.1f);
			GameObject dizzy = Obj("DizzyEyes", head, 0, 0, -0.1f);
			Sprite(dizzy, "Spin:8:12:loop");
			GameObject eyes = Obj("Eyes", head, 0, 0, -0.1f).Inactive();
			Sprite(eyes, "Open:1", "Icebag:8", "Blink:3", "LookUp:4", "BlinkLookUp:3", "Finish:6");
			GameObject mouth = Obj("Mouth", head, 0, -0.8f, -0.1f);
			Sprite(mouth, "Dizzy:4:6:loop", "Icebag:6", "LookUp:4", "Finish:6");
			GameObject bula = Obj("Bula", head, 0.4f, 1.2f, -0.2f);
			Quad(bula, 0.8f, 0.6f);
			Anim(bula, "BulaShrink:1.5");
			GameObject prick = Obj("Prick", head, 0.4f, 1.2f, -0.3f);
			Quad(prick, 0.3f, 0.3f);
			Anim(prick, "Prick:1");

			// The ice bag slides in to the right of the bird and is dropped on the bump.
			Transform rest = Obj("IceBagRest", null, 5, -3, 0).transform;
			GameObject iceBag = Obj("IceBag", null, 10, -3, 0);
			Quad(iceBag, 1.8f, 1.4f);
			Audio(iceBag);
			iceBag.Add<DragDropObject>(d =>
			{
				d.InTransform = rest;
				d.MoveToTransform = Obj("IceBagTarget", bula, 0, 0.5f, -0.5f).transform;
				d.OutTransform = Obj("IceBagOut", null, 10, 4, 0).transform;
				d.IdleSpriteAnim = d.PickSpriteAnim = d.CorrectSpriteAnim = d.StartAnimClip = d.FinishAnimClip = "";
				d.InAudioClip = Clip("IceBagIn");
				d.PickAudioClips = Clips("IceBagPick1", "IceBagPick2");
				d.CorrectAudioClip = Clip("IceBagCorrect");
				d.FinishAudioClip = Clip("IceBagAway");
				d.CancelAudioClip = Clip("IceBagCancel");
			});

			// The band-aid: its pack flies in to the bump, then the sprite is scrubbed on frame by frame.
			GameObject bandAid = Obj("BandAid", null, 0, 0, -1).Inactive();
			Audio(bandAid);
			GameObject inObject = Obj("BandAidPack", bandAid, 9, 5, 0);
			Quad(inObject, 1.2f, 0.6f);
			GameObject sprite = Obj("BandAidSprite", bandAid, 0.4f, 2.7f, 0);
			Sprite(sprite, "Start:4", "Full:10", "Done:1");
			bandAid.Add<ScrubObject_SpriteAnim>(s =>
			{
				s.InObject = inObject.transform;
				s.InTransform = Obj("BandAidInPos", null, 0.4f, 2.7f, -1).transform;
				s.InAudioClip = Clip("BandAidIn");
				s.PickAudioClips = Clips("BandAidPick");
				s.FinishAudioClip = Clip("BandAidFinish");
				s.CancelAudioClip = Clip("BandAidCancel");
				s.ScrubSource = Audio(Obj("ScrubSound", bandAid), Clip("Scrub", 2));
				s.ScrubSource.loop = s.ScrubSource.playOnAwake = true;
				s.ScrubSource.volume = 0;
			});

			GameObject heal = Obj("Heal_Kanarie");
			Audio(heal, Clip("KanarieHappy", 1.5f));
			heal.Add<Heal_Kanarie>(h =>
			{
				h.IceBag = iceBag.GetComponent<DragDropObject>();
				h.BandAid = bandAid.GetComponent<ScrubObject_SpriteAnim>();
				h.EyesAnim = eyes.GetComponent<SpriteAnimsHelper>();
				h.MouthAnim = mouth.GetComponent<SpriteAnimsHelper>();
				h.DizzyEyes = dizzy;
				h.BodySwayAnim = sway;
				h.BulaAnim = bula.animation;
				h.PrickAnim = prick.animation;
			});
		}
	}
}
