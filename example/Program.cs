// The host: plays the engine's part. It registers the scenes in build order, starts scene 0, runs
// frames of 1/60 s and reads touch commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Drives the scenes from a script on standard input: Run splits each line into words and
	/// dispatches on the first, and most commands advance the engine by whole frames. A single
	/// simulated finger lives in shared static fields; down, move and up change it, and Frame turns
	/// it into at most one touch per frame before stepping the engine. Targets are screen
	/// coordinates or an object name, which Aim converts to a screen point.
	/// </summary>
	public static class Program
	{
		enum Finger { None, Began, Held, Lifted }
		/// <summary>
		/// Began lasts one frame and then becomes Held; Lifted sends Ended once and then returns to
		/// None.
		/// </summary>
		static Finger state;
		static Vector2 finger, lastFinger;

		public static void Main()
		{
			Engine.Events += Console.WriteLine;
			Scenes.Register();
			Engine.Seed(1);
			Engine.LoadScene(Engine.SceneNames[0]);
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
				Run(line.Trim());
		}

		static void Frames(int count)
		{
			for (int i = 0; i < count && !Engine.QuitRequested; i++) Frame();
		}

		/// <summary>One frame, with the finger's touch of this frame if one is down or just lifted.</summary>
		static void Frame()
		{
			if (state != Finger.None)
			{
				TouchPhase phase = state == Finger.Began ? TouchPhase.Began : state == Finger.Lifted ? TouchPhase.Ended
					: finger != lastFinger ? TouchPhase.Moved : TouchPhase.Stationary;
				Input.FeedTouch(new Touch { fingerId = 0, position = finger, deltaPosition = finger - lastFinger, phase = phase });
				// Ended is fed exactly once, after which frames run with no touch until the next
				// down.
				state = state == Finger.Lifted ? Finger.None : Finger.Held;
			}
			// Updated every frame so the next deltaPosition, and the choice of Moved or
			// Stationary, compare against this frame.
			lastFinger = finger;
			Engine.Step();
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>The named object's screen point on the camera that draws it.</summary>
		static Vector2? Aim(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) { Console.WriteLine("no object " + name); return null; }
			Camera cam = Camera.main;
			// The main camera's culling mask leaves out the GUI layer, so those objects, or any
			// object when there is no main camera, are aimed through the GUI camera.
			if (go.layer == LayerMask.NameToLayer("GUIObjects") || cam == null) cam = GUI_Controller.GUICamera;
			Renderer r = go.GetComponentInChildren<Renderer>();
			Collider2D c = go.GetComponent<Collider2D>();
			// Prefers the collider's centre, then the first renderer on the object or a child,
			// then the transform position.
			Vector3 at = c != null ? c.bounds.center : r != null ? r.bounds.center : go.transform.position;
			Vector3 point = cam.WorldToScreenPoint(at);
			if (point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height) { Console.WriteLine(name + " is off screen"); return null; }
			return point;
		}

		static Vector2? Point(string[] w)
		{
			float x;
			// "down 120 300" reads two numbers; otherwise the second word is taken as an object
			// name.
			if (w.Length >= 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
				return new Vector2(x, Number(w[2]));
			return w.Length >= 2 ? Aim(w[1]) : null;
		}

		public static void Run(string line)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			Vector2? p;
			switch (w[0])
			{
				case "scene":
					Application.LoadLevel(w[1]);
					Frames(1);
					break;
				case "wait":
					// Seconds at 60 frames each: "wait 0.5" runs 30 frames.
					Frames(Mathf.RoundToInt(Number(w[1]) * 60));
					break;
				case "down":
					if ((p = Point(w)) == null) break;
					// lastFinger matches finger so the Began touch has zero delta.
					finger = lastFinger = p.Value;
					state = Finger.Began;
					Frame();
					break;
				case "move":
					if ((p = Point(w)) == null) break;
					// The optional frame count follows the target: "move Cat 5" reads index 2,
					// "move 100 200 5" index 3; without it, 10 frames.
					int at = char.IsLetter(w[1][0]) || w[1][0] == '_' ? 2 : 3;
					int frames = w.Length > at ? int.Parse(w[at]) : 10;
					Vector2 from = finger;
					for (int i = 1; i <= frames && !Engine.QuitRequested; i++)
					{
						// With 10 frames the finger covers a tenth of the way per frame, landing
						// exactly on the target at i = frames.
						finger = Vector2.Lerp(from, p.Value, (float)i / frames);
						Frame();
					}
					break;
				case "up":
					// Only a finger that has had at least one frame after down can be lifted.
					if (state != Finger.Held) break;
					state = Finger.Lifted;
					Frame();
					break;
				case "key":
					if (w[1] == "escape") Input.FeedKey(KeyCode.Escape);
					Frames(1);
					break;
				case "pause":
					Engine.Report("app paused");
					Engine.Pause(true);
					Frames(1);
					break;
				case "resume":
					AndroidSettings.pageOpen = false;
					Engine.Report("app resumed");
					Engine.Pause(false);
					Frames(1);
					break;
				case "lock":
					if (!ParentalLock.Answer(w[1] == "yes")) Console.WriteLine("no parental lock shown");
					Frames(1);
					break;
				case "setting":
					AndroidSettings.Set(w[1], w[2] == "on");
					break;
				case "where":
					if ((p = Aim(w[1])) != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1:F0} {2:F0}", w[1], p.Value.x, p.Value.y));
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
		}
	}
}
