// The shared scenes (_Intro, _Loader, _Menu, _CharacterSelect) and the two prefabs that
// Game_Controller instantiates: the touch handler and the GUI camera with GUI_Controller.
using System;
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static class Shared
	{
		/// <summary>
		/// Local x given to the GUI camera prefab in Prefabs; that camera culls to GUILayer alone.
		/// </summary>
		public const float GUICameraX = 100;
		/// <summary>
		/// Both are filled by Prefabs, which Register runs before any scene is registered.
		/// </summary>
		public static GameObject TouchPrefab, GUIPrefab;

		/// <summary>The animals of the waiting room, in the order of the heal scenes.</summary>
		public static readonly string[] Animals = { "Cat", "Dog", "Duva", "Grodilainen", "Kanarie", "Kanin", "Leguan", "Marsvin", "Mus", "Snakey", "Snigel", "Spider", "Turtle", "Undulat", "Worm" };

		public static void Prefabs()
		{
			TouchPrefab = Engine.Prefab("VirtualTouchHandler");
			TouchPrefab.Add<VirtualTouch>();

			GameObject gui = GUIPrefab = Engine.Prefab("GUICamera");
			gui.layer = GUILayer;
			gui.transform.localPosition = new Vector3(GUICameraX, 0, -10);
			// The mask 1 << GUILayer limits it to GUILayer objects, and depth 1 draws it after
			// cameras of lower depth.
			gui.Add<Camera>(c => { c.cullingMask = 1 << GUILayer; c.depth = 1; });
			GUI_Controller g = gui.Add<GUI_Controller>();
			g.RegularGardinPrefab = Curtain("Gardin");
			g.StarGardinPrefab = Curtain("StarGardin");
			g.CloudGardinPrefab = Curtain("CloudGardin");
			// Local z 1 puts the inactive fade plane one unit in front of the camera at z -10; its
			// 16 by 10 size matches the 16:10 screen Register sets.
			GameObject fade = Obj("FadePlane", gui, 0, 0, 1).Inactive();
			g.FadePlane = Quad(fade, 16, 10);
			g.FadeShader = Shader.Find("Fade");
			g.ColorShader = Shader.Find("Color");
			g.LoaderNoColor = Sprite(Obj("LoaderNoColor", gui, 6, -4, 2).Inactive(), "Load:16:12:loop");
			g.LoaderColor = Sprite(Obj("LoaderColor", gui, 6, -4, 2).Inactive(), "Load:16:12:loop");
			g.GardinOpenSound = Clip("GardinOpen");
			g.GardinCloseSound = Clip("GardinClose");
			g.GUI_SoundSource = Audio(Obj("GUISound", gui));
			g.Music_SoundSource = Audio(Obj("Music", gui));
			// Only the main music source is set to loop.
			g.Music_SoundSource.loop = true;
			g.Music_Intro_SoundSource = Audio(Obj("MusicIntro", gui));
			g.Music_JingleSource = Audio(Obj("Jingle", gui));
			g.WaitingRoomMusic = Clip("WaitingRoomMusic", 60);
			g.MinigameMusic = Clip("MinigameMusic", 60);
			g.MinigameMusicIntro = Clip("MinigameMusicIntro", 4);
			g.Jingle = Clip("Jingle", 2);
			g.WakerKlocken = Clip("WakerKlocken", 2);
			g.Snore = Clip("Snore", 30);

			// The reset panel waits below the view; its clips slide it in and out.
			GameObject flerp = Obj("ResetFlerp", gui, 0, -12, 5);
			g.ResetFlerp = Anim(flerp, "ResetButtonEnter", "ResetButtonAway");
			Audio(flerp);
			flerp.Add<PlaySoundAnimEvent>(e => e.ClipToPlay = Clip("Whoosh"));
			// The event at time 0 calls PlayAudioClip on the flerp's components, where
			// PlaySoundAnimEvent holds the Whoosh clip.
			ClipOf(g.ResetFlerp, "ResetButtonEnter").AddEvent(new AnimationEvent { time = 0, functionName = "PlayAudioClip" });
			// Enter moves the panel's y linearly from -12 to 0 in one second and Away back from 0
			// to -12, matching its start at y -12.
			ClipOf(g.ResetFlerp, "ResetButtonEnter").SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, -12, 1, 0));
			ClipOf(g.ResetFlerp, "ResetButtonAway").SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 0, 1, -12));
			GameObject home = Obj("ResetHome", flerp, -2, 0, 0);
			Quad(home, 2, 2);
			// The home button opts out of the back key while the restart button keeps the default
			// true; both get the same ResetFlerp animation.
			g.FlerpHomeButton = home.Add<GUI_Button_Home>(b => { b.ResetFlerp = g.ResetFlerp; b.availableForBackInput = false; });
			GameObject reset = Obj("ResetButton", flerp, 2, 0, 0);
			Quad(reset, 2, 2);
			g.FlerpRestartButton = reset.Add<GUI_Button_Reset>(b => b.ResetFlerp = g.ResetFlerp);
		}

		/// <summary>
		/// Each curtain is a prefab on GUILayer, so only the GUI camera draws it, covering the same
		/// 16 by 10 as the fade plane.
		/// </summary>
		static GameObject Curtain(string name)
		{
			GameObject go = Engine.Prefab(name);
			go.layer = GUILayer;
			Quad(go, 16, 10);
			Anim(go, "Close:1", "Open:1");
			return go;
		}

		public static void Intro()
		{
			GameObject go = Obj("Intro");
			go.Add<Intro>(i => i.white = new Texture2D(4, 4));
			GameController();
		}

		public static void Loader()
		{
			MainCamera();
			GameObject loader = Obj("Loader");
			loader.Add<LoaderAnim>();
			Sprite(Obj("Paw", loader, -1, 0), "Walk:8:12:loop");
			Sprite(Obj("Dots", loader, 1, 0), "Dots:3:4:loop");
			GameController();
		}

		public static void Menu()
		{
			MainCamera();
			GameController();
			// Audio returns the AudioSource, so gameObject leads back to the button object for
			// GUI_Button_Play.
			Audio(GUIObj("PlayButton", 0, -1, 3, 3), Clip("Play")).gameObject.Add<GUI_Button_Play>();
			GUIObj("ForParentsButton", -6.5f, -4, 2.5f, 1.2f).Add<GUI_Button_ForParents>();
			GUIObj("SettingsButton", 7, 4, 1.2f, 1.2f).Add<GUI_Button_Settings_Android>();
			GUIObj("Logo", 0, 3, 6, 2).Add<GUI_BasicObject>();
			GameObject fly = Obj("MenuFly", null, 4, 2);
			Body(fly, 0);
			Circle(fly, 0.3f).sharedMaterial = new PhysicsMaterial2D("Fly") { bounciness = 0.5f };
			Audio(fly);
			// The menu fly reuses LeguanFly with isMenuFly set and only its flight fields, without
			// the mouth target or pick and eaten clips the Leguan flies get.
			fly.Add<LeguanFly>(f => { f.isMenuFly = true; f.FlyAudioClip = Clip("FlyBuzz", 2); f.MoveSpeeds = new Vector2(1, 3); f.TurnSpeeds = new Vector2(-2, 2); });
			Sprite(Obj("FlySprite", fly), "Fly:2:24:loop");
		}

		public static void CharacterSelect()
		{
			Camera cam = MainCamera(1.58f, 0);
			// The pan limits run from x -4 to x 1.58, the same 1.58 passed to MainCamera.
			cam.gameObject.Add<CharacterSelect_Camera>(c => c.WaitingRoomLimits = new Vector2(-4, 1.58f));
			GameController();
			GameObject room = Obj("WaitingRoom");
			room.Add<MakePixelPerfectStandalone>();
			Obj("Backdrop", room, 0, 0, 10).Add<SetDHPos2Cam>();
			for (int i = 0; i < Animals.Length; i++)
			{
				// A fresh local per iteration, so each Add callback captures its own animal's
				// name.
				string name = Animals[i];
				// CharacterSelect_Character.SpawnMyAnimal instantiates this prefab as a child of
				// the spot.
				GameObject prefab = Engine.Prefab(name + "Waiting");
				Sprite(prefab, "Idle:4:6:loop", "Happy");
				Particles(Obj("Puff", prefab), true).gameObject.Add<KillParticle>();
				// Five spots per row: x = -4.5 + 3 * (i % 5) and y = 2.5 - 2.5 * (i / 5), so i = 7
				// (Marsvin) stands at (1.5, 0) and the 15 animals fill three rows.
				GameObject spot = Obj(name, null, -4.5f + 3 * (i % 5), 2.5f - 2.5f * (i / 5), 1);
				spot.Add<CharacterSelect_Character>(c => { c.AnimalName = name; c.AnimalPrefab = prefab; });
			}
			GameObject clock = Obj("Clock", null, -5.5f, 4, 2);
			clock.Add<ClockBehaviour>(c => { c.hours = Obj("Hours", clock).transform; c.minutes = Obj("Minutes", clock).transform; });
			Obj("Poster", null, -30, 0, 5).Add<RemoveIfNotVisible>();
			Obj("Plant", null, 6, -4, 5).Add<RemoveIfNotVisible>();
			GUIObj("BackButton", -7, 4).Add<GUI_Button_Back>(b => { b.LoadLevelName = "_Menu"; b.TransitionType = GUI_Controller.TransitionType.Fade; });
		}
	}

	public static partial class Scenes
	{
		public static void Register()
		{
			// A fixed 1280 by 800 screen, 16:10 like the curtains and fade plane.
			Screen.width = 1280;
			Screen.height = 800;
			Screen.dpi = 160;
			// The game's layer settings: a picked fly passes the blocker in front of the iguana's mouth,
			// and an eaten one (Ignore Raycast) leaves through it and off the screen.
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PickedObjects"), LayerMask.NameToLayer("Default"));
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Raycast"), LayerMask.NameToLayer("Default"));
			// Prefabs runs first so TouchPrefab and GUIPrefab exist before the scenes are
			// registered.
			Shared.Prefabs();
			Engine.RegisterScene("_Intro", Shared.Intro);
			Engine.RegisterScene("_Loader", Shared.Loader);
			Engine.RegisterScene("_Menu", Shared.Menu);
			Engine.RegisterScene("_CharacterSelect", Shared.CharacterSelect);
			Engine.RegisterScene("_Feeding", Feeding);
			FeedAnimals();
			// Each name binds to the static method of Scenes with that name, so _Leguan runs
			// Scenes.Leguan; CreateDelegate throws ArgumentException if a name has no matching
			// static void method.
			foreach (string animal in Shared.Animals)
				Engine.RegisterScene("_" + animal, (Action)Delegate.CreateDelegate(typeof(Action), typeof(Scenes), animal));
		}
	}
}
