/*
 * A draggable cleaning tool that scrubs DirtSpots found in the scene. After a 2-second delay it
 * eases to InTransform; dragging moves it at a fixed depth and, over a spot with power left,
 * drains that spot and a running total that tints its material, destroying spots that ModPower
 * reports as used up. A looping brush sound follows the movement: brushDirts sets target volume
 * and pitch, and Update eases the AudioSource toward them. Releasing with no dirt left calls
 * CorrectCallback, and FinishThis sends the tool out and returns how long that takes.
 */
using UnityEngine;
using System.Collections;

public class Cotton : Touchable_Abstract {
	public delegate void Correct(float waitTime);
	
	public Transform InTransform;
	public Transform OutTransform;
	
	public AudioClip InAudioClip;
	public AudioClip[] PickAudioClips;
	public AudioClip CorrectAudioClip;
	public AudioClip FinishAudioClip;
	public AudioClip BrushAudioClip;
	public float inAudioDelay;
	
	public float sizeToPick = 1.5f;
	public float inTime = 1.5f;
	public float outTime = 0.75f;
	
	public Color firstTargetColor;
	public Color secondTargetColor;
	
	[HideInInspector]
	public bool isPicked;
	
	public Correct CorrectCallback;
	
	bool busy;
	
	AudioSource MyAudio;
	
	Transform MyTransform;
	
	Vector3 saveLoc;
	Quaternion saveRot;
	
	Vector3 prevTouchPos = Vector3.zero;
	
	DirtSpots[] Dirts;
	int amountOfDirt;
	
	Renderer rend;
	
	float totalPower;
	float curPower;
	
	float targVolume;
	float targPitch;
	public float swipeSoundTransformSpeed = 5.0f;
	
	bool useBrushAudio;
	
	void Awake() {
		MyTransform = transform;
		// The reset position defaults to where the tool starts, replaced by InTransform when one
		// is set.
		saveLoc = MyTransform.position;
		saveRot = MyTransform.rotation;
		
		if (InTransform != null) {
			saveLoc = InTransform.position;
			saveRot = InTransform.rotation;
		}
		
		Dirts = FindObjectsOfType(typeof(DirtSpots)) as DirtSpots[];
		amountOfDirt = Dirts.Length;
		
		foreach (DirtSpots dirt in Dirts) {
			if (dirt != null) {
				// totalPower is the sum of all spot powers; curPower counts down from it as the
				// tool scrubs.
				totalPower += dirt.POWERRR;
			}
		}
		
		curPower = totalPower;
	}
	
	protected override void Start () {
		base.Start();
		
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		float screenDist = Camera.main.WorldToScreenPoint(worldPos + Vector3.right * sizeToPick).x;
		TestDistSqr = screenDist * screenDist;
		
		MyAudio = GetComponentInChildren<AudioSource>();
		
		rend = GetComponentInChildren<Renderer>();
		
		if (InTransform != null) {
			StartCoroutine("StartDelay");
		}
		
		if (MyAudio != null) {
			MyAudio.volume = 1.0f;
			MyAudio.clip = InAudioClip;
			MyAudio.loop = false;
			
			MyAudio.PlayDelayed(inAudioDelay);
			// Hands over to the brush loop once the intro clip and its delay have passed.
			StartCoroutine("SetBrushSound", inAudioDelay);
		}
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch) {
		if (busy) {
			return;	
		}
		
		// Stops the slide-in so it does not fight the drag.
		StopCoroutine("StartDelay");
		StopCoroutine("ObjIn");
		
		isPicked = true;
		
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
		newPos.z = TestDepth;
		
		MyTransform.position = newPos;
		
		if (MyAudio != null && PickAudioClips != null && PickAudioClips.Length > 0) {
			MyAudio.volume = 1.0f;
			MyAudio.pitch = 1.0f;
			MyAudio.clip = PickAudioClips[Random.Range(0, PickAudioClips.Length)];
			MyAudio.loop = false;
			
			MyAudio.Play();
			StopCoroutine("SetBrushSound");
			StartCoroutine("SetBrushSound", 0.0f);
		}
		
		StopCoroutine("ResetObjPos");
	}
	
