/*
 * Drives a pickable flask that eases in to InTransform, follows the finger while held, and tilts
 * toward MoveToTransform as it gets closer. Once it is within sizeToPick world units of that
 * target, it tweens to FinishTransform, plays the pour and drop animations, hides the wound and
 * reports a wait time through CorrectCallback. Releasing it earlier eases it back to the saved
 * rest pose. The busy flag, set by the goal and exit tweens, makes all three touch handlers return
 * early. FinishThis sends the flask out along OutTransform, or destroys it at once when none is
 * set.
 */
using UnityEngine;
using System.Collections;

public class Flask : Touchable_Abstract
{
	 /// <summary>
	 /// Receives the number of seconds the listener should wait, which is correctDelay plus the
	 /// drop animation length.
	 /// </summary>
	 public delegate void Correct(float waitTime);
	
    public Transform MoveToTransform;
    public Transform FinishTransform;
    public Transform InTransform;
    public Transform OutTransform;
    public SpriteAnimsHelper LiquidSpriteAnim;
    public SpriteAnimsHelper DropSpriteAnim;
    public Mesh CorrectMesh;
    public AudioClip InAudioClip;
    public AudioClip[] PickAudioClips;
    public AudioClip CorrectAudioClip;
    public AudioClip FinishAudioClip;
    public AudioClip CancelAudioClip;
    public float inAudioDelay = 0f;
    public GameObject wound;
	 [HideInInspector]	
	 public bool isPicked = false;
	 public Correct CorrectCallback;
	
    public float sizeToPick = 1.5f;
    public float correctDelay = 0.5f;
    public float inTime = 1.5f;
    public float outTime = 0.75f;
    Mesh StartMesh;
    bool busy;
    AudioSource MyAudio;
    Transform MyTransform;
    MeshFilter MyMF;
    /// <summary>
    /// Rest pose that a release returns to; it starts as InTransform's pose when that is set, and
    /// ObjIn overwrites it with the pose where the slide-in ended.
    /// </summary>
    Vector3 saveLoc;
    Quaternion saveRot;
    /// <summary>
    /// True while the Turn animation is being scrubbed by drag distance instead of playing Idle.
    /// </summary>
    bool turnAnim;
    /// <summary>
    /// Normalised drag distance from the target, 0 on top of it and 1 at or beyond the screen-edge
    /// bound; it drives the tilt and turn frame, and MoveToGoalPos reads it so the frame never
    /// steps back.
    /// </summary>
    float saveRotAnimPos;

    void Awake()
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

    protected override void Start()
    {
        base.Start();

        Vector3 center = Camera.main.ScreenToWorldPoint(Vector3.zero);
        // Width in pixels of sizeToPick world units, measured from the world point under the
        // screen origin; if 1.5 units span 120 px, TestDistSqr becomes 14400, a squared screen
        // radius for the touch test.
        float testSR = Camera.main.WorldToScreenPoint(center + Vector3.right * sizeToPick).x;
        TestDistSqr = testSR * testSR;

        MyAudio = GetComponentInChildren<AudioSource>();
        MyMF = GetComponentInChildren<MeshFilter>();
        if (MyMF != null)
            StartMesh = MyMF.mesh;

        if (InTransform != null)
            StartCoroutine("ObjIn");

        if (LiquidSpriteAnim != null)
            LiquidSpriteAnim.Play("Idle");

        if (MyAudio != null)
        {
            MyAudio.volume = 0.25f;
            MyAudio.clip = InAudioClip;
            MyAudio.PlayDelayed(inAudioDelay);
        }
    }

    protected override void OnTouchBegin(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        // Grabbing cancels the slide-in wherever it is, and saveLoc then keeps the InTransform
        // pose set in Awake.
        StopCoroutine("ObjIn");

        isPicked = true;
		
        Vector3 p1 = Camera.main.ScreenToWorldPoint(touch.position);
        p1.z = TestDepth;
        MyTransform.position = p1;

        if (MyAudio != null && PickAudioClips != null && PickAudioClips.Length > 0)
        {
            MyAudio.volume = 1.0f;
            MyAudio.clip = PickAudioClips[Random.Range(0, PickAudioClips.Length)];
            MyAudio.Play();
        }

        // Stops a return tween left over from a previous release so it doesn't pull against the
        // finger.
        StopCoroutine("ResetObjPos");

        if (LiquidSpriteAnim != null)
        {
            LiquidSpriteAnim.Stop();
        }
    }

