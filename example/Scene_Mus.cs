// The _Mus heal scene: the mouse with bubbles floating about it; every bubble popped, it eats the cheese.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Mus()
		{
			HealScene();

			GameObject mus = Obj("mus", null, -5, -3, 2);
			Quad(mus, 3, 3);
			Anim(mus, "musMinigameIdle:2", "musMinigameInteract:0.8").Play("musMinigameIdle");
			GameObject ost = Obj("Ost", null, -3.5f, -3.5f, 1);
			Quad(ost, 1, 1);

			// The scene's touchable sits in the middle of the bubbles: a tap that pops none is a miss.
			GameObject heal = Obj("Heal_Mus", null, 0, 0, 0);
			Audio(heal);
			heal.Add<Heal_Mus>(h =>
			{
				h.missPS = Particles(Obj("MissParticles", heal, 0, 0, -1));
				h.ostAnim = Anim(ost, "OstEat:2");
				h.MissBubbleClip = Clip("MissBubble", 0.5f);
				h.HitBubbleClips = new[] { Clip("BubblePop1", 0.5f), Clip("BubblePop2", 0.5f), Clip("BubblePop3", 0.5f) };
				h.OstClip = Clip("OstCrunch", 1);
				h.EatCrisp = Clip("EatCrisp", 1);
			});

			Vector2[] at = { new Vector2(-2, 1.5f), new Vector2(0.5f, 2.2f), new Vector2(2.5f, 1), new Vector2(-2.5f, -1.2f), new Vector2(0, -2), new Vector2(2.2f, -1.5f) };
			for (int i = 0; i < at.Length; i++)
				MusBubble("Bubble" + (i + 1), at[i]);
		}

		static void MusBubble(string name, Vector2 at)
		{
			GameObject go = Obj(name, null, at.x, at.y, 0);
			go.tag = "Bubble";
			Body(go, 0).drag = 1;
			Circle(go, 0.6f);
			GameObject mesh = Obj("BubbleMesh", go);
			mesh.Add<SkinnedMeshRenderer>(r => { r.sharedMesh = QuadMesh(1.2f, 1.2f); r.sharedMaterial = new Material(Shader.Find("Bubble")); });
			Anim(mesh, "BubbleMeshBounce:0.5");
			Particles(Obj("Burst", go, 0, 0, -0.5f)).duration = 0.5f;
			go.Add<Bubble>();
		}
	}
}