	/// <summary>
	/// Waits for the current clip plus extraWaitTime, then loads the brush clip looping at volume 0
	/// and pitch 0.75, so it stays silent until brushing raises the targets; playback itself is
	/// started by brushDirts.
	/// </summary>
	IEnumerator SetBrushSound(float extraWaitTime) {
		useBrushAudio = false;
		
		float waitTime = 0.0f;
		if (MyAudio.clip != null) {
			waitTime = MyAudio.clip.length;
		}
		
		yield return new WaitForSeconds(waitTime + extraWaitTime);
		
		MyAudio.pitch = 1;
		MyAudio.volume = 1;
		MyAudio.clip = BrushAudioClip;
		MyAudio.loop = true;
		
		MyAudio.pitch = 0.75f;
		MyAudio.volume = 0.0f;
		
		useBrushAudio = true;
	}
	
	protected override void OnTouchMove(VirtualTouch.VTouch touch) {
		if (busy) {
			return;	
		}
		
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
		newPos.z = TestDepth;
		
		MyTransform.position = newPos;
		
		brushDirts(touch);
	}
	
	protected override void OnTouchHold(VirtualTouch.VTouch touch) {
		if (busy) {
			return;	
		}
		
		// A finger held still fades the brush sound out.
		targVolume = 0.0f;
		targPitch = 0.75f;
	}
	
	void Update() {
		if (!useBrushAudio) {
			return;	
		}
		
		// Moves pitch and volume toward their targets by at most swipeSoundTransformSpeed per
		// second; at the default 5 and 60 frames per second each frame moves about 0.083, so
		// volume goes from 0 to 1 in 0.2 seconds.
		if (targPitch < MyAudio.pitch) {
			MyAudio.pitch = Mathf.Max(targPitch, MyAudio.pitch - swipeSoundTransformSpeed * Time.deltaTime);
		}
		else {
			MyAudio.pitch = Mathf.Min(targPitch, MyAudio.pitch + swipeSoundTransformSpeed * Time.deltaTime);
		}
		
		if (targVolume < MyAudio.volume) {
			MyAudio.volume = Mathf.Max(targVolume, MyAudio.volume - swipeSoundTransformSpeed * Time.deltaTime);
		}
		else {
			MyAudio.volume = Mathf.Min(targVolume, MyAudio.volume + swipeSoundTransformSpeed * Time.deltaTime);
		}
	}
	
