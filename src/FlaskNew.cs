/*
 * Drives a squeeze bottle that waits startDelay and then eases in to InTransform. Grabbing it
 * swaps to PickedMesh, plays Squeeze and spawns a DropPrefab copy every liquidDelay seconds while
 * it is held. MoveIt eases the bottle toward the finger and tilts it by its sideways speed, and
 * after release Update keeps easing it toward the last touch point. GrabCallback reports each grab
 * and release. FinishThis marks the bottle finished and, unless it is held or busy, slides it out
 * or destroys it and reports outTime to the Heal_Spider found at Start, or else to
 * CorrectCallback; a finish requested while held runs on release.
 */
using UnityEngine;
using System.Collections;

public class FlaskNew : Touchable_Abstract
{
	 public delegate void Correct(float waitTime);
	 /// <summary>
	 /// Called with true on grab and false on release.
	 /// </summary>
	 public delegate void Grab(bool isGrabbed);
	
    public Transform InTransform;
    public Transform OutTransform;
    public Mesh PickedMesh;
    public AudioClip InAudioClip;
    public AudioClip[] PickAudioClips;
    public AudioClip CorrectAudioClip;	
    public AudioClip FinishAudioClip;
    public AudioClip CancelAudioClip;	
	 public float inAudioDelay = 0;
    public Transform spawnDropsTransform;
    public GameObject DropPrefab;
	public AudioSource MainAudioSource;
	public AudioSource DripAudioSource;
	 [HideInInspector]	
	 public bool isPicked = false;
	 public Grab GrabCallback;
	 public Correct CorrectCallback;	
	
	 public float startDelay = 2f;
    public float sizeToPick = 1.5f;
    public float liquidDelay = 0.25f;
    public float inTime = 1.5f;
    public float outTime = 0.75f;
    public float followSpeed = 10;
    Mesh StartMesh;
    /// <summary>
    /// hasBeenPicked holds off the release-follow in Update until the first grab; isFinished
    /// records a FinishThis call even when that call was deferred.
    /// </summary>
    bool busy, hasBeenPicked, isFinished;
    /// <summary>
    /// Bottle position at the previous MoveIt, used to measure sideways speed for the tilt.
    /// </summary>
    Vector3 prevPos = Vector3.zero;
    Transform MyTransform;
    MeshFilter MyMF;
    /// <summary>
    /// Last screen touch position; MoveIt(null) reuses it so the bottle keeps drifting there after
    /// release.
    /// </summary>
    Vector3 saveTouchPos = Vector3.zero;
    Vector3 saveLoc;
    Quaternion saveRot;
    SpriteAnimsHelper LiquidSpriteAnim;
	 Heal_Spider mySpider;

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
        float testSR = Camera.main.WorldToScreenPoint(center + Vector3.right * sizeToPick).x;
        TestDistSqr = testSR * testSR;

        MyMF = GetComponentInChildren<MeshFilter>();
        if (MyMF != null)
            StartMesh = MyMF.mesh;

        // Started by name so a grab during the delay can cancel it.
        if (InTransform != null)
            StartCoroutine("StartDelay");

        LiquidSpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
		if (LiquidSpriteAnim != null)
            LiquidSpriteAnim.Play("Idle");	
		 if (MainAudioSource != null)
		 {
			 MainAudioSource.clip = InAudioClip;
			 MainAudioSource.PlayDelayed(inAudioDelay);
		 }
		
