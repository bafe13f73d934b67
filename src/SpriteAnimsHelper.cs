using UnityEngine;

/// <summary>
/// Frame-by-frame animation of one sprite from an atlas. Frame numbers count in Frames, and each
/// animation is a run of that list; the first animation plays at start.
/// </summary>
public class SpriteAnimsHelper : MonoBehaviour
{
	[System.Serializable]
	public class SpriteAnimation
	{
		public string Name;
		public int FirstFrame;
		public int FrameCount;
		public float FPS;
		public bool Loop;
	}

	// Resources path of the AtlasAssetData.
	public string AtlasName;
	// Atlas frame keys; frame numbers index this list.
	public string[] Frames;
	public SpriteAnimation[] Animations;

	private SpriteAnimation current;
	private int currentFrame;
	private bool playing;
	private bool reversed;
	private float frameTimer;

	void Awake()
	{
		PlayFirst();
	}

	// Again in Start, for helpers whose fields were filled after Awake.
	void Start()
	{
		PlayFirst();
	}

	private void PlayFirst()
	{
		if (current == null && Animations != null && Animations.Length > 0)
		{
			Play(Animations[0].Name);
		}
	}

	void Update()
	{
		if (!playing)
			return;

		int lastShown = currentFrame;
		float frameTime = 1f / current.FPS;
		frameTimer += Time.deltaTime;
		while (playing && frameTimer >= frameTime)
		{
			frameTimer -= frameTime;
			StepFrame();
		}
		if (currentFrame != lastShown)
			ShowFrame(currentFrame);
	}

	// One frame on: forward it loops or holds the last frame, reversed it stops at the first.
	private void StepFrame()
	{
		int first = current.FirstFrame;
		int last = current.FirstFrame + current.FrameCount - 1;
		if (reversed)
		{
			if (currentFrame > first)
				currentFrame--;
			else
				playing = false;
		}
		else if (currentFrame < last)
			currentFrame++;
		else if (current.Loop)
			currentFrame = first;
		else
			playing = false;
	}

	public void Play(string name)
	{
		Play(name, -1, false);
	}

	/// <summary>
	/// Plays name (empty = the current animation) from startFrame; -1 starts at its first frame,
	/// or its last when reversed.
	/// </summary>
	public void Play(string name, int startFrame, bool reverse)
	{
		SpriteAnimation anim = GetAnimation(name);
		if (anim == null)
			return;

		current = anim;
		if (startFrame == -1)
			startFrame = reverse ? anim.FirstFrame + anim.FrameCount - 1 : anim.FirstFrame;
		currentFrame = startFrame;
		reversed = reverse;
		frameTimer = 0f;
		playing = true;
		ShowFrame(currentFrame);
	}

	public void Stop()
	{
		playing = false;
	}

	// Stops and shows frame (a number in Frames).
	public void SetFrame(int frame)
	{
		playing = false;
		currentFrame = frame;
		ShowFrame(currentFrame);
	}

	public void SetAnimation(string name)
	{
		SetAnimation(name, true);
	}

	/// <summary>
	/// Chooses an animation without playing it, at its first frame; showFirst shows that frame
	/// at once.
	/// </summary>
	public void SetAnimation(string name, bool showFirst)
	{
		SpriteAnimation anim = GetAnimation(name);
		if (anim == null)
			return;

		current = anim;
		playing = false;
		currentFrame = anim.FirstFrame;
		if (showFirst)
			ShowFrame(currentFrame);
	}

	/// <summary>
	/// Stops and shows that share (clamped to 0..1) of the current animation; true at 1, the
	/// only share that shows its last frame.
	/// </summary>
	public bool ShowFramePercent(float percent)
	{
		percent = Mathf.Clamp01(percent);
		playing = false;
		currentFrame = current.FirstFrame + (int)(percent * (current.FrameCount - 1));
		ShowFrame(currentFrame);
		return percent >= 1f;
	}

	public float GetLengthSeconds()
	{
		return GetLengthSeconds(string.Empty);
	}

	// 0 when the helper has no such animation.
	public float GetLengthSeconds(string name)
	{
		SpriteAnimation anim = GetAnimation(name);
		if (anim == null)
			return 0f;
		return anim.FrameCount / anim.FPS;
	}

	public int GetLengthFrames()
	{
		return GetLengthFrames(string.Empty);
	}

	public int GetLengthFrames(string name)
	{
		SpriteAnimation anim = GetAnimation(name);
		if (anim == null)
			return 0;
		return anim.FrameCount;
	}

	public int GetCurrentFrame()
	{
		return currentFrame;
	}

	public void AdvanceAnimation()
	{
		AdvanceAnimation(1);
	}

	// Steps the current animation forward; past its end it loops or holds the last frame.
	public void AdvanceAnimation(int frames)
	{
		int step = currentFrame - current.FirstFrame + frames;
		if (current.Loop)
			step %= current.FrameCount;
		else
			step = Mathf.Min(step, current.FrameCount - 1);
		currentFrame = current.FirstFrame + step;
		ShowFrame(currentFrame);
	}

	public bool FindAnimation(string name)
	{
		return GetAnimation(name) != null;
	}

	// Empty name = the current animation; null when there is none of that name.
	private SpriteAnimation GetAnimation(string name)
	{
		if (string.IsNullOrEmpty(name))
			return current;
		foreach (SpriteAnimation anim in Animations)
		{
			if (anim.Name == name)
				return anim;
		}
		return null;
	}

	// Puts the atlas texture on the renderer, with the frame's rectangle as offset and scale.
	private void ShowFrame(int frame)
	{
		AtlasAssetData atlas = TPackManager.GetAtlas(AtlasName);
		Rect rect = atlas.FramesValues[atlas.FramesKeys.IndexOf(Frames[frame])].UVRect;
		Material mat = renderer.material;
		mat.mainTexture = atlas.TexturePackerAtlas.Texture;
		mat.mainTextureOffset = new Vector2(rect.x, rect.y);
		mat.mainTextureScale = new Vector2(rect.width, rect.height);
	}
}
