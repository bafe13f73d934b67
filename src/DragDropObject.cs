/*
 * Implements a draggable object that eases in to InTransform, follows the finger and on release
 * either lands on a goal or returns to its rest pose. The goal is MoveToTransform within
 * distToHitGoal, or the inside of dropSurface's box when one is set. Landing runs MoveToGoalPos,
 * which sets busy for good, plays the correct feedback and passes a wait time to CorrectCallback.
 * Another caller then uses FinishThis to remove the object, by animation, by sliding to
 * OutTransform or by destroying it. saveLoc and saveRot hold the rest pose that ResetObjPos
 * returns to.
 */
using UnityEngine;
using System.Collections;

public class DragDropObject : Touchable_Abstract
{
	public Transform MoveToTransform;
	public Transform FinishTransform;
	public Transform InTransform;
	public Transform OutTransform;
	
	public Mesh PickMesh;
	public Mesh CorrectMesh;
	
	public string IdleSpriteAnim;
	public string PickSpriteAnim;
	public string CorrectSpriteAnim;
	
	public AudioClip InAudioClip;
	public AudioClip[] PickAudioClips;
	public AudioClip CorrectAudioClip;
	public AudioClip FinishAudioClip;
	public AudioClip CancelAudioClip;
	
	public string StartAnimClip;
	public string FinishAnimClip;
	
	public float inAudioDelay;
	
	public bool shouldSnap;
	public bool shouldHangInAir;
	public BoxCollider dropSurface;
	[HideInInspector]
	public bool isPicked;
	
	public float sizeToPick = 1.5f;
	public float distToHitGoal = 0.75f;
	public float correctDelay = 0.5f;
	public float inTime =  1.5f;
	public float outTime =  0.75f;
	public float followSpeed = 10;
	
	/// <summary>
	/// Receives the seconds the correct feedback takes: correctDelay plus the sprite animation's
	/// length when one plays.
	/// </summary>
	public delegate void Correct(float waitTime);
	public Correct CorrectCallback;
	
	private Vector3 saveTouchPos = Vector3.zero;
	