		// When no Heal_Spider is found, FinishThis reports to CorrectCallback instead and release
		// never checks eyesAmount.
		mySpider = (Heal_Spider)FindObjectOfType(typeof(Heal_Spider));
    }

    protected override void OnTouchBegin(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

		hasBeenPicked = true;
        // Cancels both a pending delay and a slide-in already under way.
        StopCoroutine("StartDelay");
        StopCoroutine("ObjIn");

        isPicked = true;
        // Resetting prevPos makes the first tilt measure only this grab's movement, not a jump
        // from an older position.
        prevPos = MyTransform.position;
		MoveIt(touch);

        if (MyMF && PickedMesh != null)
            MyMF.mesh = PickedMesh;

        if (MainAudioSource != null && PickAudioClips != null && PickAudioClips.Length > 0)
        {
            MainAudioSource.clip = PickAudioClips[Random.Range(0, PickAudioClips.Length)];
            MainAudioSource.Play();
        }

        if (LiquidSpriteAnim != null)
        {
            LiquidSpriteAnim.Play("Squeeze");
        }

        StopCoroutine("ResetObjPos");
        // Started by name so OnTouchFinish can stop it.
        StartCoroutine("DropSome");

		 if (GrabCallback != null)	
			 GrabCallback(true);
    }
	
    private void MoveIt(VirtualTouch.VTouch touch)
    {
        Vector3 p1 = saveTouchPos;
        if (touch != null)
        {
            p1 = touch.position;
            saveTouchPos = p1;
        }

        p1 = Camera.main.ScreenToWorldPoint(p1);
        p1.z = TestDepth - 2f;
        // Moves a fraction of the gap each frame; with followSpeed 10 at 60 fps that is about 17%,
        // so the bottle lags behind the finger.
        MyTransform.position = Vector3.Lerp(MyTransform.position, p1, Time.deltaTime * followSpeed);

        float diff = (prevPos.x - MyTransform.position.x);
        // Sideways movement since the last call, scaled by 100; moving 0.05 units left gives +5.
        diff *= 100f;

        // When diff reverses its trend the flag flips and that frame reuses the previous value, so
        // the tilt pauses for one frame at each change of direction.
        if (decreased)
        {
            if (saveDiff > diff)
            {
                decreased = false;
                diff = saveDiff;
            }
        }
        else
        {
            if (saveDiff < diff)
            {
                decreased = true;
                diff = saveDiff;
            }
        }

        float tilt = Mathf.Lerp(saveDiff, diff, Time.deltaTime * followSpeed);
        float tiltSign = tilt < 0f ? -1 : 1;
        // Caps the magnitude at 15 degrees and keeps the sign, so -20 becomes -15; only z is set,
        // which replaces any other rotation.
        tilt = Mathf.Min(Mathf.Abs(tilt), 15);
        tilt *= tiltSign;
        MyTransform.eulerAngles = new Vector3(0, 0, tilt);
        saveDiff = diff;

        prevPos = MyTransform.position;
    }
    bool decreased;
    float saveDiff;

    void Update()
    {
        // After the first grab, a released bottle that is not busy keeps easing toward the last
        // touch point.
        if (!isPicked && !busy && hasBeenPicked)
        {
            MoveIt(null);
        }
    }

    protected override void OnTouchMove(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        MoveIt(touch);
    }

    protected override void OnTouchHold(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        // Holding still keeps calling MoveIt so the ease toward the finger and the tilt settle.
        MoveIt(touch);
    }

    protected override void OnTouchFinish(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        isPicked = false;
		
        if (GrabCallback != null)	
			GrabCallback(false);
		
		// Releasing with the spider's eyesAmount at zero or below, or after a deferred finish,
		// completes the bottle, once.
		if( mySpider != null && mySpider.eyesAmount <= 0 )
			FinishThis();
		else if( isFinished == true )
			FinishThis();
		
        // Restores the mesh captured at Start.
        if (MyMF && StartMesh != null)
            MyMF.mesh = StartMesh;

        // A finished bottle keeps its finish clip.
        if (MainAudioSource != null && CancelAudioClip != null && !isFinished)
        {
            MainAudioSource.clip = CancelAudioClip;

            MainAudioSource.Play();
        }

        if (LiquidSpriteAnim != null)
            LiquidSpriteAnim.Play("Idle");

        // Stops the drip loop now instead of after its current liquidDelay wait.
        StopCoroutine("DropSome");
    }

    IEnumerator DropSome()
    {
        // Each pass spawns one drop and plays the drip sound, then waits liquidDelay seconds; 0.25
        // gives four drops per second until release.
        while (isPicked)
        {
            if (DropPrefab && spawnDropsTransform)
            {
                Instantiate(DropPrefab, spawnDropsTransform.position, spawnDropsTransform.rotation);	 	
				if( DripAudioSource != null )
					DripAudioSource.Play();
            }

            yield return new WaitForSeconds(liquidDelay);
        }
    }

    IEnumerator ObjIn()
    {
        Vector3 startMovePos = MyTransform.position;
        Quaternion startRot = MyTransform.rotation;

        float startTime = Time.time;
        float elapsedTime = 0;

        float smoothedT = 0;
        while (smoothedT < 1)
        {
            elapsedTime = Time.time - startTime;
            smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, inTime);
            smoothedT = Mathf.Min(1, smoothedT);

            MyTransform.position = Vector3.Lerp(startMovePos, InTransform.position, smoothedT);
            MyTransform.rotation = Quaternion.Lerp(startRot, InTransform.rotation, smoothedT);

            yield return null;
        }
        saveLoc = MyTransform.position;
        saveRot = MyTransform.rotation;
    }	
	
	 IEnumerator StartDelay()
	 {
		 yield return new WaitForSeconds(startDelay);
		 StartCoroutine("ObjIn");
	 }

    IEnumerator ObjOut()
    {		
        // busy stays set until the Destroy below, blocking touches, the follow in Update and any
        // further FinishThis work.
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
            // Eases back to saveLoc and saveRot over 0.4 s.
            smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.4f);
            smoothedT = Mathf.Min(1, smoothedT);

            MyTransform.position = Vector3.Lerp(startMovePos, saveLoc, smoothedT);
            MyTransform.rotation = Quaternion.Lerp(startRot, saveRot, smoothedT);

            yield return null;
        }
    }	

	 public float FinishThis()
	 {
		 // Set before the guards, so a call made while the bottle is held is remembered and
		 // OnTouchFinish finishes it on release.
		 isFinished = true;
		 
		 // A call while busy or held returns 0 and does nothing else yet.
		 if( busy )
			 return 0;	
		 if( isPicked )
			 return 0;		 
		 
        if (MainAudioSource != null)
        {
            MainAudioSource.clip = FinishAudioClip;
            MainAudioSource.volume = 1.0f;
            MainAudioSource.PlayDelayed(0.2f);
        }

        if (OutTransform != null)
        {
            StopCoroutine("ResetObjPos");
            StartCoroutine(ObjOut());
			
			// The spider takes precedence over CorrectCallback; either one receives outTime.
			if( mySpider != null )
				mySpider.Finish(outTime);
			else if (CorrectCallback != null)
			  CorrectCallback(outTime);		
        }
        else
        {
			 if( mySpider != null )
				 mySpider.Finish(outTime);
			 else if (CorrectCallback != null)
				 CorrectCallback(outTime);
			
            // Without OutTransform the bottle is removed at once but still reports and returns
            // outTime.
            Destroy(gameObject);
        }
		
        return outTime;
	 }	

    protected override void MyTouchTest(VirtualTouch.VTouch touch)
    {
        // The hit-test centre follows the bottle's current screen position as it moves.
        TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
        base.MyTouchTest(touch);
    }
}
