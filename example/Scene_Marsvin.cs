// The _Marsvin heal scene: the guinea pig's teeth. Pressing the toothpaste tube on the GUI
// squeezes paste on the toothbrush icon; the real toothbrush then appears there and is scrubbed
// over the junk between the teeth until none is left.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Marsvin()
		{
			// HealScene's camera is kept because the looping brushing sound and Heal_Marsvin are
			// both put on its object further down.
			Camera cam = HealScene();

			GameObject face = Obj("Face", null, 0, 0, 2);
			Quad(face, 8, 8);
			GameObject eyes = Obj("Eyes", face, 0, 2, -0.1f);
			Quad(eyes, 3, 1);
			GameObject cheekLeft = Obj("CheekLeft", face, -2.2f, -0.8f, -0.2f);
			Quad(cheekLeft, 2, 2);
			GameObject cheekRight = Obj("CheekRight", face, 2.2f, -0.8f, -0.2f);
			Quad(cheekRight, 2, 2);
			GameObject mouth = Obj("Mouth", face, 0, -1.5f, -0.1f);
			Quad(mouth, 4, 1.2f);
			for (int i = 0; i < 3; i++)
			{
				// The three junk bits sit at x -1.2, 0 and 1.2 on the mouth's line at y -1.5, with
				// z -0.3 so they lie in front of the mouth quad at -0.1.
				GameObject junk = Obj("Junk" + (i + 1), face, -1.2f + 1.2f * i, -1.5f, -0.3f);
				Quad(junk, 0.3f, 0.3f);
				Anim(junk, "JunkAway:0.5");
				junk.Add<JunkBetweenTeeth>(j => { j.POWERRR = 100; j.radius = 0.5f; });
			}
			ParticleSystem[] sparkles = new ParticleSystem[3];
			// One sparkle per junk bit, at the same x values and 0.3 higher; Toothbrush receives
			// this array as its particles.
			for (int i = 0; i < 3; i++)
				sparkles[i] = Particles(Obj("Sparkle" + (i + 1), face, -1.2f + 1.2f * i, -1.2f, -0.5f));

			// The toothbrush waits inactive; the toothpaste button puts it where the GUI icon was.
			GameObject brush = Obj("Toothbrush", null, 0, 0, -2.5f).Inactive();
			Quad(brush, 3, 0.5f);
			Audio(brush);
			Anim(brush, "TB_Straighten:0.3", "TB_GoBack:0.3");
			GameObject tip = Obj("Tip", brush, -1.3f, 0.1f, 0);
			GameObject paste = Obj("ToothPaste", tip, 0, 0.2f, 0);
			ParticleSystem foam = Particles(paste, true);
			// Looping with an emission rate of zero, the foam emits nothing until its rate is
			// raised.
			foam.loop = true;
			foam.emissionRate = 0;
			brush.Add<Toothbrush>(t =>
			{
				t.Tip = tip.transform;
				t.particles = sparkles;
				t.JunkAway = Clip("JunkAway");
				t.PickToothbrush = Clips("PickToothbrush1", "PickToothbrush2");
				t.Twinkle = Clips("Twinkle1", "Twinkle2", "Twinkle3");
				// GoOutPos stands at x 12, well right of the face, at the brush's own z of -2.5.
				t.GoOutPos = Obj("GoOutPos", null, 12, -3, -2.5f).transform;
			});

			GameObject tube = GUIObj("ToothPasteButton", 5.5f, -2.2f, 2.5f, 1);
			Audio(tube, Clip("Squeeze"));
			GameObject icon = Obj("ToothbrushIcon", tube, 0, -1.5f, 0);
			// The icon is the same 3 by 0.5 quad as the real brush.
			Quad(icon, 3, 0.5f);
			Sprite(Obj("PasteSqueeze", tube, -1.3f, -1.2f, -0.1f), "Idle:1", "Toothpaste:8");
			tube.Add<ToothPasteButton>(b =>
			{
				b.interactiveToothbrush = brush;
				b.GUIToothBrush = icon.transform;
				// SqueezedMesh is a 2.5 by 0.8 quad; ToothPasteMF is the MeshFilter of the tube
				// object itself, not of the icon or the paste sprite.
				b.SqueezedMesh = QuadMesh(2.5f, 0.8f);
				b.ToothPasteMF = tube.GetComponent<MeshFilter>();
				b.AwayAudioClip = Clip("TubeAway");
				b.awayAudioDelay = 0.3f;
			});

			AudioSource brushing = Audio(cam.gameObject, Clip("Brushing", 2));
			brushing.loop = true;
			cam.gameObject.Add<Heal_Marsvin>(h =>
			{
				h.EyesTransform = eyes.transform;
				h.CheekLeft = cheekLeft.transform;
				h.CheekRight = cheekRight.transform;
				h.Mouth = mouth.transform;
				// ToothPaste is the paste object on the brush tip, the one carrying the foam
				// particles, not the GUI tube.
				h.ToothPaste = paste.transform;
				h.Face = face.transform;
			});
		}
	}
}
