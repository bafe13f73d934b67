// Stand-in of the engine (Unity 4): the player loop. It keeps the live objects, wakes and starts
// components, runs the frame (fixed steps, Update, coroutines, LateUpdate, OnGUI, end of frame),
// destroys and loads scenes, and gives the host what it needs to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances time by exactly 1/60 s, whatever real time has passed. Unity's frame
		/// time varies from frame to frame.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		public const float FixedTime = 0.02f;

		/// <summary>The build order; the host registers each scene's builder.</summary>
		public static readonly List<string> SceneNames = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

		/// <summary>Every event the host prints: scene loaded, clip started, log lines and so on.</summary>
		public static event Action<string> Events;
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> toWake = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static bool building;
		static string pendingLoad;
		static AsyncOperation pendingOp;
		internal static bool inFixed;
		internal static float time, fixedTime;
		internal static int frame;
		internal static readonly Coroutines Coroutines = new Coroutines();

		public static void Report(string line) { if (Events != null) Events(string.Format("[{0,7:F2}] {1}", time, line)); }

		public static void RegisterScene(string name, Action build) { SceneNames.Add(name); builders[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		public static void Seed(int seed) { Random.rng = new System.Random(seed); }

		/// <summary>A template outside every scene: no messages, not found, until instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.template = true;
			return go;
		}

		/// <summary>A new object already under its parent, so that a template's parts never wake.</summary>
		public static GameObject Create(string name, Transform parent)
		{
			bool was = building;
			building = true;
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParentRaw(parent);
			building = was;
			return go;
		}

		internal static GameObject GameObjectOf(Object o) { return o is GameObject ? (GameObject)o : o is Component ? ((Component)o).gameObject : null; }
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.IsTemplate).ToArray(); }

		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (go.IsTemplate) return;
			if (building || !go.activeInHierarchy) { toWake.Add(c); return; }
			Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			c.gameObject.awake = true;
			if (mb == null) { c.EngineEnable(); return; }
			if (!mb.awoken) { mb.awoken = true; mb.Call("Awake"); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call("OnEnable");
		}

		/// <summary>Awake and OnEnable for every component of a hierarchy that has become active.</summary>
		internal static void Activate(GameObject go)
		{
			if (go.IsTemplate || building) return;
			foreach (Component c in go.GetComponentsInChildren<Component>(false))
				if (c.gameObject.activeInHierarchy && !c.destroyed)
				{
					toWake.Remove(c);
					Wake(c);
				}
		}

		/// <summary>OnDisable for every component of a hierarchy that was active, and its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			if (go.IsTemplate) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.awoken && mb.enabled) mb.Call("OnDisable");
				Coroutines.Stop(mb, null);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void ScheduleDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
				if (go.transform.parentNode != null) go.transform.parentNode.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component && !(o is Transform))
			{
				DestroyComponent((Component)o, ((Component)o).gameObject.activeInHierarchy);
				((Component)o).gameObject.components.Remove((Component)o);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabled) mb.Call("OnDisable");
				mb.Call("OnDestroy");
				Coroutines.Stop(mb, null);
			}
			c.destroyed = true;
		}

		/// <summary>Loads a scene now: destroys all but the kept objects, builds it, wakes it.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.IsTemplate && go.transform.parentNode == null && !go.keep) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed || g.IsTemplate);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneNames.IndexOf(name);
			building = true;
			builders[name]();
			building = false;
			Report("scene loaded " + name);
			List<Component> wake = toWake.Where(c => !c.gameObject.IsTemplate && c.gameObject.activeInHierarchy).ToList();
			toWake.RemoveAll(c => wake.Contains(c));
			foreach (Component c in wake) if (!c.destroyed) Wake(c);
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!builders.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			pendingLoad = name;
			pendingOp = op;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray())
				.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken && !b.destroyed).ToArray();
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
				{
					if (!b.started) { b.started = true; b.Call("Start"); }
					if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) b.Call(message);
				}
		}

		/// <summary>One frame of 1/60 s.</summary>
		public static void Step()
		{
			time += FrameTime;
			frame++;
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours()) if (!b.started) { b.started = true; b.Call("Start"); }
			while (fixedTime + FixedTime <= time + 1e-5f)
			{
				fixedTime += FixedTime;
				inFixed = true;
				Run("FixedUpdate");
				Physics2D.Step(FixedTime);
				Coroutines.Resume(typeof(WaitForFixedUpdate));
				inFixed = false;
			}
			Run("Update");
			Coroutines.Resume(null);
			foreach (GameObject go in LiveObjects()) if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) c.EngineUpdate();
			Run("LateUpdate");
			// OnGUI runs once a frame here. Unity calls it several times a frame, once for each
			// GUI event, such as layout, repaint and input.
			Run("OnGUI");
			Coroutines.Resume(typeof(WaitForEndOfFrame));
			foreach (KeyValuePair<Object, float> d in doomed.Where(d => d.Value <= time + 1e-5f).ToArray())
			{
				doomed.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				AsyncOperation op = pendingOp;
				pendingLoad = null;
				LoadScene(name);
				// An asynchronous load finishes all at once, at the end of the frame in which it
				// was asked for. In Unity it runs on over later frames.
				if (op != null) op.isDone = true;
			}
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours()) b.Call("OnApplicationPause", paused);
		}
	}

	/// <summary>The coroutines of every behaviour, resumed once a frame by what they wait for.</summary>
	internal class Coroutines
	{
		readonly List<Coroutine> running = new List<Coroutine>();

		public Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, name = name };
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		public void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in running.Where(c => c.owner == (object)owner && (name == null || c.name == name)).ToArray())
			{
				co.done = true;
				running.Remove(co);
			}
		}

		bool Ready(Coroutine co, Type phase)
		{
			object w = co.wait;
			if (phase == typeof(WaitForEndOfFrame)) return w is WaitForEndOfFrame;
			if (phase == typeof(WaitForFixedUpdate)) return w is WaitForFixedUpdate;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate || Engine.frame <= co.waitFrame) return false;
			if (w is WaitForSeconds) return Engine.time >= co.resumeAt - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		public void Resume(Type phase)
		{
			foreach (Coroutine co in running.ToArray())
				if (!co.done && running.Contains(co) && Ready(co, phase)) Advance(co);
		}

		void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext())
				{
					co.stack.Pop();
					continue;
				}
				if (co.done) return;
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				co.waitFrame = Engine.frame;
				if (y is WaitForSeconds) co.resumeAt = Engine.time + ((WaitForSeconds)y).seconds;
				return;
			}
			co.done = true;
			running.Remove(co);
		}
	}
}
