/*
 * Waits for every Snailworm in the scene to report correct, then blocks input and switches to
 * "_Feeding" three seconds after the delay passed by the last worm.
 */
using UnityEngine;
using System.Collections;

public class Heal_Snigel : MonoBehaviour
{
	public SpriteAnimsHelper LabyrinthAnim;
	
	Snailworm[] worms;
	
	int snailworms;
	
	void Start()
 	{
		worms = FindObjectsOfType(typeof(Snailworm)) as Snailworm[];
		
		foreach (Snailworm worm in worms)
		{
			worm.CorrectCallback += WormsCorrect;
		}
		
		snailworms = worms.Length;
	}
	
	void WormsCorrect(float waitDelay)
	{
		snailworms--;
		// Only the callback that brings the count to exactly zero starts FinishSnail.
		if(snailworms == 0)
		{
			StartCoroutine(FinishSnail(waitDelay));
		}
	}
	
	IEnumerator FinishSnail(float waitTime)
	{
		VirtualTouch.inputBusy = true;
		
		yield return new WaitForSeconds(waitTime + 3f);
		
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars, false, false);
	}
}