	void brushDirts(VirtualTouch.VTouch touch) {
		Vector3 myPos = MyTransform.position;
		
		// Squared world distance moved since the previous call.
		float moveAmount = (prevTouchPos - myPos).sqrMagnitude;
		
		bool wasInsideADirty = false;
		
		foreach (DirtSpots dirt in Dirts) {
			// Destroyed spots still sit in the array but compare equal to null, so they are
			// skipped.
			if (dirt != null) {
				Vector3 targPos = dirt.transform.position;
				targPos.z = myPos.z; //use this as dist plane
				
				float dist = (myPos - targPos).sqrMagnitude;
				
				if (dirt.POWERRR > 0.0f && dist < dirt.radius * dirt.radius) {
					wasInsideADirty = true;
					
					if (useBrushAudio) {
						// Faster strokes are louder and higher: a move of 0.2 units gives 0.04, so
						// volume 0.4 and pitch 0.75 (0.6 clamped up); moves giving volume below
						// 0.1 stay silent.
						targVolume = Mathf.Clamp01(moveAmount * 10.0f);
						if (targVolume < 0.1f) {
							targVolume = 0.0f;	
						}
						targPitch = Mathf.Clamp(moveAmount * 15.0f, 0.75f, 1.25f);
						
						if (!MyAudio.isPlaying) {
							MyAudio.Play();
						}
					}
					
					// Power drops by the touch's frame movement in screen units, for the total and
					// for the spot alike.
					curPower -= touch.deltaPosition.magnitude;
					
					Color leColor = firstTargetColor;
					Color leOtherColor = Color.white;
					
					// leT is the fraction of power left. The first stage eases from white to
					// firstTargetColor with duration 0.25 on the cleaned fraction; once that eased
					// value reaches 1, the second stage eases from firstTargetColor to
					// secondTargetColor over the whole cleaned fraction.
					float leT = (curPower / totalPower);
					float leEaseT = (float)Cubic.EaseOut((1.0f - leT), 0, 1, 0.25);
					if (leEaseT >= 1.0f) {
						leEaseT = (float)Cubic.EaseIn((1.0f - leT), 0, 1, 1);
						leColor = secondTargetColor;
						leOtherColor = firstTargetColor;
					}
					
					rend.material.color = Color.Lerp(leOtherColor, leColor, leEaseT);
					
					// A spot that ModPower reports as finished is destroyed and counted off, and
					// the loop stops for this frame.
					if (dirt.ModPower(-touch.deltaPosition.magnitude)) {
						Destroy(dirt.gameObject);
						
						amountOfDirt--;
						
						break;
					}
				}
			}
		}
		
		if (!wasInsideADirty) {
			targVolume = 0.0f;
			targPitch = 0.75f;
		}
		
		prevTouchPos = myPos;
	}
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch) {
		if (busy) {
			return;	
		}
		
		isPicked = false;
		
		// Success is checked only on release, so the last spot must be cleared during a drag that
		// then ends.
		if (amountOfDirt == 0 && CorrectCallback != null) {
			CorrectCallback(0.0f);
		}
		
		targVolume = 0.0f;
		targPitch = 0.0f;
	}
	
	IEnumerator StartDelay() {
		yield return new WaitForSeconds(2.0f);
		
		StartCoroutine("ObjIn");
	}
	
	IEnumerator ObjIn() {
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
		while (smoothedT < 1.0f) {
			elapsedTime = Time.time - startTime;
			
			smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, inTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, InTransform.position, smoothedT);
			
			MyTransform.rotation = Quaternion.Lerp(startRot, InTransform.rotation, smoothedT);
			
			yield return null;
		}
		
		// The arrival point becomes the reset position.
		saveLoc = MyTransform.position;
		saveRot = MyTransform.rotation;
	}
	
	IEnumerator ObjOut() {
		// busy makes every touch handler return early while the tool leaves, until it is
		// destroyed.
		busy = true;
		
		Vector3 startMovePos = MyTransform.position;
		Quaternion startRot = MyTransform.rotation;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
		while (smoothedT < 1.0f) {
			elapsedTime = Time.time - startTime;
			
			smoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, outTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, OutTransform.position, smoothedT);
			
			MyTransform.rotation = Quaternion.Lerp(startRot, OutTransform.rotation, smoothedT);
			
			yield return null;
		}
		
		Destroy(MyTransform.gameObject);
	}
	
	IEnumerator ResetObjPos() {
		Vector3 startMovePos = MyTransform.position;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
		while (smoothedT < 1.0f) {
			elapsedTime = Time.time - startTime;
			
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, saveLoc, smoothedT);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Returns how long the caller should wait: outTime when the tool slides out, or 0 when it is
	/// destroyed at once. The brush-sound hand-over is delayed 0.2 seconds to match the delayed
	/// finish clip.
	/// </summary>
	public float FinishThis() {
		if (MyAudio != null) {
			MyAudio.volume = 1.0f;
			MyAudio.pitch = 1.0f;
			MyAudio.clip = FinishAudioClip;
			MyAudio.loop = false;
			
			MyAudio.PlayDelayed(0.2f);
			StopCoroutine("SetBrushSound");
			StartCoroutine("SetBrushSound", 0.2f);
		}
		
		if (OutTransform != null) {
			StartCoroutine(ObjOut());
			return outTime;
		}
		else {
			Destroy(gameObject);
			
			return 0.0f;
		}
	}
	
	protected override void MyTouchTest (VirtualTouch.VTouch touch) {
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		base.MyTouchTest (touch);
	}
}
