using UnityEngine;
using System.Collections;

public class ScrubObject_LegacyAnimations : ScrubObject {
	
	public Animation[] AnimationSteps;
	public GameObject[] StaticSteps;
	
	private float currentDist;
	private int StepIndex;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
	}



	protected override bool MoveIt(VirtualTouch.VTouch touch){
		base.MoveIt(touch);
		
		// After the last step every further move reports completion.
		if(StepIndex==AnimationSteps.Length){
			wentAllTheWay=true;
			return true;
		}
		
		
		currentDist+=moveDist;
		// The drag distance is used directly as seconds into the "Take 001" clip.
		AnimationSteps[StepIndex]["Take 001"].time=currentDist;
		float currentTotalTime=AnimationSteps[StepIndex]["Take 001"].length;
		if(currentDist>=currentTotalTime){
			StaticSteps[StepIndex].SetActive(true);
			AnimationSteps[StepIndex].gameObject.SetActive(false);
			StepIndex++;
			// Leftover distance carries into the next step, so a fast drag is not lost.
			currentDist-=currentTotalTime; //currentDist hasn't been reset!	
			if(StepIndex<AnimationSteps.Length){
				AnimationSteps[StepIndex].gameObject.SetActive(true);
				foreach(AnimationState AS in AnimationSteps[StepIndex]){ //Set speed to 0 for all animations - StartInit is lerping time manually
					AS.speed=0f;
				}
			}else{
				wentAllTheWay=true;
				return true;
			}
		}
		return false;
	}
	
	
	public override void ObjectMovedIn(){
		busy=true;
		StartCoroutine(Init());
	}
	
	private IEnumerator Init(){
		AnimationSteps[StepIndex].gameObject.SetActive(true);
		// Plays step 0 by itself as the intro, then step 1 becomes the first step the player
		// scrubs.
		yield return new WaitForSeconds(AnimationSteps[StepIndex].clip.length);
		
		AnimationSteps[StepIndex].gameObject.SetActive(false);
		StaticSteps[StepIndex].SetActive(true);
		
		StepIndex++;
		// Needs at least two animation steps, since index 1 is used without a check.
		AnimationSteps[StepIndex].gameObject.SetActive(true);
		foreach(AnimationState AS in AnimationSteps[StepIndex]){ //Set speed to 0 for all animations - StartInit is lerping time manually
			AS.speed=0f;
		}
		
		
		float clipLen=AnimationSteps[StepIndex].clip.length;
		// Automatically plays 40% of the first scrubbed step, e.g. 0.8 seconds of a 2-second clip,
		// and the scrub continues from there.
		float finishSpotLen=clipLen*0.4f; //movement towards finish - didn't make it all the way, but give it a little push :)

		float startTime=Time.time;
		float elapsedTime=0f;
		float smoothedT=0f;	
		while(smoothedT<finishSpotLen){
			elapsedTime=Time.time-startTime;
			smoothedT=(float)Cubic.EaseOut(elapsedTime, 0d, finishSpotLen, clipLen);
			
			AnimationSteps[StepIndex]["Take 001"].time=smoothedT;
			
			yield return null;
		}
		currentDist=smoothedT;
		busy=false;
	}
}
