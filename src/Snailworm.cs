/*
 * Runs a snail that the player drags toward a goal. A touch attaches the snail's body through a
 * spring to a kinematic object that follows the finger. FixedUpdate checks whether the snail is
 * within sizeToPick of MoveToTransform. Once it is, a coroutine sets busy, which makes every touch
 * handler and the distance check do nothing from then on. That coroutine eases the snail onto
 * FinishTransform, passes correctDelay to CorrectCallback, and sends the snail crawling away. Idle
 * animations loop in a coroutine, which is swapped once for a turned loop on the first collision
 * or touch.
 */
using UnityEngine;
using System.Collections;

public class Snailworm : Touchable_Abstract
{
	public delegate void Correct(float waitTime);
	public Correct CorrectCallback;

	public AudioClip[] PickAudioClips;
	public AudioClip[] CorrectAudioClips;

	public float sizeToPick = 1f;
	public float correctDelay = 0.5f;
	
	public float freeDrag = 6f;
	public float grabbedDrag = 2f;

	public Transform MoveToTransform;
	public Transform FinishTransform;

	private GameObject animal;
	private Transform MyTransform;
	private AudioSource MyAudio;
	private Rigidbody2D myRB2D;

	private Transform springT;
	private SpringJoint2D mySpring;

	private bool busy = false;
	private bool isPicked = false;
	private SpriteAnimsHelper MyAnim;
	private bool hasTurned = false;

	void Awake()
	{
		MyTransform = transform;
		myRB2D = rigidbody2D;
	}

	protected override void Start ()
	{
		base.Start();

		animal = GameObject.Find("snigel");
		
		// Maps sizeToPick world units to pixels: take the world point of the screen origin, step
		// sizeToPick units right, and project back. If that lands at x = 80, TestDistSqr becomes
		// 6400.
		Vector3 currPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenPos_x = Camera.main.WorldToScreenPoint(currPos + Vector3.right * sizeToPick);
		TestDistSqr = screenPos_x.x * screenPos_x.x;
		
		TouchDepthTest = null;

		MyAudio = GetComponentInChildren<AudioSource>();
		MyAnim = GetComponentInChildren<SpriteAnimsHelper>();

		myRB2D.drag = freeDrag;
		
		// Started by name so that StopCoroutine("RegularIdle") can stop it later.
		StartCoroutine("RegularIdle");
	}

