// The _Cat heal scene: the cotton swab cleans the dirt spots off the wound, the flask drips on the
// wound until it is clean, then the patch is dragged onto it.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Cat()
		{
			HealScene();

			GameObject cat = Obj("Cat", null, 0, 0, 5);
			Quad(cat, 10, 9);
			Audio(cat, Clip("CatAngry", 1.5f));
			string[] faces = { "Blink:4", "Angry0:6", "Angry1:6", "Angry2:6:12:loop", "Happy0:6", "Happy1:6:12:loop" };
			SpriteAnimsHelper eyes = Sprite(Obj("Eyes", cat, 0, 2, -1), faces);
			SpriteAnimsHelper whiskers = Sprite(Obj("Whiskers", cat, 0, 0.8f, -1), faces);

			// The dirt around the wound, each a sprite that wipes away frame by frame.
			foreach (float x in new[] { -1.5f, 1.5f })
			{
				GameObject dirt = Obj(x < 0 ? "DirtLeft" : "DirtRight", null, x, -1, 3);
				Sprite(dirt, "Wipe:6");
				dirt.Add<DirtSpots>(d => { d.POWERRR = 400; d.radius = 1; });
			}

			GameObject wound = Obj("Wound", null, 0, -1, 2);
			Box(wound, 1.5f, 1);
			GameObject[] wounds = new GameObject[3];
			for (int i = 0; i < wounds.Length; i++)
			{
				wounds[i] = Obj("Wound" + i, wound);
				Sprite(wounds[i], "Wound" + i + ":1");
				if (i > 0) wounds[i].Inactive();
			}
			Wound w = wound.Add<Wound>(c => c.Wounds = wounds);

			// The cotton waits off screen, left, and slides in after two seconds.
			GameObject cotton = Obj("Cotton", null, -10, -3.5f, -1);
			Quad(cotton, 1.2f, 1.2f);
			Audio(cotton);
			Cotton swab = cotton.Add<Cotton>(c =>
			{
				c.InTransform = Obj("CottonIn", null, -6, -3.5f, -1).transform;
				c.OutTransform = Obj("CottonOut", null, -10, -3.5f, -1).transform;
				c.InAudioClip = Clip("CottonIn");
				c.PickAudioClips = Clips("CottonPick1", "CottonPick2");
				c.CorrectAudioClip = Clip("CottonCorrect");
				c.FinishAudioClip = Clip("CottonFinish");
				c.BrushAudioClip = Clip("CottonBrush", 2);
				c.firstTargetColor = new Color(0.8f, 0.7f, 0.5f, 1);
				c.secondTargetColor = new Color(0.5f, 0.4f, 0.3f, 1);
			});

			// The drop: a falling body whose child sprite drips and splats with its own sound.
			GameObject drop = Engine.Prefab("Drop");
			Body(drop);
			Circle(drop, 0.15f);
			drop.Add<Drop>(d => { d.dropSounds = Clips("Drip1", "Drip2"); d.lastDropSound = Clip("DripLast"); });
			GameObject dropSprite = Obj("DropSprite", drop);
			Sprite(dropSprite, "Drop:4", "Splat:6");
			Audio(dropSprite);

			// The flask waits off screen, right, until the cotton is done.
			GameObject flask = Obj("Flask", null, 10, 3, -1);
			Quad(flask, 1.2f, 2);
			Sprite(Obj("Liquid", flask, 0, 0, -0.1f), "Idle:1", "Squeeze:4:12:loop");
			GameObject drip = Obj("Drip", flask);
			FlaskNew bottle = flask.Add<FlaskNew>(f =>
			{
				f.InTransform = Obj("FlaskIn", null, 5, 3, -1).transform;
				f.OutTransform = Obj("FlaskOut", null, 10, 3, -1).transform;
				f.spawnDropsTransform = Obj("DropSpawn", flask, 0, -1.1f).transform;
				f.DropPrefab = drop;
				f.MainAudioSource = Audio(flask);
				f.DripAudioSource = Audio(drip, Clip("Squeeze", 0.2f));
				f.InAudioClip = Clip("FlaskIn");
				f.PickAudioClips = Clips("FlaskPick");
				f.FinishAudioClip = Clip("FlaskFinish");
				f.CancelAudioClip = Clip("FlaskCancel");
			});
			flask.Inactive();

			// The patch slides in once the flask has gone; dropped on the wound it turns into the
			// patch sprite.
			GameObject patch = Obj("Patch", null, 10, -3, -1);
			Quad(patch, 1.5f, 0.7f);
			Audio(patch);
			DragDropObject plaster = patch.Add<DragDropObject>(d =>
			{
				d.MoveToTransform = Obj("PatchGoal", null, 0, -1, -1).transform;
				d.InTransform = Obj("PatchIn", null, 5, -3, -1).transform;
				d.IdleSpriteAnim = d.PickSpriteAnim = d.CorrectSpriteAnim = d.StartAnimClip = d.FinishAnimClip = "";
				d.InAudioClip = Clip("PatchIn");
				d.PickAudioClips = Clips("PatchPick");
				d.CorrectAudioClip = Clip("PatchCorrect");
				d.FinishAudioClip = Clip("PatchFinish");
				d.CancelAudioClip = Clip("PatchCancel");
			});
			patch.Inactive();
			SpriteAnimsHelper patchSprite = Sprite(Obj("PatchSprite", null, 0, -1, 1.5f), "Patch:6");
			patchSprite.gameObject.Inactive();

			cat.Add<Heal_Cat>(h =>
			{
				h.patch = plaster;
				h.patchAnim = patchSprite;
				h.EyeAnim = eyes;
				h.WhiskersAnim = whiskers;
				h.cottonPiece = swab;
				h.flask = bottle;
				h.wound = w;
				h.CarHorn = Clip("CarHorn", 1.5f);
				h.carHornDelay = 0.5f;
			});
		}
	}
}
