/*
 * Drives a draggable cream blob that the player rubs over FrogSpot objects. Start eases it in
 * toward InTransform, plays the intro clip and gathers the scene's FrogSpot objects. The touch
 * handlers then make the blob trail the finger, and each move calls brushSpots, which drains both
 * the blob's Power and the power of any spot under it. Running out of Power calls
 * creamTube.ComeOnIn, while clearing every spot fires CorrectCallback; both paths start ObjOut,
 * which sets busy, shrinks the blob and destroys it. Update separately eases the brush sound
 * toward the volume and pitch that brushSpots sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrogCream : Touchable_Abstract
{
	//=======================================================//
	//Transmake
	public UnityEngine.Transform InTransform = null;
	public float sizeToPick = 1.5f;
	public AudioClip InAudioClip;
	public AudioClip PickAudioClip;
	public AudioClip FinishAudioClip;
	public AudioSource BrushAudioSource;
	public AudioSource MainAudioSource;
	public float inAudioDelay = 0;
	
	[HideInInspector]
	public CreamTube creamTube;
	
	[HideInInspector]
	public bool isPicked = false;
	//=======================================================//
	//Other
	public float hitSize = 1;
	public float correctDelay = 0.5f;
	public float inTime = 0.25f;
	public float outTime = 0.25f;
	/// <summary>
	/// Cream left in this blob; brushSpots subtracts the touch's deltaPosition magnitude while the
	/// blob is over a live spot. Start copies the inspector value into MaxPower as the full amount.
	/// </summary>
	public float Power = 5000;
	public float followSpeed = 10;
	
	public delegate void Correct(float waitTime);
	public delegate void Grab(bool newGrabbed);
	
	public Correct CorrectCallback = null;
	public Grab GrabCallback = null;
	
	public float swipeSoundTransformSpeed = 5;
	
	/// <summary>
	/// Set true only by ObjOut; after that every touch handler returns early until the object is
	/// destroyed.
	/// </summary>
	private bool busy = false;
	private bool particleIsPlaying = false;
	//========================================================//
	
	//other cashes
	Transform MyTransform;
	FrogSpot[] Spots;
	int amountOfSpots;
	float targVolume;
	float targPitch;
	ParticleSystem MyPS;
	float MaxPower;
	Vector3 minScale;
	Vector3 beginScale;
	float beginRate;
	float minRate;
	
	//=========================================================//
	//Particles management
	float psMinScale;
	float psBeginScale;
	
	//========================================================//
	
	protected override void Start()
	{
		MyTransform = transform;
		base.Start();
		// Finds the screen width of sizeToPick: the world point under the screen origin, moved
		// sizeToPick units right and projected back, has x equal to that width in pixels. If 1.5
		// units span 60 pixels, TestDistSqr becomes 3600.
		Vector3 screenZero = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenRight = Camera.main.WorldToScreenPoint(screenZero + Vector3.right * sizeToPick);
		TestDistSqr = screenRight.x * screenRight.x;
		if (InTransform != null)
		{
			StartCoroutine("ObjIn");
		}
		if (MainAudioSource != null)
		{
			MainAudioSource.clip = InAudioClip;
			MainAudioSource.PlayDelayed(inAudioDelay);
		}
		MyPS = GetComponentInChildren<ParticleSystem>();
		beginScale = MyPS.transform.localScale;
		minScale = MyPS.transform.localScale * 0.1f;
		beginRate = MyPS.emissionRate;
		minRate = MyPS.emissionRate * 0.1f;
		MaxPower = Power;
		//updating spots
		Spots = FindObjectsOfType(typeof(FrogSpot)) as FrogSpot[];
		amountOfSpots = Spots.Length;
	}
	
	private void MoveIt(VirtualTouch.VTouch touch)
	{
		Vector3 targPos = Camera.main.ScreenToWorldPoint(touch.position);
		targPos.z = TestDepth;
		MyTransform.position = Vector3.Lerp(MyTransform.position, targPos, Time.deltaTime * followSpeed);
		brushSpots(touch);
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		// Grabbing during the intro stops the ease-in so it no longer pulls the blob toward
		// InTransform.
		StopCoroutine("ObjIn");
		isPicked = true;
		MoveIt(touch);
		if (MainAudioSource != null)
		{
			MainAudioSource.clip = PickAudioClip;
			MainAudioSource.Play();
		}
		
		if (GrabCallback != null)
			GrabCallback(true);
	}
	protected override void OnTouchMove(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		// Particles emit only while the finger moves; hold and finish pause them, and
		// particleIsPlaying keeps Play and Pause from being called every frame.
		if (!particleIsPlaying)
		{
			particleIsPlaying = true;
			MyPS.Play();
		}
		MoveIt(touch);
	}
	protected override void OnTouchHold(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		if (particleIsPlaying)
		{
			particleIsPlaying = false;
			MyPS.Pause();
		}
		MoveIt(touch);
	}
	protected override void OnTouchFinish(VirtualTouch.VTouch touch)
	{
		if (busy)
			return;
		isPicked = false;
		MoveIt(touch);
		
		if (GrabCallback != null)
			GrabCallback(false);
		if (particleIsPlaying)
		{
			particleIsPlaying = false;
			MyPS.Pause();
		}
	}
	
	Vector3 prevTouchPos = Vector3.zero;
	
	private void brushSpots(VirtualTouch.VTouch touch)
	{
		Vector3 myPos = MyTransform.position;
		
		// Squared distance the blob moved since the previous brush. Moving 0.2 units gives 0.04
		// and volume 0.4, while moving 0.05 gives a volume of 0.025, which the cutoff below
		// silences. Pitch from 0.04 is 0.48, clamped up to 0.8.
		float delta = (prevTouchPos - myPos).sqrMagnitude;
		targVolume = Mathf.Clamp01(delta * 10);
		float brushPower = touch.deltaPosition.magnitude;
		if (targVolume < 0.1f)
			targVolume = 0;
		targPitch = Mathf.Clamp(delta * 12, 0.8f, 1.25f);
		
		if (!BrushAudioSource.isPlaying)
			BrushAudioSource.Play();
		
		foreach (FrogSpot spot in Spots)
		{
			if (spot != null && !spot.busy)
			{
				#region Distances count
				Vector3 spotPos = spot.transform.position;
				spotPos.z = myPos.z;
				float distToSpot = (myPos - spotPos).sqrMagnitude;
				#endregion
				
				#region Checks
				// Hits when the squared distance is under radius² + hitSize², not (radius +
				// hitSize)². With radius 2 and hitSize 1 the limit is 5, about 2.24 units. Each
				// overlapped spot drains Power again.
				if (spot.POWERRR > 0 && distToSpot < spot.radius * spot.radius + hitSize * hitSize)
				{
					
					Power -= brushPower;
					
					#region scale change
					// t is 1 - Power/MaxPower, so at 2500 of 5000 the scale and rate sit halfway
					// between full and a tenth.
					MyPS.transform.localScale = Vector3.Lerp(beginScale, minScale, 1 - (Power / MaxPower));
					MyPS.emissionRate = Mathf.Lerp(beginRate, minRate, 1 - (Power / MaxPower));
					#endregion
					
					// ObjOut sets busy before its first yield, so later touches on this blob are
					// ignored.
					if (Power <= 0)
					{
						if (GrabCallback != null)
							GrabCallback(false);
						
						StartCoroutine("ObjOut");
						
						if (creamTube)
							creamTube.ComeOnIn();
						
						break;
					}
					
					// ModPower returns true only on the call that empties a spot, so each spot
					// lowers amountOfSpots once.
					if (spot.ModPower(-brushPower))
					{
						amountOfSpots--;
						if (amountOfSpots <= 0)
						{
							StartCoroutine(ObjOut());
							targVolume = 0;
							targPitch = 0.8f;
							
							if (CorrectCallback != null)
								CorrectCallback(correctDelay + 0.5f);
							
							break;
						}
					}

				}
				#endregion
			}
		}
		prevTouchPos = myPos;
	}
	
	/// <summary>
	/// Moves pitch and volume toward their targets at swipeSoundTransformSpeed per second without
	/// passing them. At 5 and 60 fps each step is about 0.083, so volume goes from 0 to 1 in 0.2 s.
	/// </summary>
	void Update()
	{
		if (targPitch < BrushAudioSource.pitch)
		{
			BrushAudioSource.pitch = Mathf.Max(targPitch, BrushAudioSource.pitch - swipeSoundTransformSpeed * Time.deltaTime);
		}
		else
		{
			BrushAudioSource.pitch = Mathf.Min(targPitch, BrushAudioSource.pitch + swipeSoundTransformSpeed * Time.deltaTime);
		}
		
		if (targVolume < BrushAudioSource.volume)
		{
			BrushAudioSource.volume = Mathf.Max(targVolume, BrushAudioSource.volume - swipeSoundTransformSpeed * Time.deltaTime);
		}
		else
		{
			BrushAudioSource.volume = Mathf.Min(targVolume, BrushAudioSource.volume + swipeSoundTransformSpeed * Time.deltaTime);
		}
	}
	
	IEnumerator ObjIn()
	{
		Vector3 startMovePos = MyTransform.position;
		Vector3 startScale = Vector3.one * 0.1f;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		// The Min clamp stops the lerp exactly at the target and ends the loop after inTime
		// seconds.
		while(smoothedT < 1.0f)
		{
			elapsedTime = Time.time - startTime;
			smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, inTime);
			smoothedT = Mathf.Min(1.0f, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, InTransform.position, smoothedT);
			MyTransform.localScale = Vector3.Lerp(startScale, InTransform.localScale, smoothedT);
			yield return null;
		}
		TestDepth = MyTransform.position.z;
		
		yield return new WaitForSeconds(0.3f);
		MyPS.Pause();
		busy = false;
	}
	IEnumerator ObjOut()
	{
		busy = true;
		Vector3 startScale = MyTransform.localScale;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		while(smoothedT < 1.0f)
		{
			elapsedTime = Time.time - startTime;
			smoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, outTime);
			smoothedT = Mathf.Min(1.0f, smoothedT);

			MyTransform.localScale = Vector3.Lerp(startScale, Vector3.one * 0.1f, smoothedT);
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	protected override void MyTouchTest(VirtualTouch.VTouch touch)
	{
		// Refreshes TestPos with the blob's current screen position before the base hit test,
		// because the blob moves.
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		base.MyTouchTest(touch);
	}
}