    protected override void OnTouchMove(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        Vector3 p1 = Camera.main.ScreenToWorldPoint(touch.position);
        p1.z = TestDepth;
        MyTransform.position = p1;

        Vector3 p2 = MoveToTransform.position;
        p2.z = p1.z;
        float distSqr = (p1 - p2).sqrMagnitude;
        // Squared XY distance, since z was matched above; sizeToPick 1.5 accepts distSqr up to
        // 2.25.
        if (distSqr <= sizeToPick * sizeToPick)
        {
			// MoveToGoalPos sets busy before its first yield, so later move events return early
			// and the coroutine is started only once.
			StartCoroutine(MoveToGoalPos());
        }
        else
        {
            // The bound is the squared x of the world point at the screen's left edge; with x = -8
            // it is 64, and a drag 4 units away (distSqr 16) gives saveRotAnimPos 0.25, so
            // rotation and turn frame are 75% of the way to the target.
            float distBoundSqr = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
            distBoundSqr = Mathf.Abs(distBoundSqr);
            distBoundSqr *= distBoundSqr;
            saveRotAnimPos = Mathf.Clamp01(distSqr / distBoundSqr);

            // Coming inside the bound switches to the Turn animation once; only reaching the
            // clamped value 1 again goes back to Idle.
            if (saveRotAnimPos < 1f && !turnAnim && LiquidSpriteAnim != null)
            {
                LiquidSpriteAnim.SetAnimation("Turn", false);
                turnAnim = true;
            }
            else if (saveRotAnimPos == 1f && turnAnim)
            {
                LiquidSpriteAnim.Play("Idle");
                turnAnim = false;
            }
			
            MyTransform.rotation = Quaternion.Lerp(saveRot, MoveToTransform.rotation, 1f - saveRotAnimPos);

            if (turnAnim)
            {
                LiquidSpriteAnim.ShowFramePercent(1f - saveRotAnimPos);
            }
        }
    }

    protected override void OnTouchFinish(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;
		
        isPicked = false;
        // Started by name so the next OnTouchBegin can stop it.
        StartCoroutine("ResetObjPos");

        if (MyAudio != null)
        {
            MyAudio.volume = 1.0f;
            MyAudio.clip = CancelAudioClip;
            MyAudio.Play();
        }

        if (LiquidSpriteAnim != null)
            LiquidSpriteAnim.Play("Idle");
        // The next drag picks the turn frames again.
        turnAnim = false;
    }

