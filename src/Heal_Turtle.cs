/*
 * Drives a turtle that the player turns upside down with physics. Update measures the tilt, plays
 * speed sounds, switches sprite moods, scrubs the ShellTurn animation and sets angular drag.
 * FixedUpdate pushes the turtle back from the screen sides while it is not held. Grab code calls
 * AddGrabbed and SubGrabbed, which count holds and pause or resume the Idle coroutine. Once the
 * turtle lies upside down, still and low, FinishScene freezes its physics, tweens it into place
 * and switches to "_Feeding".
 */
using UnityEngine;
using System.Collections;

public class Heal_Turtle : MonoBehaviour
{
	public AudioClip[] SpeedClips;
	public AudioClip[] ThumpClips;
	
	public AudioClip DoneClip;
	public AudioClip JumpClip;
	public AudioClip[] FailClip;
	
	public AudioSource OtherAudio;
	
	public float angSpeedThreshold;
	public float linearSpeedThreshold;
	public float speedTForFailSound;
	
	public delegate void Correct();
	public Correct CorrectCallback;
	
	[HideInInspector]
	public float myCurAngDot;
	
	Animation MyAnim;
	SpriteAnimsHelper MySpriteAnim;
	
	int grabbed = 0;
	bool isHappy;
	bool isBusy;
	
	Transform MyTransform;
	
	bool mayFailSound;
	
	public float grabbedRotDrag = 0.05f;
	public float notGrabbedMaxRotDrag = 10f;
	
	void Start()
 	{
		MyAnim = GetComponentInChildren<Animation>();
		if(MyAnim != null)
		{
			MyAnim["ShellTurn"].enabled = true;
			// With the state enabled and its speed at zero, the clip never advances on its own, so
			// Update can scrub it by setting normalizedTime.
			MyAnim["ShellTurn"].speed = 0f;
		}
		
		MySpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
		
		StartCoroutine("Idle");
		
		MyTransform = transform;
	}
	
	void Update()
 	{
		if(isBusy) return;
		
		// Maps the cosine between world up and the turtle's up from -1..1 onto 0..1: upright gives
		// 1, on its side 0.5, fully upside down 0.
		myCurAngDot = Vector3.Dot(Vector3.up, transform.up) + 1f;
		myCurAngDot *= 0.5f;
		
		float currentLinearSpeedSqr = rigidbody.velocity.sqrMagnitude;
		// Thresholds here are compared with squared speeds. Once any frame exceeds this one, the
		// fail clip may play on the next full release.
		if(currentLinearSpeedSqr > speedTForFailSound) mayFailSound = true;
		
		float currentAngSpeedSqr = rigidbody.angularVelocity.sqrMagnitude;
		if(!audio.isPlaying)
		{
			if(currentAngSpeedSqr > angSpeedThreshold || currentLinearSpeedSqr > linearSpeedThreshold)
			{
				if(SpeedClips != null)
				{
					audio.clip = SpeedClips[Random.Range(0,SpeedClips.Length)];
					audio.Play();
				}
			}
		}
		
		//Win condition
		if(myCurAngDot < 0.01f && currentLinearSpeedSqr < 1f && currentAngSpeedSqr < 1f)
		{
			// Winning needs myCurAngDot below 0.01, which means within about 11.5 degrees of
			// upside down, both squared speeds below 1, and a world y below -1. FinishScene sets
			// isBusy before its first yield, so Update stops here.
			if(MyTransform.position.y < -1f)
			{
				StartCoroutine(FinishScene());
				return;
			}
		}

		// Upright shows the start of ShellTurn and upside down shows its end.
		MyAnim["ShellTurn"].normalizedTime = 1f - myCurAngDot;
		
		// Past sideways counts as happy; turning back only replays PickUp while held.
		if(myCurAngDot < 0.5f)
		{
			if(!isHappy)
			{
				isHappy = true;
				MySpriteAnim.Play("Happy", -1, false);
			}
		}
		else
		{
			if(isHappy)
			{
				isHappy = false;
				
				//Avoid snapping back to idle when bouning on side
				if(grabbed > 0)
				{
					MySpriteAnim.Play("PickUp", -1, false);
				}
			}
		}
		
		if(grabbed > 0) 
		{
			rigidbody.angularDrag = grabbedRotDrag;
		}
		else
		{
			//Rotation drag fades out toward the bottom of the screen
			float screenYpos = Camera.main.WorldToViewportPoint(transform.position).y;
			
			screenYpos = Mathf.Clamp01(screenYpos);
			
			// With the default drags, viewport y 1 gives 10, y 0.5 gives about 5.03, and y 0 gives
			// 0.05.
			float tempAngularDrag = Mathf.Lerp(grabbedRotDrag, notGrabbedMaxRotDrag, screenYpos);
			
			rigidbody.angularDrag = tempAngularDrag;
		}
	}
	
