/*
 * A draggable piece that the player drops onto a goal transform. If InTransform is set, it first
 * eases from where it was placed to InTransform, and that pose becomes the rest pose it returns
 * to. While touched, it moves toward the finger and turns toward the goal's rotation as it gets
 * closer. On release it either snaps into the goal, parents itself to it, plays the correct clip
 * and fires CorrectCallback, or eases back to the rest pose. FinishThis later sends it out to
 * OutTransform and destroys it, and the busy flag shuts out touch once a snap or exit begins.
 */
using UnityEngine;
using System.Collections;

public class Bone : Touchable_Abstract {
	
	public Transform MoveToTransform;
	
	public Transform InTransform;
	public Transform OutTransform;
	
	public float sizeToPick = 1.0f;
	public float distToHitGoal = 0.5f;
	public float correctDelay = 0.5f;
	public float inTime = 1.5f;
	public float outTime = 0.75f;
	public float followSpeed = 10.0f;
	
	public AudioClip[] PickAudioClips;
	public AudioClip CorrectAudioClip;
	public AudioClip FinishAudioClip;
	public AudioClip CancelAudioClip;
	
	/// <summary>
	/// Set on touch begin, and cleared on release or when the snap to the goal starts.
	/// </summary>
	[HideInInspector] public bool isPicked = false;
	
	public GameObject brokenBone;
	
	/// <summary>
	/// Signature of the hook fired after a successful snap; the argument passed is correctDelay.
	/// </summary>
	public delegate void Correct(float waitTime);
	
	public Correct CorrectCallback;
	/// <summary>
	/// Set when the snap to the goal or the exit animation starts and never cleared here, so from
	/// then on every touch handler returns at once.
	/// </summary>
	private bool busy = false;
	private AudioSource MyAudio;
	
	private Transform MyTransform;
	
	/// <summary>
	/// Rest pose used by ResetObjPos. It starts as the spawn pose, Awake replaces it with
	/// InTransform's pose, and ObjIn replaces it with its final pose once it completes.
	/// </summary>
	private Vector3 saveLoc;
	private Quaternion saveRot;
	
	private void Awake()
	{
		MyTransform = transform;
		saveLoc = MyTransform.position;
		saveRot = MyTransform.rotation;
		if (InTransform != null)
		{
			saveLoc = InTransform.position;
			saveRot = InTransform.rotation;
		}
	}

	/// <summary>
	/// TestDistSqr becomes the squared on-screen width, in pixels, of sizeToPick world units. The
	/// screen origin is taken into world space, moved right by sizeToPick and projected back, so
	/// its x is that width; 40 pixels gives 1600. Clearing TouchDepthTest drops the base depth
	/// check. ObjIn is started by name so OnTouchBegin can stop it.
	/// </summary>
	protected override void Start () {
		base.Start ();
		// Setup the sqrMagnitude pickable area
		Vector3 screenZero = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenRight  = Camera.main.WorldToScreenPoint(screenZero + (Vector3.right * sizeToPick));
		float distTest = screenRight.x;
		TestDistSqr  =  distTest * distTest; // square to remove the need to use Sqrt
		TouchDepthTest = null;
		
		MyAudio = GetComponentInChildren<AudioSource>();
		
		if (InTransform != null)
		{
			StartCoroutine("ObjIn");
		}
	}
	
	/// <summary>
	/// Position lerps by deltaTime*followSpeed per call, so at 60 fps and speed 10 it closes about
	/// a sixth of the gap each frame. rotT is the squared x-y distance to the goal minus sizeToPick
	/// squared, divided by the squared world x of the screen origin and clamped to 0..1. At or
	/// inside sizeToPick it is 0, so the bone takes the goal rotation fully.
	/// </summary>
	private void MoveBone(VirtualTouch.VTouch touch)
	{
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
		// Places the dragged bone 2 units below TestDepth on z; goalPos copies that z so only x
		// and y count toward distance.
		newPos.z = TestDepth - 2.0f;
		MyTransform.position = Vector3.Lerp(MyTransform.position, newPos, Time.deltaTime * followSpeed);
		Vector3 goalPos = MoveToTransform.position;
		goalPos.z = newPos.z;
		float rotT = (MyTransform.position - goalPos).sqrMagnitude - (sizeToPick * sizeToPick);
		float goalSize  = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
		goalSize = Mathf.Abs (goalSize);
		goalSize *= goalSize;
		rotT = Mathf.Clamp01(rotT / goalSize);
		MyTransform.rotation = Quaternion.Lerp(saveRot, MoveToTransform.rotation, 1.0f - rotT);		
	}

    protected override void OnTouchBegin(VirtualTouch.VTouch touch)
    {
		if (busy) return;
		// Cancels a running intro by name; saveLoc then keeps the value Awake gave it.
		StopCoroutine ("ObjIn");
		isPicked = true;
		MoveBone(touch);
		if (MyAudio != null)
        {
			if (PickAudioClips != null  && PickAudioClips.Length > 0)
			{
				MyAudio.clip = PickAudioClips[Random.Range(0, PickAudioClips.Length)];
	            MyAudio.Play();
			}			
        }
		// Stops a return already in progress so it does not fight the drag.
		StopCoroutine("ResetObjPos");
	}

