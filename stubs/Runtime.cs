// Stand-in of the engine (Unity 4): the application, time, input, screen, saved settings, resources,
// log, shader globals, layers, device info, the movie player and the immediate GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.RequestLoad(name, op); return op; }
		public static void Quit() { Engine.QuitRequested = true; Engine.Report("quit"); }
	}

	public static class Time
	{
		public static float time { get { return Engine.inFixed ? Engine.fixedTime : Engine.time; } }
		public static float deltaTime { get { return Engine.inFixed ? Engine.FixedTime : Engine.FrameTime; } }
	}

	/// <summary>Set by the host.</summary>
	public static class Screen
	{
		public static int width, height;
		public static float dpi;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>The host feeds touches and keys; each lasts one frame.</summary>
	public static class Input
	{
		static readonly List<Touch> next = new List<Touch>();
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static void FeedTouch(Touch t) { next.Add(t); }
		public static void FeedKey(KeyCode k) { nextKeys.Add(k); }
		internal static void BeginFrame()
		{
			current = next.ToArray();
			next.Clear();
			keys = new HashSet<KeyCode>(nextKeys);
			nextKeys.Clear();
		}

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k); }
	}

	/// <summary>
	/// Values live only in this dictionary, so nothing outlasts the process, unlike Unity, which
	/// saves them on the device.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
	}

	public static class Resources
	{
		public static Object Load(string path) { Object o; return Engine.resources.TryGetValue(path, out o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// Nothing is unloaded here; an operation that is already done comes back, while Unity
		/// frees unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Report("log " + message); }
		public static void LogError(object message) { Engine.Report("error " + message); }
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "PickedObjects", "GUIObjects" };
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>
		/// Only the path is reported and true returned; the colour, control and scaling are ignored
		/// and no movie plays, unlike Unity on a handheld.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode control, FullScreenMovieScalingMode scaling)
		{
			Engine.Report("movie " + path);
			return true;
		}
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
