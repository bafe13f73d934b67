// The _Snakey heal scene: taps crack the egg piece by piece; it breaks, the pieces fall away and the snakes come out.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Snakey()
		{
			HealScene();

			GameObject heal = Obj("Heal_Snakey");
			Audio(heal);
			Heal_Snakey h = heal.Add<Heal_Snakey>();
			h.LeftWall = Box(Obj("LeftWall", null, -9, 0), 2, 20);
			h.RightWall = Box(Obj("RightWall", null, 9, 0), 2, 20);
			h.crackSound = new[] { Clip("EggCrack1", 0.4f), Clip("EggCrack2", 0.4f), Clip("EggCrack3", 0.4f) };
			h.eggCrashSound = Clip("EggCrash", 1);
			h.whistleSound = Clip("Whistle", 1);
			h.EggCrashSource = Audio(Obj("EggCrashSource", heal), h.eggCrashSound);
			h.PiecesLeftForFinish = 4;

			// Worms (the baby snakes) wait inside the egg, behind its pieces.
			h.OrmSprites = new[] { Sprite(Obj("Orm1", null, -0.6f, -0.5f, 2), "Wiggle:6"), Sprite(Obj("Orm2", null, 0.6f, -0.5f, 2), "Wiggle:6") };

			GameObject egg = Obj("Egg", null, 0, 0, 0);
			h.wholeEgg = Obj("WholeEgg", egg, 0, 0, 0.5f);
			Quad(h.wholeEgg, 3, 4);
			h.crackParticles = Particles(Obj("CrackParticles", egg, 0, 0, -1));
			for (int i = 0; i < 12; i++)
			{
				GameObject piece = Obj("EggPiece" + (i + 1), egg, -1 + i % 3, 1.5f - i / 3, 0);
				Box(piece);
				Quad(piece).enabled = false;
				Body(piece, 1, true);
				Particles(piece);
				piece.Add<EggPiece>();
			}

			// Pushes the falling pieces out to the sides.
			GameObject push = Obj("PushAway", null, 0, -1, 0);
			Box(push, 4, 4, true);
			push.Add<PushAway2D>();
			h.PushAwayObj = push;
		}
	}
}