	IEnumerator RegularIdle()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 2.5f));
		
		while(true)
		{
			float rand = UnityEngine.Random.value;
			
			if(rand > 0.6f)
			{
				MyAnim.Play("Blink");
			}
			else if(rand > 0.3f)
			{
				MyAnim.Play("Idle0");
			}
			else
			{
				MyAnim.Play("Idle1");
			}
			
			yield return new WaitForSeconds(MyAnim.GetLengthSeconds() + UnityEngine.Random.Range(0f, 2.5f));
		}
		
		
	}
	
	IEnumerator TurnedIdle(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		while(true)
		{
			MyAnim.Play("TurnBlink");
			yield return new WaitForSeconds(MyAnim.GetLengthSeconds() + UnityEngine.Random.Range(0f, 2.5f));
		}
	}
	
	void OnCollisionEnter2D()
	{
		// hasTurned is shared with OnTouchBegin, so the Turn animation plays only once, whichever
		// comes first.
		if(hasTurned)
			return;
		
		hasTurned = true;
		
		MyAnim.Play("Turn");
		StopCoroutine("RegularIdle");
		// Passes the Turn length as the wait, so TurnBlink starts looping only after Turn has
		// played.
		StartCoroutine("TurnedIdle", MyAnim.GetLengthSeconds());
	}
	
	protected override void OnTouchBegin (VirtualTouch.VTouch touch)
	{
		if(busy)
			return;
		
		isPicked = true;

		// The spring object is made on the first touch and reused on every later touch.
		if(springT == null)
		{
			GameObject go = new GameObject("springObj");
			springT = go.transform;
			
			mySpring = go.AddComponent<SpringJoint2D>();
			mySpring.anchor = Vector2.zero;
			mySpring.connectedAnchor = Vector2.zero;
			mySpring.distance = 0f;
			mySpring.dampingRatio = 0.25f;
			mySpring.frequency = 2.1f;
			
			// Adding the joint also gives the object a Rigidbody2D. Making it kinematic lets it
			// follow the finger without physics moving it, so it acts as the pull point.
			go.rigidbody2D.isKinematic = true;
		}
		
		mySpring.connectedBody = myRB2D;
		// Lower drag while held lets the spring pull the snail briskly. OnTouchFinish restores
		// freeDrag.
		myRB2D.drag = grabbedDrag;
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
		pos.z = TestDepth;
		springT.position = pos;
		
		if(MyAudio != null && PickAudioClips != null && PickAudioClips.Length > 0)
		{
			MyAudio.clip = PickAudioClips[Random.Range(0, PickAudioClips.Length)];
			MyAudio.Play();
		}
		
		if(hasTurned)
			return;
		
		hasTurned = true;
		
		MyAnim.Play("Turn");
		StopCoroutine("RegularIdle");
		StartCoroutine("TurnedIdle", MyAnim.GetLengthSeconds());
		
	}
	
	protected override void OnTouchMove (VirtualTouch.VTouch touch)
	{
		if(busy)
			return;

		Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
		pos.z = TestDepth;
		springT.position = pos;
	}
	
	protected override void OnTouchFinish (VirtualTouch.VTouch touch)
	{
		if(busy)
			return;
		
		// Detaching the body lets the snail slide freely again, while springT stays for the next
		// touch.
		mySpring.connectedBody = null;
		myRB2D.drag = freeDrag;
		
		isPicked = false;
	}
	
	IEnumerator MoveToGoalPos()
	{
		isPicked = false;
		busy = true;
		
		// Detaches the spring and makes the body kinematic so physics no longer fights the
		// scripted move below.
		if(mySpring)
			mySpring.connectedBody = null;
		
		myRB2D.isKinematic = true;
		
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		float startTime = Time.time;
		float elapsedTime = 0f;
		float smoothedT = 0f;
		
		StopCoroutine("RegularIdle");
		StopCoroutine("TurnedIdle");
		
		MyAnim.Play("Fall");
		animal.animation.CrossFade("snigelMinigameInteract", 0.2f);
		animal.animation.CrossFadeQueued("snigelMinigameIdle", 0.3f, QueueMode.CompleteOthers);
		
		// The slide to the finish takes half the length of the Fall animation.
		float moveTime = MyAnim.GetLengthSeconds() * 0.5f;
		
		while(smoothedT < 1f)
		{
			elapsedTime = Time.time - startTime;

			smoothedT = (float)Cubic.EaseIn(elapsedTime, 0d, 1d, moveTime);
			// Capped at 1 so the loop ends exactly on FinishTransform's position and rotation.
			smoothedT = Mathf.Min(1f, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, FinishTransform.position, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, FinishTransform.rotation, smoothedT);
			
			yield return null;
		}
			
		if(MyAudio != null && CorrectAudioClips != null && CorrectAudioClips.Length > 0)
		{
			MyAudio.clip = CorrectAudioClips[Random.Range(0, CorrectAudioClips.Length)];
			MyAudio.Play();
		}
		
		float waitTime = correctDelay;
		
		if(CorrectCallback != null)
		{
			CorrectCallback(waitTime);
		}
		
		yield return new WaitForSeconds(1f);

		MyAnim.Play("Crawl");
		
		// Crawls left at 1.25 units per second. This coroutine never ends on its own.
		while(true)
		{
			MyTransform.position += Vector3.right * (-1.25f) * Time.deltaTime;
			yield return null;
		}
	}
	
	void FixedUpdate()
	{
		// busy is set synchronously inside MoveToGoalPos before its first yield, so the goal
		// coroutine is started only once.
		if(busy)
			return;
		
		Vector3 currPos = MyTransform.position;
		Vector3 goalPos = MoveToTransform.position;
		// Flattening z makes the test purely on X and Y. With sizeToPick 1, the snail triggers
		// within 1 world unit of the goal.
		currPos.z = goalPos.z;
		
		float distSqr = (currPos - goalPos).sqrMagnitude;
		
		if(distSqr <= sizeToPick * sizeToPick)
		{
			StartCoroutine(MoveToGoalPos());
		}
	}

	protected override void MyTouchTest (VirtualTouch.VTouch touch)
	{
		// The snail moves, so its screen position is refreshed before each base hit test.
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		
		base.MyTouchTest(touch);
	}
}