	private Mesh StartMesh;
	private bool busy = false;
	private bool hasBeenPicked = false;
	private AudioSource MyAudio;
	private Animation MyAnim;
	private Transform MyTransform;
	private SpriteAnimsHelper MySpriteAnim;
	private MeshFilter MyMF;
	private Vector3 saveLoc;
	private Quaternion saveRot;
	private Bounds dropSurfaceBounds;
	private Transform dropSurfaceTransform;
	
	
	void Awake()
	{
		MyTransform = transform;
		// Rest pose starts as the placed pose, or as InTransform when set; ObjIn overwrites it on
		// arrival.
		saveLoc = MyTransform.position;
		saveRot = MyTransform.rotation;
		
		if (InTransform != null)
		{
			saveLoc = InTransform.position;
			saveRot = InTransform.rotation;
		}
		
		if (dropSurface)
		{
			// Only the box's size and transform are kept, as bounds centred on its local origin;
			// the collider itself is removed.
			dropSurfaceBounds = new Bounds(Vector3.zero, dropSurface.size);
			dropSurfaceTransform = dropSurface.transform;
			
			Destroy(dropSurface);
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
		
		Vector3 origPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		// Bottom-left screen corner is pixel x 0, so dx is sizeToPick world units in pixels; at
		// 100 px per unit, 1.5 gives 150 and TestDistSqr 22500.
		float dx = Camera.main.WorldToScreenPoint(origPos + Vector3.right*sizeToPick).x;
		
		TestDistSqr = dx*dx;
		
		
		MyAudio = GetComponentInChildren<AudioSource>();
		// Guarantees an AudioSource so every later audio call has one.
		if (MyAudio == null) MyAudio = gameObject.AddComponent<AudioSource>();
		
		MyAnim = GetComponentInChildren<Animation>();
		MySpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
		MyMF = GetComponentInChildren<MeshFilter>();
		if (MyMF != null)
		{
			// Stored so a cancelled drop can restore the mesh after PickMesh replaced it.
			StartMesh = MyMF.mesh;
		}
		
		if (MyAnim != null && !MyAnim.isPlaying && StartAnimClip != string.Empty)
			MyAnim.Play(StartAnimClip);
		
		if (MySpriteAnim != null && IdleSpriteAnim != string.Empty)
			MySpriteAnim.Play(IdleSpriteAnim);
		
		if (InTransform != null)
		{
			StartCoroutine("ObjIn");
		}
		
		if (MyAudio != null)
		{
			MyAudio.clip = InAudioClip;
			MyAudio.PlayDelayed(inAudioDelay);
		}
		
		
		
	}
	
	private void MoveObj(VirtualTouch.VTouch touch)
	{
		if (touch != null)
			saveTouchPos = touch.position;
		
		Vector3 targPos = Camera.main.ScreenToWorldPoint(saveTouchPos);
		// Depth is two units less than TestDepth.
		targPos.z = TestDepth - 2;
		
		// Frame-rate scaled smoothing: at followSpeed 10 and 60 fps each frame covers about a
		// sixth of the remaining gap.
		MyTransform.position = Vector3.Lerp(MyTransform.position, targPos, Time.deltaTime*followSpeed);
		
		if (dropSurfaceTransform == null)
		{
			Vector3 pos2d = MoveToTransform.position;
			pos2d.z = targPos.z;
			// Squared xy distance minus squared goal radius, so it is zero at the goal's edge and
			// negative inside it.
			float dist2d = (MyTransform.position - pos2d).sqrMagnitude - distToHitGoal*distToHitGoal;
			
			// Squared distance of the screen's left edge from world x 0; with the edge at -8 this
			// is 64.
			float maxDist = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
			maxDist = Mathf.Abs(maxDist);
			maxDist *= maxDist;
			
			float lerp = Mathf.Clamp01(dist2d/maxDist);
			
			// Turns toward the goal's rotation as it nears; at distance 4 with radius 0.75, (16 -
			// 0.5625)/64 ≈ 0.24, so about 76% of the goal rotation.
			MyTransform.rotation = Quaternion.Lerp(saveRot, MoveToTransform.rotation, 1-lerp);
			
			
			if (shouldSnap)
			{
				// With snapping on, reaching the radius mid-drag lands the object without waiting
				// for release; busy then blocks further moves.
				dist2d = (MyTransform.position - pos2d).sqrMagnitude;
				if (dist2d <= distToHitGoal*distToHitGoal)
				{
					StartCoroutine(MoveToGoalPos());
				}
			}
		}
		
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		if (busy) return;
		
		// Lets Update keep moving a hanging object only once it has been dragged.
		hasBeenPicked = true;
		
		StopCoroutine("ObjIn");
		
		if (MyAnim != null && MyAnim.IsPlaying(StartAnimClip))
			MyAnim.Stop();
		
		isPicked = true;
		
		MoveObj(touch);
		
		if (MyAudio != null && PickAudioClips != null && PickAudioClips.Length > 0)
		{
			MyAudio.clip = PickAudioClips[Random.Range(0, PickAudioClips.Length)];
			MyAudio.Play();
		}
		
		
		// Stops a return that is still running so it doesn't fight the drag.
		StopCoroutine("ResetObjPos");
		// A pick sprite animation takes precedence; the mesh swap is the fallback.
		if (MySpriteAnim != null && PickSpriteAnim != string.Empty)
		{
			MySpriteAnim.Play(PickSpriteAnim);
		}
		else if (MyMF && PickMesh != null)
		{
			MyMF.mesh = PickMesh;
		}
		
	}
	
	protected override void OnTouchMove(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		
		MoveObj(touch);
	}
	
	protected override void OnTouchHold(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		
		MoveObj(touch);
	}
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		
		isPicked = false;
		
		MoveObj(touch);
		// A snap in that last move has already started MoveToGoalPos.
		if (busy)
			return;
		
		bool finished = false;
		
		if (dropSurfaceTransform != null)
		{
			Vector3 pos = MyTransform.position;
			// The position is moved onto the surface's plane, then into its local space, where the
			// bounds were built.
			pos.z = dropSurfaceTransform.position.z;
			
			Vector3 bPos = dropSurfaceTransform.InverseTransformPoint(pos);
			
			if (dropSurfaceBounds.Contains(bPos))
			{
				StartCoroutine(MoveToGoalPos());
				finished = true;
			}
		}
		else
		{
			Vector3 pos2d = MoveToTransform.position;
			// Depth is ignored so only the xy distance to the goal counts.
			pos2d.z = MyTransform.position.z;
			float dist2d = (MyTransform.position - pos2d).sqrMagnitude;
			
			if (dist2d <= distToHitGoal*distToHitGoal)
			{
				StartCoroutine(MoveToGoalPos());
				finished = true;
			}
		}
		
		if (!finished)
		{
			// A hanging object stays at the release point instead of returning; Update keeps
			// easing it there.
			if (!shouldHangInAir)
				StartCoroutine("ResetObjPos");
			
			if (MyAudio != null)
			{
				MyAudio.clip = CancelAudioClip;
				MyAudio.Play();
			}
			
			if (MySpriteAnim != null && IdleSpriteAnim != string.Empty)
			{
				MySpriteAnim.Play(IdleSpriteAnim);
			}
			else if (MyMF != null && StartMesh != null)
			{
				MyMF.mesh = StartMesh;
			}
		}
	}
	