    protected override void OnTouchMove(VirtualTouch.VTouch touch)
    {
		if (busy) return;
		MoveBone(touch);
	}

    protected override void OnTouchHold(VirtualTouch.VTouch touch)
    {
		if (busy) return;
		MoveBone(touch);
	}

    /// <summary>
    /// Drop test: with distToHitGoal 0.5, the bone must end within 0.5 world units of the goal in x
    /// and y (0.25 squared) to snap. Otherwise it eases back to the rest pose and plays the cancel
    /// clip.
    /// </summary>
    protected override void OnTouchFinish(VirtualTouch.VTouch touch)
    {
		if (busy) return;
		isPicked = false;
		MoveBone(touch);
		Vector3 goalPos = MoveToTransform.position;
		goalPos.z = MyTransform.position.z;
		float rotT = (MyTransform.position - goalPos).sqrMagnitude;
		if (rotT <= distToHitGoal * distToHitGoal)
		{
			StartCoroutine(MoveToGoalPos());
		}
		else
		{
			StartCoroutine("ResetObjPos");
			if (MyAudio != null)
            {
                MyAudio.clip = CancelAudioClip;
                MyAudio.Play();
            }
		}
	}
	
	/// <summary>
	/// Eases from the current pose to InTransform over inTime seconds, clamping progress at 1 so
	/// the loop ends exactly on the target, then records that pose as the rest pose.
	/// </summary>
	private IEnumerator ObjIn()
	{
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
				
        while (smoothedT < 1.0)
        {
						
			elapsedTime = Time.time - startTime;	
		
			smoothedT = (float) Cubic.EaseOut(elapsedTime, 0, 1, inTime);
				
			smoothedT = Mathf.Min(1.0f, smoothedT);
			
            MyTransform.position = Vector3.Lerp(startMovePos, InTransform.position , smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, InTransform.rotation , smoothedT);
						
			yield return null;
        }
		saveLoc = MyTransform.position;
		saveRot = MyTransform.rotation;
	}
	
	
	
	/// <summary>
	/// Locks input, eases to OutTransform over outTime seconds, then destroys the bone.
	/// </summary>
	private IEnumerator ObjOut()
	{
		busy = true;
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
				
        while (smoothedT < 1.0)
        {
						
			elapsedTime = Time.time - startTime;	
		
			smoothedT = (float) Cubic.EaseIn(elapsedTime, 0, 1, outTime);
				
			smoothedT = Mathf.Min(1.0f, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, OutTransform.position, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, OutTransform.rotation , smoothedT);			
			yield return null;
        }
		Destroy(gameObject);
	}
	
	
	/// <summary>
	/// Eases back to saveLoc and saveRot over 0.25 seconds; it is started by name so a new pick can
	/// stop it.
	/// </summary>
	private IEnumerator ResetObjPos()
	{
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
		while (smoothedT < 1.0)
		{
			elapsedTime = Time.time - startTime;
			
			smoothedT = (float) Cubic.EaseInOut(elapsedTime, 0, 1, 0.25f);
			
			smoothedT = Mathf.Min(1.0f, smoothedT);
		
			MyTransform.position = Vector3.Lerp(startMovePos, saveLoc, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, saveRot, smoothedT);
			yield return null;
		}
	}
	
	
	
	/// <summary>
	/// Reads MoveToTransform every frame, so the snap tracks the goal even if it moves. Parenting
	/// afterwards keeps the bone attached. The brokenBone object is then hidden, and
	/// CorrectCallback receives correctDelay.
	/// </summary>
	private IEnumerator MoveToGoalPos()
	{
		isPicked = false;
		busy = true;
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
        while (smoothedT < 1.0)
        {
						
			elapsedTime = Time.time - startTime;	
		
			smoothedT = (float) Cubic.EaseInOut(elapsedTime, 0, 1, 0.25f);
				
			smoothedT = Mathf.Min(1.0f, smoothedT);

			MyTransform.position = Vector3.Lerp(startMovePos, MoveToTransform.position, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, MoveToTransform.rotation , smoothedT);
			yield return null;
        }
		MyTransform.parent = MoveToTransform;
		if (MyAudio != null)
        {
            MyAudio.clip = CorrectAudioClip;
            MyAudio.Play();
        }
		
		float waitTime = correctDelay;
		
		if (brokenBone)
		{
			brokenBone.SetActive(false);
		}

		if (CorrectCallback != null)
		{
			CorrectCallback(waitTime);
		}
	}
	
	/// <summary>
	/// Plays the finish clip and returns how long the caller should wait: outTime when the bone
	/// animates out, or 0 when it is destroyed at once.
	/// </summary>
	public float FinishThis()
	{
		if (MyAudio != null)
        {
            MyAudio.clip = FinishAudioClip;
            MyAudio.Play();
        }
		if (OutTransform != null)
		{
			StartCoroutine(ObjOut());
			return outTime;
		}
		else
		{
			Destroy (gameObject);
			return 0.0f;
		}
	}
	
    /// <summary>
    /// Refreshes TestPos to the bone's current screen position before the base hit test runs, so
    /// touches are tested against where the bone is now.
    /// </summary>
    protected override void MyTouchTest(VirtualTouch.VTouch touch)
    {
		TestPos =  Camera.main.WorldToScreenPoint(MyTransform.position);
        base.MyTouchTest(touch);
	}
}
