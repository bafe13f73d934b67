// Stand-in of the engine (Unity 4): legacy animation. Clips have names, lengths and events; states
// play, loop or hold, queue and stop by time. No curves are sampled: nothing is moved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum QueueMode { CompleteOthers = 0 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	/// <summary>Straight lines between keys: enough for a clip that slides a part in or out.</summary>
	public class AnimationCurve
	{
		float t0, v0, t1, v1;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
		}
		public float Evaluate(float t) { return Mathf.Lerp(v0, v1, t1 > t0 ? (t - t0) / (t1 - t0) : 1); }
	}

	public class AnimationClip : Object
	{
		internal readonly List<Tuple<string, string, AnimationCurve>> curves = new List<Tuple<string, string, AnimationCurve>>();
		/// <summary>Only Transform's localPosition.x/y/z are sampled.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add(Tuple.Create(relativePath, propertyName, curve)); }

		/// <summary>
		/// A fixed, settable length of 1 s unless changed. In Unity the length is read-only and
		/// comes from the clip's keys.
		/// </summary>
		public float length = 1;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState
	{
		internal AnimationClip source;
		internal bool playing;
		internal bool fresh;
		public string name;
		/// <summary>
		/// Speed is applied; weight is only stored and never blends states, as it does in Unity.
		/// </summary>
		public float time, speed = 1, weight = 1;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip { get { return source; } }
		public float length { get { return source.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 1; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public List<AnimationClip> clips = new List<AnimationClip>();
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[NonSerialized] List<AnimationState> states;
		[NonSerialized] readonly List<string> queue = new List<string>();

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					foreach (AnimationClip c in clips.Concat(clip != null && !clips.Contains(clip) ? new[] { clip } : new AnimationClip[0]))
						states.Add(new AnimationState { source = c, name = c.name, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode });
				}
				return states;
			}
		}

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		public bool isPlaying { get { return States.Any(s => s.playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in States) if (o != s) { o.playing = false; o.enabled = false; }
			queue.Clear();
			if (!s.playing) { s.time = s.speed < 0 ? s.length : 0; }
			s.fresh = true;
			s.playing = s.enabled = true;
			return true;
		}
		/// <summary>
		/// Both CrossFade overloads switch to the state at once and ignore the fade time. Unity
		/// blends the states over that time.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fade) { Play(name); }

		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			if (!isPlaying) { Play(name); return this[name]; }
			queue.Add(name);
			return this[name];
		}
		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
		public AnimationState CrossFadeQueued(string name, float fade) { return PlayQueued(name); }
		public AnimationState CrossFadeQueued(string name, float fade, QueueMode mode) { return PlayQueued(name, mode); }

		public void Stop() { foreach (AnimationState s in States) { s.playing = s.enabled = false; s.time = 0; } queue.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.playing = s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in States) s.time = 0; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }

		void Sample(AnimationState s)
		{
			foreach (Tuple<string, string, AnimationCurve> c in s.source.curves)
			{
				Transform t = c.Item1 == "" ? transform : transform.Find(c.Item1);
				if (t == null) continue;
				Vector3 p = t.localPosition;
				p["xyz".IndexOf(c.Item2[c.Item2.Length - 1])] = c.Item3.Evaluate(Mathf.Clamp(s.time, 0, s.length));
				t.localPosition = p;
			}
		}

		internal override void EngineEnable()
		{
			if (playAutomatically && clip != null && !isPlaying) Play();
		}

		internal override void EngineUpdate()
		{
			if (!enabled) return;
			foreach (AnimationState s in States.ToArray())
			{
				if (!s.playing) continue;
				float from = s.time;
				s.time += Time.deltaTime * s.speed;
				// Each event's function gets only its stringParameter. In Unity the receiving
				// function can also take the float, int or object parameter, or the AnimationEvent
				// itself.
				foreach (AnimationEvent e in s.source.events)
					if (s.speed >= 0 ? (e.time > from || (s.fresh && e.time >= from)) && e.time <= s.time : e.time < from && e.time >= s.time)
						gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				s.fresh = false;
				Sample(s);
				bool ended = s.speed >= 0 ? s.time >= s.length : s.time <= 0;
				if (!ended) continue;
				if (s.wrapMode == WrapMode.Loop) s.time = s.speed >= 0 ? s.time - s.length : s.time + s.length;
				else
				{
					s.playing = s.enabled = false;
					s.time = 0;
					if (queue.Count > 0) { string next = queue[0]; queue.RemoveAt(0); AnimationState n = this[next]; if (n != null) { n.time = 0; n.fresh = n.playing = n.enabled = true; } }
				}
			}
		}
	}
}
