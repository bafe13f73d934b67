using UnityEngine;
using System.Collections;

/// <summary>
/// Knot untying mini-game: each good pull on one end advances currentStep, and passing step 3 plays
/// the full-body reveal and kiss before switching scenes.
/// </summary>
public class Heal_Worm : Touchable_Abstract {
	
	private const int stepsToComplete=3;
	
	public SpriteAnimsHelper[] HeadParts;
	public SpriteAnimsHelper[] TailParts;
	public SpriteAnimsHelper[] BasicParts;
	public SpriteAnimsHelper Knot;
	public SpriteAnimsHelper Fullbody;
	public SpriteAnimsHelper Eyes;
	public ParticleSystem Hearticles;
	public AudioSource OuchSource;
	public AudioClip[] OuchSounds;
	public AudioClip[] Stretch;
	public AudioClip[] Open;
	public AudioClip Opened;
	public AudioClip Kiss;
	
	private float fingerMoveDistForStep;
	private float fingerMoveDistForInverse;
	private int currentStep;
	
	private float fingerStartHeight;
	private float fingerCurHeight;
	private float fingerPrevHeight;
	private float knotMidHeight;
	private bool grabbed=false;
	private bool pushingReversed=false;
	private bool wormBusy=false; //wait for animations to finish playing, ignore player input
	
	private bool saidOuch=false;
	
