// Stand-in of the engine (Unity 4): audio clips and sources. No sound: a source "plays" for its
// clip's length (divided by pitch, after any delay) and tells the host each clip it starts.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1;
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.time; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool playOnAwake = true, mute;
		[SerializeField] bool looping;
		[System.NonSerialized] float startAt = -1, endAt = -1;
		[System.NonSerialized] AudioClip playing;

		public bool isPlaying
		{
			get { return startAt >= 0 && Engine.time >= startAt - 1e-5f && (looping || Engine.time < endAt); }
		}

		// A clip that has played to its end has stopped; only one still playing is made to loop.
		public bool loop
		{
			get { return looping; }
			set
			{
				if (value && !looping && Engine.time >= endAt - 1e-5f) startAt = endAt = -1;
				looping = value;
			}
		}

		public float time { get { return isPlaying ? Engine.time - startAt : 0; } }

		void Begin(AudioClip c, float delay, bool track)
		{
			if (c == null) return;
			if (track)
			{
				playing = c;
				startAt = Engine.time + delay;
				endAt = startAt + c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
			}
			Engine.Report("clip " + c.name + (delay > 0 ? string.Format(" in {0:F2} s", delay) : ""));
		}

		public void Play() { Begin(clip, 0, true); }
		public void Play(ulong delay) { Begin(clip, delay / 44100f, true); }
		public void PlayDelayed(float delay) { Begin(clip, delay, true); }
		public void PlayScheduled(double when) { Begin(clip, Mathf.Max(0, (float)(when - AudioSettings.dspTime)), true); }
		public void Stop()
		{
			if (isPlaying) Engine.Report("clip " + playing.name + " stopped");
			startAt = endAt = -1;
		}
		public void Pause() { Stop(); }

		internal override void EngineEnable()
		{
			if (playOnAwake && clip != null && !isPlaying && gameObject.activeInHierarchy) Play();
		}
	}
}
