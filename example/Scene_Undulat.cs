// The _Undulat heal scene: a lump of chewing gum sits on the budgie's chest; five pulls on it, each
// a drag of the gum strand out to its full length, pluck it off piece by piece.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Undulat()
		{
			HealScene();

			GameObject undulat = Obj("Undulat", null, 0, 0, 0);
			Audio(undulat);
			GameObject bird = Obj("Bird", undulat, 0, 0.5f, 0);
			Quad(bird, 3, 3.5f);
			// Bird and gum get the same three clip names and lengths.
			Animation birdAnim = Anim(bird, "Idle:2", "Select:0.5", "Fly:2.5");
			GameObject gum = Obj("Gum", bird, 0.3f, -0.8f, -0.2f);
			Animation gumAnim = Anim(gum, "Idle:2", "Select:0.5", "Fly:2.5");
			GameObject[] parts = new GameObject[5];
			// Five gum lumps grow from 0.3 to 0.9 units in steps of 0.15 (i = 4 gives 0.3 + 0.6);
			// only the last and largest starts active.
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = Obj("BigGum" + (i + 1), gum);
				Quad(parts[i], 0.3f + 0.15f * i, 0.3f + 0.15f * i);
				if (i < parts.Length - 1) parts[i].SetActive(false);
			}
			// The grab spot sits at the gum's centre, 0.1 in front of it.
			GameObject grabSpot = Obj("GumGrabSpot", gum, 0, 0, -0.1f);
			GameObject strand = Obj("Tuggummi", gum, 0, 0, -0.1f);
			// The strand is built as a root with a scale joint under it and a tip 0.1 below as the
			// root's sibling, all under Tuggummi.
			GameObject root = Obj("TuggummiRoot", strand);
			GameObject scale = Obj("TuggummiScale", root);
			Quad(scale, 0.15f, 0.15f);
			GameObject tip = Obj("TuggummiSpets", strand, 0, -0.1f, 0);
			Quad(tip, 0.3f, 0.3f);

			undulat.Add<Heal_Undulat>(h =>
			{
				h.TuggummiObj = strand;
				h.BirdTransform = bird.transform;
				h.TuggummiRootJoint = root.transform;
				h.TuggummiSpetsJoint = tip.transform;
				h.TuggummiGrabSpot = grabSpot.transform;
				h.TuggummiScaleJoint = scale.transform;
				h.BigGumParts = parts;
				// Five offsets, one per entry of BigGumParts, falling by 0.1 from 0.4 to 0.
				h.birdHeighOffsets = new[] { 0.4f, 0.3f, 0.2f, 0.1f, 0 };
				// Both gum particle systems stand unparented at the origin, in front at z -1.
				h.GumParticle = Particles(Obj("GumParticle", null, 0, 0, -1));
				h.GumSplats = Particles(Obj("GumSplats", null, 0, 0, -1));
				h.BirdAnim = birdAnim;
				h.GumAnim = gumAnim;
				h.GumPick = Clip("GumPick", 0.4f);
				h.GumSound = Clip("GumSound", 0.5f);
				h.Chirps = Clips("Chirp0", "Chirp1", "Chirp2", "Chirp3", "Chirp4", "Chirp5");
				h.ChirpLong = Clip("ChirpLong", 1.5f);
			});
		}
	}
}
