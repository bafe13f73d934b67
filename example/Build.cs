// Small helpers that keep each scene short: objects, placeholder art (clips with lengths, blank
// textures, unit quads) and the parts every scene shares.
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Build
	{
		public static readonly int GUILayer = LayerMask.NameToLayer("GUIObjects");
		static int atlases;

		/// <summary>An object under parent (or a root), at a local position.</summary>
		public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = Engine.Create(name, parent != null ? parent.transform : null);
			go.transform.localPosition = new Vector3(x, y, z);
			if (parent != null) go.layer = parent.layer;
			return go;
		}

		public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
		{
			T c = go.AddComponent<T>();
			if (set != null) set(c);
			return c;
		}

		public static GameObject Inactive(this GameObject go) { go.SetActive(false); return go; }

		public static AudioClip Clip(string name, float length = 1) { return new AudioClip { name = name, length = length }; }
		public static AudioClip[] Clips(params string[] names) { return names.Select(n => Clip(n)).ToArray(); }

		public static AudioSource Audio(GameObject go, AudioClip clip = null)
		{
			return go.Add<AudioSource>(a => { a.clip = clip; a.playOnAwake = false; });
		}

		/// <summary>Clips as "Name" (1 s) or "Name:seconds"; the first is the default clip.</summary>
		public static Animation Anim(GameObject go, params string[] clips)
		{
			Animation anim = go.Add<Animation>(a => a.playAutomatically = false);
			foreach (string c in clips)
			{
				string[] p = c.Split(':');
				anim.clips.Add(new AnimationClip { name = p[0], length = p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1 });
			}
			anim.clip = anim.clips[0];
			return anim;
		}

		public static AnimationClip ClipOf(Animation anim, string name) { return anim.clips.First(c => c.name == name); }

		public static Mesh QuadMesh(float w = 1, float h = 1)
		{
			return new Mesh
			{
				name = "Quad",
				vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0) },
				colors = Enumerable.Repeat(Color.white, 4).ToArray(),
				uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
				triangles = new[] { 0, 2, 1, 2, 3, 1 },
			};
		}

		/// <summary>A blank quad of w by h world units, with its own material.</summary>
		public static MeshRenderer Quad(GameObject go, float w = 1, float h = 1)
		{
			go.Add<MeshFilter>(f => f.sharedMesh = QuadMesh(w, h));
			return go.Add<MeshRenderer>(r => r.sharedMaterial = new Material(Shader.Find("Sprite")) { name = go.name });
		}

		/// <summary>
		/// A sprite with its own blank atlas: animations as "Name" (4 frames at 12 fps, holding its
		/// last frame) or "Name:frames[:fps][:loop]"; the first plays at start.
		/// </summary>
		public static SpriteAnimsHelper Sprite(GameObject go, params string[] anims)
		{
			if (go.GetComponent<Renderer>() == null) Quad(go);
			AtlasAssetData atlas = new AtlasAssetData { name = "Atlas" + (++atlases) };
			atlas.TexturePackerAtlas = new TPAtlas { Texture = new Texture2D(256, 256) { name = atlas.name } };
			SpriteAnimsHelper sprite = go.Add<SpriteAnimsHelper>(s => s.AtlasName = "Atlases/" + atlas.name);
			var frames = new System.Collections.Generic.List<string>();
			sprite.Animations = anims.Select(a =>
			{
				string[] p = a.Split(':');
				int count = p.Length > 1 && char.IsDigit(p[1][0]) ? int.Parse(p[1]) : 4;
				SpriteAnimsHelper.SpriteAnimation s = new SpriteAnimsHelper.SpriteAnimation
				{
					Name = p[0], FirstFrame = frames.Count, FrameCount = count,
					FPS = p.Length > 2 && char.IsDigit(p[2][0]) ? float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : 12,
					Loop = p.Contains("loop"),
				};
				for (int i = 0; i < count; i++)
				{
					string key = p[0] + "_" + i;
					frames.Add(key);
					atlas.FramesKeys.Add(key);
					atlas.FramesValues.Add(new TPAtlasTexture { UVRect = new Rect(0, 0, 1, 1) });
				}
				return s;
			}).ToArray();
			sprite.Frames = frames.ToArray();
			Engine.RegisterResource(sprite.AtlasName, atlas);
			return sprite;
		}

		/// <summary>The scene's main camera: orthographic, size 5, ten units back, drawing all but the GUI layer.</summary>
		public static Camera MainCamera(float x = 0, float y = 0)
		{
			GameObject go = Obj("Main Camera", null, x, y, -10);
			go.tag = "MainCamera";
			return go.Add<Camera>(c => c.cullingMask = ~(1 << GUILayer));
		}

		/// <summary>A GUI object in front of the GUI camera, at a point of its view (x -8..8, y -5..5).</summary>
		public static GameObject GUIObj(string name, float x, float y, float w = 1.5f, float h = 1.5f)
		{
			GameObject go = Obj(name, null, Shared.GUICameraX + x, y, 0);
			go.layer = GUILayer;
			Quad(go, w, h);
			return go;
		}

		public static Rigidbody2D Body(GameObject go, float gravity = 1, bool kinematic = false)
		{
			return go.Add<Rigidbody2D>(b => { b.gravityScale = gravity; b.isKinematic = kinematic; });
		}

		public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false)
		{
			return go.Add<BoxCollider2D>(c => { c.size = new Vector2(w, h); c.isTrigger = trigger; });
		}

		public static CircleCollider2D Circle(GameObject go, float r = 0.5f, bool trigger = false)
		{
			return go.Add<CircleCollider2D>(c => { c.radius = r; c.isTrigger = trigger; });
		}

		public static ParticleSystem Particles(GameObject go, bool playOnAwake = false)
		{
			return go.Add<ParticleSystem>(p => { p.playOnAwake = playOnAwake; p.loop = false; });
		}

		/// <summary>Every scene's Game_Controller, with its two prefabs and the pause handler.</summary>
		public static void GameController()
		{
			GameObject go = Obj("Game_Controller");
			go.Add<Game_Controller>(g => { g.VirtualTouchHandler = Shared.TouchPrefab; g.GUICamera = Shared.GUIPrefab; });
			go.Add<PauseHandler>();
		}

		/// <summary>What every heal scene has: its main camera, the Game_Controller and the home button, top left on the GUI camera.</summary>
		public static Camera HealScene()
		{
			Camera cam = MainCamera();
			GameController();
			GameObject home = GUIObj("HomeButton", -7, 4);
			Audio(home, Clip("ButtonClick"));
			home.Add<GUI_Button_Home>();
			return cam;
		}
	}
}