	void FixedUpdate()
	{
		if(grabbed > 0) return;
		
		float shellScreenPosX = Camera.main.WorldToViewportPoint(transform.position).x;
		
		shellScreenPosX = Mathf.Clamp01(shellScreenPosX); // 0 - 1
		// Beyond ±0.75 means the outer 12.5% of screen width on either side, where a constant
		// force of 10 pushes toward the centre.
		shellScreenPosX = (shellScreenPosX - 0.5f) * 2f; // -1 - 1
		
		if(shellScreenPosX > 0.75)
		{
			rigidbody.AddForce(Vector3.left * 10f);
		}
		else if(shellScreenPosX < -0.75)
		{
			rigidbody.AddForce(Vector3.right * 10f);
		}
	}
	
	IEnumerator FinishScene()
	{
		VirtualTouch.inputBusy = true;
		
		if(CorrectCallback != null) CorrectCallback();
		
		isBusy = true;
		
		Rigidbody[] RBs = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in RBs)
		{
			rb.isKinematic = true;
		}
		Vector3 startPos = transform.position;
		Vector3 endPos = startPos;
		endPos.x = 0.5f;
		
		Quaternion start = transform.rotation;
		Quaternion end = Quaternion.Euler(0f,0f,180f);
		
		float startTime = Time.time;
		float elapsedTime = 0f;
		float smoothedT = 0f;
		
		while(smoothedT < 1f)
		{
			elapsedTime = (Time.time - startTime);
			
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.5f);
			// Clamping keeps Slerp and Lerp from overshooting, and the loop ends on the frame
			// smoothedT reaches 1.
			smoothedT = Mathf.Min(1f, smoothedT);
			
			transform.rotation = Quaternion.Slerp(start, end, smoothedT);
			transform.position = Vector3.Lerp(startPos, endPos, smoothedT);
			yield return null;
		}
		
		MyAnim.Play("Bounche");
		transform.Rotate(0f,0f,180f, Space.World);
		
		MySpriteAnim.Play("HappyTurnAround", -1, false);
		
		if(OtherAudio != null)
		{
			OtherAudio.clip = DoneClip;
			OtherAudio.PlayDelayed(1f * 0.33f);
		}
		
		audio.clip = JumpClip;
		audio.Play();
		
		// Waits for the default clip's length plus one second before changing scene.
		yield return new WaitForSeconds(MyAnim.clip.length + 1f);

		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars, false, false);
	}
	
	public void AddGrabbed()
	{
		MySpriteAnim.Play("PickUp", -1, false);
		grabbed++;
		// Stopping by name matches the string-started coroutine. Idle resumes only when the last
		// hold ends.
		StopCoroutine("Idle");
	}
	
	public void SubGrabbed()
	{
		grabbed--;
		if(grabbed == 0)
		{
			// The fail clip plays only on a release while the turtle is within about 78 degrees of
			// upright (myCurAngDot above 0.6) and has moved fast since the last fail sound.
			if(myCurAngDot > 0.6f && mayFailSound)
			{
				mayFailSound = false;
				
				audio.clip = FailClip[Random.Range(0,FailClip.Length)];
				audio.Play();
			}
			
			StartCoroutine("Idle");
		}
	}
	
	void OnCollisionEnter(Collision coll)
	{
		if(OtherAudio != null)
		{
			if(coll.relativeVelocity.magnitude > 3f)
			{
				OtherAudio.clip = ThumpClips[Random.Range(0,ThumpClips.Length)];
				OtherAudio.Play();
			}
		}
	}
	
	IEnumerator Idle()
	{
		while (true)
		{
			if(!isHappy)
			{
				int idleInt = Random.Range(0, 3);
				string AnimToPlay = "Idle" + idleInt;
				
				MySpriteAnim.Play(AnimToPlay, -1, false);
			}
			
			// The wait uses the current sprite animation's length plus up to 2.5 seconds. While
			// happy, the loop keeps waiting without playing an idle.
			yield return new WaitForSeconds(MySpriteAnim.GetLengthSeconds(string.Empty) + Random.Range(0f, 2.5f));
		}
	}
}
