// The _Worm heal scene: the worm stands tied in a knot, head up and tail down; a finger that starts
// on the tail (below mid-screen) and drags up, or on the head and drags down, loosens the knot a
// step; three steps untie it. Let go too early and the worm gets angry.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Worm()
		{
			HealScene();

			GameObject worm = Obj("Worm", null, 0, 0, 0);
			Audio(worm);
			SpriteAnimsHelper head = WormPart("Head", worm, 2);
			SpriteAnimsHelper body = WormPart("Body", worm, 0);
			SpriteAnimsHelper tail = WormPart("Tail", worm, -2);
			SpriteAnimsHelper knot = Sprite(Obj("Knot", worm, 0, 0, -0.1f), "Tied:1", "Untie:4");
			SpriteAnimsHelper full = Sprite(Obj("FullBody", worm, 0, 0, -0.2f), "Empty:1", "FullBody:8:12", "Kiss:8:12");
			SpriteAnimsHelper eyes = Sprite(Obj("Eyes", worm, 0, 2.3f, -0.3f), "Open:1", "Blink:3:12");
			GameObject ouch = Obj("Ouch", worm);

			worm.Add<Heal_Worm>(w =>
			{
				w.HeadParts = new[] { head };
				w.TailParts = new[] { tail };
				w.BasicParts = new[] { head, body, tail };
				w.Knot = knot;
				w.Fullbody = full;
				w.Eyes = eyes;
				w.Hearticles = Particles(Obj("Hearts", worm, 0, 2.5f, -1));
				w.OuchSource = Audio(ouch);
				w.OuchSounds = Clips("WormOuch1", "WormOuch2");
				w.Stretch = Clips("WormStretch1", "WormStretch2", "WormStretch3");
				w.Open = new[] { Clip("KnotOpen1", 0.8f), Clip("KnotOpen2", 0.8f), Clip("KnotOpen3", 1.2f) };
				w.Opened = Clip("KnotOpened", 1.5f);
				w.Kiss = Clip("WormKiss", 0.8f);
			});
		}

		/// <summary>A part of the worm's body, with every animation the parts play together.</summary>
		static SpriteAnimsHelper WormPart(string name, GameObject worm, float y)
		{
			return Sprite(Obj(name, worm, 0, y, 0), "Standard:4:8:loop", "Happy:4:8:loop", "VeryHappy:4:8:loop", "Idle1:8:12", "Idle2:8:12",
				"Idle3:8:12", "Idle4:8:12", "Angry:6:12:loop", "Squash:6:12", "Stretch:6:12", "FullBody:8:12", "Kiss:8:12");
		}
	}
}