	void Update()
	{
		// Runs only for hanging objects that were dragged, are not held and have not landed.
		if (!busy && !isPicked && hasBeenPicked && shouldHangInAir)
		{
			MoveObj(null);
		}
	}
	
	
	IEnumerator ObjIn()
	{
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		
		while(smoothedT < 1)
		{
			elapsedTime = Time.time - startTime;
			smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, inTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, InTransform.position, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, InTransform.rotation, smoothedT);
			
			yield return null;
		}
		
		// The arrival pose becomes the rest pose that ResetObjPos returns to.
		saveLoc = MyTransform.position;
		saveRot = MyTransform.rotation;
	}
	
	IEnumerator ObjOut()
	{
		busy = true;
		
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		
		while(smoothedT < 1)
		{
			elapsedTime = Time.time - startTime;
			smoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, outTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, OutTransform.position, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, OutTransform.rotation, smoothedT);
			
			yield return null;
		}
		
		// ObjOut leaves busy set, so the object takes no touches while leaving.
		Destroy(gameObject);
	}
	
	IEnumerator ResetObjPos()
	{
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		
		while(smoothedT < 1)
		{
			elapsedTime = Time.time - startTime;
			// Returns home over a fixed 0.25 s.
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, saveLoc, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, saveRot, smoothedT);
			
			yield return null;
		}
	}
	
	IEnumerator MoveToGoalPos()
	{
		// busy is never cleared after landing, so the object ignores touches from now on.
		isPicked = false;
		busy = true;
		
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		
		while(smoothedT < 1)
		{
			elapsedTime = Time.time - startTime;
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25);
			smoothedT = Mathf.Min(1, smoothedT);
			
			// FinishTransform, when set, overrides MoveToTransform as the landing pose.
			if (FinishTransform != null)
			{
				MyTransform.position = Vector3.Lerp(startMovePos, FinishTransform.position, smoothedT);
				MyTransform.rotation = Quaternion.Lerp(startRot, FinishTransform.rotation, smoothedT);
			}
			else
			{
				MyTransform.position = Vector3.Lerp(startMovePos, MoveToTransform.position, smoothedT);
				MyTransform.rotation = Quaternion.Lerp(startRot, MoveToTransform.rotation, smoothedT);
			}
			
			yield return null;
		}
		
		if (MyAudio != null)
		{
			MyAudio.clip = CorrectAudioClip;
			MyAudio.Play();
		}
		
		float waitTime = correctDelay;
		
		if (MySpriteAnim != null && CorrectSpriteAnim != string.Empty)
		{
			MySpriteAnim.Play(CorrectSpriteAnim);
			// E.g. correctDelay 0.5 plus a 1.2 s animation gives 1.7.
			waitTime += MySpriteAnim.GetLengthSeconds();
		}
		else if (MyMF && CorrectMesh != null)
		{
			MyMF.mesh = CorrectMesh;
		}
		
		if (CorrectCallback != null)
			CorrectCallback(waitTime);
	}
	
	
	/// <summary>
	/// Returns how long the exit takes: the finish clip's length, outTime, or 0 in the last branch
	/// even when destruction waits for the sound.
	/// </summary>
	public float FinishThis()
	{
		if (MyAudio != null)
		{
			MyAudio.clip = FinishAudioClip;
			MyAudio.Play();
		}
		
		if (MyAnim != null && FinishAnimClip != string.Empty)
		{
			MyAnim.Play(FinishAnimClip);
			Destroy(gameObject, MyAnim[FinishAnimClip].length);
			return MyAnim[FinishAnimClip].length;
		}
		else if (OutTransform != null)
		{
			StartCoroutine(ObjOut());
			return outTime;
		}
		else
		{
			float destroyDelay = 0;
			
			if (MyAudio.isPlaying)
			{
				// Renderers are hidden so the object vanishes at once while its sound plays to the
				// end before it is destroyed.
				destroyDelay = MyAudio.clip.length;
				
				// turn off renderers
				Renderer[] children = GetComponentsInChildren<Renderer>();
				foreach(Renderer child in children)
				{
					child.enabled = false;
				}
			}
			
			Destroy(gameObject, destroyDelay);
			return 0;
		}
	}
	
	protected override void MyTouchTest(VirtualTouch.VTouch touch)
	{
		// The object moves while dragged, so each test recentres on its current screen position.
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		
		base.MyTouchTest(touch);
	}
}