	private float stretchAudioTime;
	
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		TouchPosTest=null;
		// Touches below mid-screen work the tail end and those above work the head end.
		knotMidHeight=Screen.height*0.5f;
		// One knot step needs a drag of a tenth of the screen height in the "same direction",
		// while the opening push needs a quarter, so reversing is harder to complete.
		fingerMoveDistForStep=Screen.height*0.1f;
		fingerMoveDistForInverse=Screen.height*0.25f;
		StartCoroutine("Idle");
	}
	
	
	//Functions for working with (playing/restarting/setting) animations on several SpriteAnimsHelper objects at once
	private void PlayBasicAnim(SpriteAnimsHelper[] SpriteGroup, string animName, int startFrom=-1, bool reverse=false){
		foreach(SpriteAnimsHelper Sprite in SpriteGroup){
			Sprite.Play(animName, startFrom, reverse);
		}
	}
	
	private void SetBasicAnim(SpriteAnimsHelper[] SpriteGroup, string animName){
		foreach(SpriteAnimsHelper Sprite in SpriteGroup){
			Sprite.SetAnimation(animName);
		}
	}
	
	private void StopBasicAnim(){
		foreach(SpriteAnimsHelper Sprite in BasicParts){
			Sprite.Stop();
		}
	}
	
	private void ShowBasicFramePercent(SpriteAnimsHelper[] SpriteGroup, float percent){
		foreach(SpriteAnimsHelper Sprite in SpriteGroup){
			Sprite.ShowFramePercent(percent);
		}
	}
	
	private void SetKnotFramePercent(float percent){
		percent=Mathf.Clamp01(1f-percent); //"inverse" the percent value, since we are playing the animation backwards
		// Maps percent 0..1 onto -1..3, so the step can only drop, never rise; e.g. percent 0.5
		// after inversion gives Lerp = 1, and if currentStep is 2 the knot shows frame 2 and
		// currentStep becomes 1.
		int curStep=(int)Mathf.Lerp(-1f, stepsToComplete, percent);
		if(curStep<currentStep){
			Knot.SetFrame(curStep+1);
			// Frame index is one above the step because frame 0 is the fully tied knot at step -1;
			// the stored step is floored at 0.
			currentStep=Mathf.Max(0, curStep);
		}
	}
	
	private float AnimLength(SpriteAnimsHelper part, string animName=""){
		return part.GetLengthSeconds(animName);
	}
	
	private int GetCurrentFrame(SpriteAnimsHelper part){
		return part.GetCurrentFrame();
	}
	
	
	//Animations
	private IEnumerator Angry(){
		PlayBasicAnim(BasicParts, "Angry");
		yield return new WaitForSeconds(1.5f);
		StartCoroutine("Idle");
	}
	
	private IEnumerator Idle(){
		while(true){
			if(currentStep==0) {
				PlayBasicAnim(BasicParts, "Standard");
			}
			else if(currentStep==1){
				PlayBasicAnim(BasicParts, "Happy");
			}
			else if(currentStep==2){
				PlayBasicAnim(BasicParts, "VeryHappy");		
			}
			yield return new WaitForSeconds(Random.Range(0f, 2.5f));
			
			int idleInt=Random.Range(1, 6);
			if(idleInt>4){
				//Random chance for blinking
				Eyes.Play("Blink");
				yield return new WaitForSeconds(AnimLength(Eyes));
			}
			else{
				//Random chance for idle animation
				//different animations depending on the current step
				int reduceInt=currentStep+1;
				if(GetCurrentFrame(Knot)==0) {
					reduceInt--;
				}
				// For example idleInt 3 at step 1 with the knot past frame 0 gives Idle1, and the
				// floor of 1 keeps the name valid.
				idleInt=Mathf.Max(1, idleInt-reduceInt); //Forced default idle animation if the current state is "higher" than standard 
				string AnimToPlay="Idle"+idleInt; //Idle1 - open is (basically) impossible, Idle2 - standard, Idle3 - happy, Idle4 - very happy
				PlayBasicAnim(BasicParts, AnimToPlay);
				yield return new WaitForSeconds(AnimLength(BasicParts[0]));
			}
		}
	}
	
	//=====================================================
	// Code for tapping/moving on screen
	//=====================================================
	protected override void OnTouchBegin(VirtualTouch.VTouch touch){
		if (wormBusy) {
			return;
		}
		
		fingerCurHeight=fingerStartHeight=touch.position.y;
		grabbed=true;
		pushingReversed=false;
		StopBasicAnim();
		SetBasicAnim(BasicParts, "Squash");
		// Idle and Angry are started by string name, so they can only be stopped by the same
		// string here.
		StopCoroutine("Idle");
		StopCoroutine("Angry");
	}

	protected override void OnTouchMove(VirtualTouch.VTouch touch){	
		if (wormBusy || !grabbed) {
			return;
		}
		
		fingerCurHeight=touch.position.y;
		
		//Play sound
		if(Time.time>=stretchAudioTime){
			float dist=Mathf.Abs(fingerPrevHeight-fingerCurHeight)*0.1f;
			dist=Mathf.Clamp(dist, 0.5f, 1.75f);
			audio.clip=Stretch[Random.Range(0, Stretch.Length)];
			audio.pitch=dist;
			audio.volume=0.5f;
			audio.Play();
			stretchAudioTime=Time.time+0.1f;
		}
		
		// Check if trying to just move (move in same direction) or trying to push on opposite end to open the knot
		// This works based on the starting point of "finger drag" - if the finger touched at the top of the screen, the player is working with the leading end, vice versa
		if(fingerCurHeight>fingerStartHeight && fingerStartHeight<knotMidHeight || fingerCurHeight<fingerStartHeight && fingerStartHeight>knotMidHeight){ 
			if(pushingReversed){
				//"Push" use interrupted, but the bendy part is once again moved in the same direction
				pushingReversed=false;
				if(fingerStartHeight<knotMidHeight){
					SetBasicAnim(TailParts, "Squash");
				}
				else{
					SetBasicAnim(HeadParts, "Squash");
				}
			}
			float percent=Mathf.Abs(fingerCurHeight-fingerStartHeight)/fingerMoveDistForStep;
			if(fingerStartHeight<knotMidHeight) {
				ShowBasicFramePercent(TailParts, percent);
			}
			else{
				ShowBasicFramePercent(HeadParts, percent);
			}
			if(percent>=1f){ //if one step of the knot is done
				// At step 2 a full pull forces step 3 and shows its knot frame at once, so the
				// grab is not released here; the release at step 3 then finishes the scene.
				if(currentStep+1==stepsToComplete){
					//one step away from switching to the big reveal animation - forcing the last step
					currentStep++;
					Knot.SetFrame(currentStep+1);
				}
				if(currentStep<stepsToComplete){ //skip last step
					StartCoroutine(StopGrab(true)); //thanks for the great step, you are released!
				}
			}
		}
		else if(fingerCurHeight>fingerStartHeight && fingerStartHeight>knotMidHeight || fingerCurHeight<fingerStartHeight && fingerStartHeight<knotMidHeight){ //Player works with the reverse part of the knot, "opening" it
			// Only the first frame of a push switches the end to Stretch, and a later pull
			// switches it back to Squash.
			if(!pushingReversed){//start playing the stretch animations of the currently used end
				pushingReversed=true;
				if(fingerStartHeight<knotMidHeight) {
					SetBasicAnim(TailParts, "Stretch");
				} else {
					SetBasicAnim(HeadParts, "Stretch");
				}
			}
			float percent=Mathf.Abs(fingerCurHeight-fingerStartHeight)/fingerMoveDistForInverse;
			if(fingerStartHeight<knotMidHeight){
				ShowBasicFramePercent(TailParts, percent);
			}
			else{
				ShowBasicFramePercent(HeadParts, percent);
			}
			SetKnotFramePercent(percent);
			
			// The ouch sound plays once per grab and is reset only when StopGrab completes.
			if(percent>0.8f && !saidOuch){
				saidOuch=true;
				OuchSource.clip=OuchSounds[Random.Range(0, OuchSounds.Length)];
				OuchSource.Play();
			}
		}
		// The previous height feeds the pitch of the stretch sound, so a faster finger gives a
		// higher pitch, clamped to 0.5..1.75.
		fingerPrevHeight=fingerCurHeight;
	}
	
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch){
		if (wormBusy || !grabbed) {
			return;
		}
		StartCoroutine(StopGrab(false));
	}
	
	//=============================================
	
	//Magic code - plays the animation backwards so Heal_Worm can "snap back"
	private IEnumerator StopGrab(bool correctWay){
		grabbed=false;
		
		//already pulled/stretching towards correct direction - the part is released by player.
		//playing the basic animations of the ends of the body backwards, to show "snapping back with the lowest possible speed"
		if(fingerStartHeight<knotMidHeight) {
			// An empty animation name with a start frame and reverse replays the current animation
			// backwards from where the finger left it.
			PlayBasicAnim(TailParts, string.Empty, GetCurrentFrame(TailParts[0]), true);
		} else {
			PlayBasicAnim(HeadParts, string.Empty, GetCurrentFrame(HeadParts[0]), true);
		}
		wormBusy=true;
		
		if(!correctWay){
			// Letting go at step 3 counts as success, so the last step needs no extra pull.
			correctWay=(currentStep==stepsToComplete);
		}
		if(correctWay){
			currentStep++;
			// Reaching step 4 plays Open[2] and hands over to FinishScene; wormBusy stays true, so
			// input is never taken again.
			if(currentStep>stepsToComplete){ //Finish scene
				//To play the big reveal animation
				audio.clip=Open[currentStep-2];
				audio.pitch=1f;
				audio.volume=0.6f;
				audio.Play();
				StartCoroutine(FinishScene(audio.clip.length));//No idle after screen is touched
				yield break;
			}
			Knot.SetFrame(currentStep+1);	//+1 since -1 step is the standard knot
			// Open is indexed by step minus one, so steps 1..3 need at least three clips.
			audio.clip=Open[currentStep-1];
			audio.pitch=1f;
			audio.volume=0.6f;
			audio.Play();
		}
		yield return new WaitForSeconds(AnimLength(BasicParts[0]));//All parts of the body playing at the same speed - waiting for anyone
		wormBusy=false;
		if(correctWay){
			StartCoroutine("Idle");
		}
		else{ //Released too early or opened the knot too much
			StartCoroutine("Angry");
		}
		saidOuch=false;
	}
	
	// Player completed the knot - play big reveal animation
	private IEnumerator FinishScene(float initWaitTime){
		// Blocks all virtual touch input for the rest of the scene.
		VirtualTouch.inputBusy=true;
		wormBusy=true;
		Knot.gameObject.SetActive(false);
		Fullbody.Play("FullBody");
		PlayBasicAnim(BasicParts, "FullBody");
		
		// The "Opened" sound starts 0.2 seconds before the open sound ends so the two overlap a
		// little.
		yield return new WaitForSeconds(initWaitTime-0.2f);
		audio.clip=Opened;
		audio.pitch=1f;
		audio.volume=0.6f;
		audio.Play();
		yield return new WaitForSeconds(Fullbody.GetLengthSeconds()+1f);
		
		audio.clip=Kiss;
		audio.pitch=1f;
		audio.volume=0.6f;
		audio.Play();
		PlayBasicAnim(BasicParts, "Kiss");
		Fullbody.Play("Kiss");
		yield return new WaitForSeconds(0.5f);
		Hearticles.Play();
		yield return new WaitForSeconds(Fullbody.GetLengthSeconds()+1f); //wait for kiss animation to finish playing
		
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars);
	}
}
