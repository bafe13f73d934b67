// The feeding scene (_Feeding) and the FeedAnimals/NAME prefabs that Feed_Scene loads: foods on the
// floor, walls at the screen edges, and the selected animal with its mouth on the right.
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		public static void Feeding()
		{
			MainCamera();
			GameController();
			GameObject scene = Obj("Feed_Scene");
			scene.Add<Feed_Scene>(s => { s.LeftWall = Box(Obj("LeftWall", scene), 1, 12); s.RightWall = Box(Obj("RightWall", scene), 1, 12); });
			Box(Obj("Floor", scene, 0, -5.5f), 18, 1);
			Box(Obj("Ceiling", scene, 0, 5.5f), 18, 1);
			GameObject foods = Obj("Foods", null, 0, -3.5f);
			Food(foods, "Apple", -6, 0, 4, null);
			Food(foods, "Seed", -1.5f, 0, 0, f => f.singleBiteOverride = true, "Seed:1");
			Food(foods, "Carrot", -4, 0, 3, f => { f.NeedToHoldForFeed = true; f.useFixedAngle = true; f.fixedAngle = -30; });
			GameObject fly = Food(foods, "Fly", -5, 5.5f, 0, f => { f.singleBiteOverride = true; f.pickSize = 0.6f; }, "Fly:2:24:loop");
			fly.rigidbody2D.drag = 5;
			fly.Add<FoodFly>(f => { f.MoveSpeeds = new Vector2(0.5f, 1.5f); f.TurnSpeeds = new Vector2(-2, 2); f.sizeToPick = 0.6f; });
		}

		/// <summary>
		/// A food of pieces (0: single bite): body, sprite with one frame a piece, a collider for each
		/// count of pieces eaten (a new one touches the mouth again after each bite), crumbs.
		/// </summary>
		static GameObject Food(GameObject parent, string name, float x, float y, int pieces, Action<Food> set, string sprite = null)
		{
			GameObject go = Obj(name, parent, x, y);
			Body(go, 0).drag = 0.5f;
			if (name == "Fly") Audio(go, Clip("FlyBuzz", 2)).loop = true;
			Sprite(Obj("Sprite", go), sprite ?? "Bites:" + pieces + ":0");
			GameObject[] colliders = new GameObject[pieces + 1];
			for (int i = 0; i <= pieces; i++)
			{
				colliders[i] = Obj("Collider" + i, go);
				Circle(colliders[i], 0.5f - 0.05f * i);
				if (i > 0) colliders[i].SetActive(false);
			}
			Particles(Obj("Crumbs", go));
			go.Add<Food>(f => { f.MyColliderCache = colliders; f.BiteSounds = Clips("Bite1", "Bite2"); f.CollisionSounds = Clips("Bump"); if (set != null) set(f); });
			return go;
		}

		static void FeedAnimals()
		{
			foreach (string name in Shared.Animals)
				Engine.RegisterResource("FeedAnimals/" + name, FeedAnimal(name, name == "Leguan"));
		}

		/// <summary>An animal to feed: its sprite, the mouth, the eating sound and two parallax layers.</summary>
		static GameObject FeedAnimal(string name, bool brokenEat)
		{
			GameObject go = Engine.Prefab(name);
			Audio(go);
			Feed_Animal.ParallaxObject Layer(string layer, float z, float k)
			{
				GameObject l = Obj(layer, go, 0, 0, z);
				Quad(l, 20, 12);
				return new Feed_Animal.ParallaxObject { ObjectTransform = l.transform, ParallaxMultiplier = new Vector2(k, k) };
			}
			go.Add<Feed_Animal>(a => { a.ParallaxObjects = new[] { Layer("Room", 20, 0.02f), Layer("Window", 15, 0.05f) }; a.eatDelay = 0.25f; });
			string[] anims = { "Happy:4:6:loop", "Eat:6:12", "VeryHappy:8:12", "Sleepy:12:6" };
			Sprite(Obj("Body", go, 4, -1, 2), brokenEat ? new[] { anims[0], anims[1], anims[2], anims[3], "StartEat:3:12", "EndEat:3:12" } : anims);
			GameObject mouth = Obj("Mouth", go, 3, 0.5f, 1);
			Circle(mouth, 0.6f, true);
			mouth.Add<MouthScript>();
			return go;
		}
	}
}
