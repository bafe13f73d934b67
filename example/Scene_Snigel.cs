// The _Snigel heal scene: the snailworms are dragged out of the snail's labyrinth to its edge, fall down and crawl off.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Snigel()
		{
			HealScene();

			GameObject snigel = Obj("snigel", null, -1, -0.5f, 3);
			Quad(snigel, 8, 7);
			Anim(snigel, "snigelMinigameIdle:2", "snigelMinigameInteract:0.8").Play("snigelMinigameIdle");
			GameObject heal = Obj("Heal_Snigel");
			heal.Add<Heal_Snigel>(h => h.LabyrinthAnim = Sprite(Obj("Labyrinth", snigel, 0, 0, -0.5f), "Idle:1"));

			// Out at the edge of the shell they fall to the ground on the right.
			Transform moveTo = Obj("MoveTo", null, 5, 2, 0).transform;
			Transform finish = Obj("Finish", null, 5.5f, -3.5f, 0).transform;
			Vector2[] at = { new Vector2(-3, 1), new Vector2(-1, -1.5f), new Vector2(1, 1.5f) };
			for (int i = 0; i < at.Length; i++)
			{
				GameObject worm = Obj("Snailworm" + (i + 1), null, at[i].x, at[i].y, 0);
				Body(worm, 0).fixedAngle = true;
				Circle(worm, 0.4f);
				Audio(worm);
				Sprite(Obj("Sprite", worm), "Idle0:4:8", "Blink:3", "Idle1:4:8", "Turn:6", "TurnBlink:3", "Fall:12", "Crawl:8:12:loop");
				worm.Add<Snailworm>(s =>
				{
					s.PickAudioClips = Clips("WormPick1", "WormPick2");
					s.CorrectAudioClips = Clips("WormCorrect");
					s.MoveToTransform = moveTo;
					s.FinishTransform = finish;
				});
			}
		}
	}
}
