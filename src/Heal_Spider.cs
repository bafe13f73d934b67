/*
 * Coordinates the spider-eye minigame. Each Eye reports success through a callback that plays the
 * head's react animation and counts down, while the flask's grab state is forwarded to every Eye.
 * When the count reaches zero the flask is told to finish. Finish then finishes each Eye and
 * switches to "_Feeding" two seconds after waitTime.
 */
using UnityEngine;
using System.Collections;

public class Heal_Spider : MonoBehaviour
{
	FlaskNew MyFlask;
	Eye[] eyes;
	
	[HideInInspector]
	public int eyesAmount;
	
	GameObject animal;
	
	void Start()
 	{
		animal = GameObject.Find("SpiderHead");
		
		MyFlask = FindObjectOfType(typeof(FlaskNew)) as FlaskNew;
		MyFlask.GrabCallback += GrabbedFlask;
		
		eyes = FindObjectsOfType(typeof(Eye)) as Eye[];
		foreach (Eye eye in eyes)
		{
			eye.CorrectCallback += EyesCorrect;
			// Each Eye is given the flask transform here, before any grab is forwarded to it.
			eye.FlaskTransform = MyFlask.transform;
		}
		
		eyesAmount = eyes.Length;
	}
	
	bool EyesCorrect()
	{
		eyesAmount--;
		animal.animation.CrossFade("spindelMinigameInteract", 0.1f);
		animal.animation.CrossFadeQueued("spindelMinigameIdle", 0.2f, QueueMode.CompleteOthers);
		
		//Correct.
		if (eyesAmount <= 0)
		{
			MyFlask.FinishThis();
			
			// The return value tells the calling Eye whether it was the last one needed.
			return true;
		}
		
		return false;
	}
	
	void GrabbedFlask(bool isGrabbed)
	{
		foreach (Eye eye in eyes)
		{
			eye.HoldingFlask(isGrabbed);
		}
	}
	
	public void Finish(float waitTime)
	{
		foreach (Eye eye in eyes)
		{
			eye.Finish(waitTime);
		}
		StartCoroutine(FinishIE(waitTime));
	}
	
	IEnumerator FinishIE(float waitTime)
	{
		VirtualTouch.inputBusy = true;
		
		if(audio) audio.PlayDelayed(waitTime);
		
		yield return new WaitForSeconds(waitTime + 2f);
		
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars, false, false);
	}
}
