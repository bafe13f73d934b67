using UnityEngine;
using System.Collections;

/// <summary>
/// Base for the scrubbing mini-games: an object first moves in, then dragging the finger builds
/// progress, and subclasses decide in MoveIt when it is finished.
/// </summary>
public class ScrubObject : Touchable_Abstract {

	public Transform InTransform;
	public Transform InObject;
	public AudioClip InAudioClip;
	public float inAudioDelay;
	public AudioClip[] PickAudioClips;
	public AudioClip FinishAudioClip;
	public AudioClip CancelAudioClip;
	public AudioSource ScrubSource;
	
	[HideInInspector]
	public bool isPicked; //accessed by other scripts
	public Correct CorrectCallback;
	public delegate void Correct(float waitTime);
	protected bool busy;
	protected bool wentAllTheWay;
	protected float moveDist;
	
	private AudioSource MyAudio;
	private Transform MyTransform;
	private Vector3 prevTouchPos=new Vector3();

	public float scrubMultiplier=1f;
	public float ScrubVolumeMultiplier=1f;
	public float ScrubPitchMultiplier=1f;
	public float ScrubSourceChangeSpeed=1f;
	
	public float inTime=1.5f;
	public float finishDelay=1f;
	
	private float targetVolume;
	private float targetPitch;
	
	private void Awake(){
		MyTransform=transform;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		TouchPosTest=null; //Custom positioning, can't just test the screen position
		TouchDepthTest=null; //Custom positioning, can't just test the screen position
		
		MyAudio=GetComponentInChildren<AudioSource>();
		if(MyAudio==null){
			MyAudio=gameObject.AddComponent<AudioSource>(); //if no audiosource found, adding one - just because we'll play sound anyway
		}
		if(MyAudio!=null){
			MyAudio.clip=InAudioClip;
			MyAudio.PlayDelayed(inAudioDelay);
		}
		
		if(InObject!=null){
			StartCoroutine(ObjIn());
		}
	}
	
	protected virtual bool MoveIt(VirtualTouch.VTouch touch){
		// Calculate the amount of "dragging" - adding it to the progressbar
		if(Game_Controller.ScreenSizeMultiplier==0f){
			// Filled in lazily once and shared, so drag distance scales by dpi per screen width
			// across devices.
			Game_Controller.ScreenSizeMultiplier=Screen.dpi/Screen.width;
		}
		// Progress equals pixels moved since the last event, scaled; prevTouchPos is reset when a
		// touch begins so a new touch does not jump.
		moveDist=(touch.position-prevTouchPos).magnitude*scrubMultiplier*Game_Controller.ScreenSizeMultiplier;
		prevTouchPos=touch.position;
		
		if(wentAllTheWay){
			targetPitch=0f; targetVolume=0f;
		}else{
			targetPitch=moveDist*ScrubPitchMultiplier; //the more "dragging, the more interesting sound - both in volume and pitch
			targetVolume=moveDist*ScrubVolumeMultiplier;
		}
		
		// The base class never reports completion; only subclasses return true.
		return false;
	}
	
	private void Update(){
		if(ScrubSource!=null){
			//lerp the scrub audio clip's pitch and volume torwards the target pitch (=~speed of drag) and volume
			if(targetPitch<ScrubSource.pitch){ //untill pitch is close enough to target pitch, lerp it towards the target
				// Moves towards the target by at most ScrubSourceChangeSpeed per second without
				// overshooting, so the sound fades in and out smoothly.
				ScrubSource.pitch=Mathf.Max(targetPitch, ScrubSource.pitch-ScrubSourceChangeSpeed*Time.deltaTime);
			}else{
				ScrubSource.pitch=Mathf.Min(targetPitch, ScrubSource.pitch+ScrubSourceChangeSpeed*Time.deltaTime);		
			}
			
			if(targetVolume<ScrubSource.volume){
				ScrubSource.volume=Mathf.Max(targetVolume, ScrubSource.volume-ScrubSourceChangeSpeed*Time.deltaTime);
			}else{
				ScrubSource.volume=Mathf.Min(targetVolume, ScrubSource.volume+ScrubSourceChangeSpeed*Time.deltaTime);		
			}
		}
	}
	
	//=====================================================
	// Code for tapping on screen
	//=====================================================
	protected override void OnTouchBegin(VirtualTouch.VTouch touch){
		if(busy){
			return;
		}
		isPicked=true;
		
		prevTouchPos=touch.position;
		if(MyAudio!=null && PickAudioClips!=null && PickAudioClips.Length>0){
			MyAudio.clip=PickAudioClips[Random.Range(0, PickAudioClips.Length)];
			MyAudio.Play();
		}
	}


	protected override void OnTouchMove(VirtualTouch.VTouch touch){	
		if(busy){
			return;
		}
		
		MoveIt(touch);
	}
	
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch){	
		if(busy){
			return;
		}
		isPicked=false;
		
		// A release also counts as a final move, so finishing on release calls FinishThis;
		// otherwise the cancel sound plays.
		if(!MoveIt(touch)){ //didn't move it enough!
			if(MyAudio){
				MyAudio.clip=CancelAudioClip;
				MyAudio.Play();
			}
		}else{
			FinishThis();
		}
		targetPitch=0f; targetVolume=0f;
	}
	
	
	private IEnumerator ObjIn(){
		busy=true;
		
		Vector3 startMovePos=InObject.position;
		Quaternion startRot=InObject.rotation;
		float startTime=Time.time;
		float elapsedTime=0f;
		float smoothedT=0f;	
		while(smoothedT<1f){
			elapsedTime=Time.time-startTime;
			smoothedT=(float)Cubic.EaseOut(elapsedTime, 0d, 1d, inTime);
			smoothedT=Mathf.Min (1f, smoothedT);
			
			InObject.position=Vector3.Lerp(startMovePos, InTransform.position, smoothedT);
			InObject.rotation=Quaternion.Lerp(startRot, InTransform.rotation, smoothedT);
			yield return null;
		}
		
		busy=false;
		Destroy(InObject.gameObject);
		
		// The moving copy is destroyed before subclasses start their own intro.
		ObjectMovedIn();
	}
	
	public virtual void ObjectMovedIn(){
		
	}
	
	public void FinishThis(){
		// busy stays set from here on, so all later touches are ignored.
		busy=true;
		if(ScrubSource){
			targetPitch=0f; targetVolume=0f;
			ScrubSource.volume=0f;
		}
		if(MyAudio){
			MyAudio.clip=FinishAudioClip;
			MyAudio.Play();
		}
		if(CorrectCallback!=null){
			CorrectCallback(finishDelay);
		}
	}
}