    IEnumerator ObjIn()
    {
        Vector3 startMovePos = MyTransform.position;
        Quaternion startRot = MyTransform.rotation;

        float startTime = Time.time;
        float elapsedTime = 0;

        float smoothedT = 0;
        // The tween reads Time.time, clamps the eased value to 1 and stops on the frame it reaches
        // 1, so the last pose set is exactly the target.
        while (smoothedT < 1)
        {
            elapsedTime = Time.time - startTime;
            smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, inTime);
            smoothedT = Mathf.Min(1, smoothedT);

            MyTransform.position = Vector3.Lerp(startMovePos, InTransform.position, smoothedT);
            MyTransform.rotation = Quaternion.Lerp(startRot, InTransform.rotation, smoothedT);

            yield return null;
        }
        // Records the landed pose as the rest pose that ResetObjPos returns to.
        saveLoc = MyTransform.position;
        saveRot = MyTransform.rotation;
    }

    IEnumerator ObjOut()
    {
        // busy is never cleared before the Destroy below, so touches during the exit are ignored.
        busy = true;

        Vector3 startMovePos = MyTransform.position;
        Quaternion startRot = MyTransform.rotation;

        float startTime = Time.time;
        float elapsedTime = 0;

        float smoothedT = 0;
        while (smoothedT < 1)
        {
            elapsedTime = Time.time - startTime;
            smoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, outTime);
            smoothedT = Mathf.Min(1, smoothedT);

            MyTransform.position = Vector3.Lerp(startMovePos, OutTransform.position, smoothedT);
            MyTransform.rotation = Quaternion.Lerp(startRot, OutTransform.rotation, smoothedT);

            yield return null;
        }

        Destroy(gameObject);
    }

    IEnumerator ResetObjPos()
    {
        Vector3 startMovePos = MyTransform.position;
        Quaternion startRot = MyTransform.rotation;

        float startTime = Time.time;
        float elapsedTime = 0;

        float smoothedT = 0;
        while (smoothedT < 1)
        {
            elapsedTime = Time.time - startTime;
            // Fixed 0.25 s eased return to saveLoc and saveRot.
            smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25d);
            smoothedT = Mathf.Min(1, smoothedT);

            MyTransform.position = Vector3.Lerp(startMovePos, saveLoc, smoothedT);
            MyTransform.rotation = Quaternion.Lerp(startRot, saveRot, smoothedT);

            yield return null;
        }
    }

    IEnumerator WoundRemove()
    {
        // The mesh swaps to CorrectMesh 0.15 s in, and the second wait covers the rest of the drop
        // animation, so a 1 s drop hides the wound at 1 s in total; without DropSpriteAnim the
        // second wait is 0.
        yield return new WaitForSeconds(0.15f);
        if (MyMF && CorrectMesh != null)
        {
            MyMF.mesh = CorrectMesh;
        }

        yield return new WaitForSeconds(DropSpriteAnim != null ? DropSpriteAnim.GetLengthSeconds() - 0.15f : 0f);
        if (wound)
        {
            wound.SetActive(false);
        }
    }

    IEnumerator MoveToGoalPos()
    {
        // Nothing in this class clears busy again, so from here on the flask ignores all touch
        // input.
        isPicked = false;
        busy = true;

        Vector3 startMovePos = MyTransform.position;
        Quaternion startRot = MyTransform.rotation;

        float startTime = Time.time;
        float elapsedTime = 0;

        // If the drag never came inside the Turn bound, Turn is set now so the loop below has
        // frames to scrub.
        if (!turnAnim && LiquidSpriteAnim != null)
        {
            LiquidSpriteAnim.SetAnimation("Turn", false);
        }

        float smoothedT = 0;
        while (smoothedT < 1)
        {
            elapsedTime = Time.time - startTime;
            smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25d);
            smoothedT = Mathf.Min(1, smoothedT);

            MyTransform.position = Vector3.Lerp(startMovePos, FinishTransform.position, smoothedT);
            MyTransform.rotation = Quaternion.Lerp(startRot, FinishTransform.rotation, smoothedT);

            // Keeps the turn frame from stepping back below the tilt already shown while dragging;
            // the tween itself runs on its own time.
            float framePercent = Mathf.Max(1f - saveRotAnimPos, smoothedT);
            if (LiquidSpriteAnim != null)
                LiquidSpriteAnim.ShowFramePercent(framePercent);

            yield return null;
        }

        if (MyAudio != null)
        {
            MyAudio.volume = 1.0f;
            MyAudio.clip = CorrectAudioClip;
            // The correct clip starts 0.6 s after the tween ends.
            MyAudio.PlayDelayed(0.6f);
        }

        // With correctDelay 0.5 and a 1.2 s drop animation the callback gets 1.7; it is called
        // right away and does not wait that long itself.
        float waitTimeEnd = correctDelay;

        if (LiquidSpriteAnim != null)
            LiquidSpriteAnim.Play("Empty");
        if (DropSpriteAnim != null)
        {
            DropSpriteAnim.Play("Drop");
            waitTimeEnd += DropSpriteAnim.GetLengthSeconds();
        }

        StartCoroutine(WoundRemove());

        if (CorrectCallback != null)
        {
            CorrectCallback(waitTimeEnd);
        }
    }

	/// <summary>
	/// Returns how long the exit takes: outTime when sliding out to OutTransform, 0 when destroyed
	/// immediately.
	/// </summary>
	public float FinishThis()
	{
        if (MyAudio != null)
        {
            MyAudio.volume = 1.0f;
            MyAudio.clip = FinishAudioClip;
            MyAudio.PlayDelayed(0.2f);
        }

        if (OutTransform != null)
        {
            StartCoroutine(ObjOut());
            return outTime;
        }
        else
        {
            Destroy(gameObject);
            return 0;
        }
	}

    protected override void MyTouchTest(VirtualTouch.VTouch touch)
    {
        // The hit-test centre follows the flask's current screen position, since the flask moves
        // while dragged and tweened.
        TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
        base.MyTouchTest(touch);
    }
}
