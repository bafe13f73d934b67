/*
 * Runs a feeding scene: the animal finds every Food and its own mouth point at start, then each
 * frame watches for food flagged as being eaten and runs an eating coroutine. OfferFood is used
 * normally, and BrokenOfferFood when any sprite helper has a "StartEat" animation. Both coroutines
 * call tryFinishFood and EatSomeFood, which share busyEating, amountOfFoodsLeft and saveFood. When
 * the last food is swallowed, input is locked and the scene returns to character select. Update
 * also shifts the parallax layers toward whichever food is held or flying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Feed_Animal : MonoBehaviour
{
	[System.Serializable]
	public class ParallaxObject
	{
		public Transform ObjectTransform;
		public Vector2 ParallaxMultiplier;
		
		[HideInInspector]
		public Vector3 savePos;
		[HideInInspector]
		public Vector3 targPos;
		
		public ParallaxObject()
		{
			ObjectTransform = null;
			ParallaxMultiplier = Vector2.one;
			savePos = Vector3.zero;
			targPos = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Each entry's targPos is recomputed every frame in Update, and its transform is lerped toward
	/// it.
	/// </summary>
	public ParallaxObject[] ParallaxObjects;
	public float ParallaxSpeed = 7f;
	public int eatPieces = 1;
	public float myCustomScale = 1f;
	public float customChewTime;
	public float eatDelay;
	
	private Transform FeedTransform;
	/// <summary>
	/// Counts foods not yet sent to the mouth; reaching zero ends the scene.
	/// </summary>
	private int amountOfFoodsLeft;
	private bool busyEating;
	private bool chewing;
	
	private Food[] MyFoods;
	private SpriteAnimsHelper[] AnimalSpriteAnimHelpers;
	private AudioSource EatAudio;
	/// <summary>
	/// True when a helper has a "StartEat" clip, which routes eating through BrokenOfferFood.
	/// </summary>
	private bool hasBrokenEat;
	/// <summary>
	/// The first food seen being eaten this frame, used as a fallback bite target when the eat loop
	/// finds nothing flagged.
	/// </summary>
	private Food saveFood;
	
	void Start()
	{
		// Keeps eatDelay at or above 0.1 s, so OfferFood's waits and MoveToMouth's travel time are
		// never zero.
		eatDelay = Mathf.Max(0.1f, eatDelay);
		
		MyFoods = FindObjectsOfType(typeof(Food)) as Food[];
		if(MyFoods != null)
		{
			amountOfFoodsLeft = MyFoods.Length;
			foreach(Food foodInScene in MyFoods)
			{
				foodInScene.transform.parent = null;
			}
		}
		
		Transform[] childrenTransforms = GetComponentsInChildren<Transform>();
		foreach(Transform childTransform in childrenTransforms)
		{
			// A child named "FeedPosition" wins, and "Mouth" is only the fallback.
			if(childTransform.name == "FeedPosition")
			{
				FeedTransform = childTransform;
				break;
			}
		}
		
		if(FeedTransform == null)
		{
			foreach(Transform childTransform in childrenTransforms)
			{
				if(childTransform.name == "Mouth")
				{
					FeedTransform = childTransform;
					break;
				}
			}
		}
		
		if(FeedTransform == null)
		{
			Debug.LogError("No mouth!");
			// Without a mouth the rest of setup is skipped, so parallax, animations and audio stay
			// unset.
			return;
		}
		
		MouthScript ms = FeedTransform.GetComponent<MouthScript>();
		if(!ms)
		{
			FeedTransform.gameObject.AddComponent<MouthScript>();
		}
		
		float offset = 0f;
		foreach(Food feedFood in MyFoods)
		{
			if(feedFood != null)
			{
				feedFood.FeedTransform = FeedTransform;
				// Stacks foods on z in 0.1 steps (first +0.1, second +0.2, ...), so they sort at
				// distinct depths.
				offset+=0.1f;
				feedFood.transform.position+=Vector3.forward*offset;
			}
		}
		
		foreach(ParallaxObject PO in ParallaxObjects)
		{
			PO.targPos = PO.ObjectTransform.position;
			PO.savePos = PO.ObjectTransform.position;
		}
		
		AnimalSpriteAnimHelpers = GetComponentsInChildren<SpriteAnimsHelper>();
		
		foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
		{
			SAH.Play("Happy", -1, false);
		}
		
		EatAudio = GetComponentInChildren<AudioSource>();
		if(EatAudio == null)
		{
			Debug.LogError("No eat audio!");
		}
		
		foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
		{
			if(SAH.FindAnimation("StartEat"))
			{
				hasBrokenEat = true;
				break;
			}
		}
	}
	
	void Update()
	{
		if(testEatFood())
		{
			saveFood = saveEatFood();
			
			if(!hasBrokenEat)
			{
				bool hasPieces = testHasPieces();
				// Equivalent to !busyEating || !hasPieces: single-piece food restarts OfferFood
				// even mid-meal.
				if((!busyEating && hasPieces) || !hasPieces)
				{
					StopCoroutine("OfferFood");
					StartCoroutine("OfferFood");
				}
			}
			else
			{
				if(!busyEating)
				{
					StopCoroutine("BrokenOfferFood");
					StartCoroutine("BrokenOfferFood");
				}
			}
		}
		
		bool movedYet = false;
		
		// Only the first grabbed food, or one moving faster than 5 units/s, drives the parallax;
		// the break stops the search.
		for(int i = 0; i < MyFoods.Length; i++)
		{
			if(MyFoods[i] != null)
			{
				if(MyFoods[i].foodGrabbed)
				{
					movedYet = true;
				}
				else if(MyFoods[i].rigidbody2D.velocity.magnitude > 5f)
				{
					movedYet = true;
				}
				
				if(movedYet)
				{
					Vector3 correctMouth = FeedTransform.position;
					Vector3 correctFood = MyFoods[i].MyTransform.position;
					// Matching z removes depth from the offset. For example, food at (3,1), mouth
					// at (0,0) and a multiplier of (0.5,0.2) push the layer by (1.5,0.2) from its
					// saved spot.
					correctMouth.z = correctFood.z;
					
					foreach(ParallaxObject PO in ParallaxObjects)
					{

						PO.targPos = PO.savePos + Vector3.Scale(correctFood - correctMouth, PO.ParallaxMultiplier);
					}
				
					break;
				}
			}
		}
		
		if(!movedYet)
		{
			foreach(ParallaxObject PO in ParallaxObjects)
			{
				PO.targPos = PO.savePos;
			}
		}
		
		foreach(ParallaxObject PO in ParallaxObjects)
		{
			// Moves a fixed fraction of the remaining distance per frame, e.g. 7 × 1/60 ≈ 12% at
			// 60 fps, easing toward the target.
			PO.ObjectTransform.position = Vector3.Lerp(PO.ObjectTransform.position, PO.targPos, ParallaxSpeed*Time.deltaTime);
		}
		
	}
	
	Food saveEatFood()
	{
		for(int i = 0; i < MyFoods.Length; i++)
		{
			if(MyFoods[i].BeingEaten(false))
			{
				return MyFoods[i];
			}
		}
		
		return null;
	}
	
	bool testEatFood()
	{
		bool testResult = false;
		for(int i = 0; i < MyFoods.Length; i++)
		{
			if(MyFoods[i].BeingEaten(false))
			{
				testResult = true;
			}
		}
		
		return testResult;
	}
	
	/// <summary>
	/// Sends food whose next bite would empty it to the mouth. A given food is tried first; if it
	/// would not finish, every food being eaten is checked. Returns true if any food was sent.
	/// </summary>
	bool tryFinishFood(Food overrideEatThis = null)
	{
		if(overrideEatThis != null && overrideEatThis.testFinishFood(eatPieces))
		{
			amountOfFoodsLeft--;
			
			if(amountOfFoodsLeft <= 0)
			{
				VirtualTouch.inputBusy = true;
			}
			
			overrideEatThis.MoveToMouth(eatDelay, FeedTransform.position);
			return true;
		}

		bool testEatResult = false;
		for(int i = 0; i < MyFoods.Length; i++)
		{
			if(MyFoods[i].BeingEaten(false))
			{
				if(MyFoods[i].testFinishFood(eatPieces))
				{
					amountOfFoodsLeft--;
					
					if(amountOfFoodsLeft <= 0)
					{
						VirtualTouch.inputBusy = true;
					}
					
					MyFoods[i].MoveToMouth(eatDelay, FeedTransform.position);
					
					testEatResult = true;
				}
			}
		}
		
		return testEatResult;
	}
	
	/// <summary>
	/// Looks only at the first food being eaten; false when none is.
	/// </summary>
	bool testHasPieces()
	{
		for(int i = 0; i < MyFoods.Length; i++)
		{
			if(MyFoods[i].BeingEaten(false))
			{
				return MyFoods[i].MaxPiecesNotOne();
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// With a given food, it bites that one unconditionally. Otherwise it bites every food being
	/// eaten, and ignoreBusy also counts foods already travelling to the mouth.
	/// </summary>
	bool EatSomeFood(Food overrideEatThis = null, bool ignoreBusy = false)
	{
		bool testEatResult = false;
		if(overrideEatThis != null)
		{
			EatAudio.clip = overrideEatThis.FetchBiteSound();
			EatAudio.Play();
			overrideEatThis.EatFood(eatPieces);
			return true;
		}
		
		for(int i = 0; i < MyFoods.Length; i++)
		{
			if(MyFoods[i] != null && MyFoods[i].BeingEaten(ignoreBusy))
			{
				EatAudio.clip = MyFoods[i].FetchBiteSound();
				EatAudio.Play();
				MyFoods[i].EatFood(eatPieces);
				testEatResult = true;
			}
		}
		
		return testEatResult;
	}
	
	void BiteSound(Food biteThis)
	{
		EatAudio.clip = biteThis.FetchBiteSound();
		EatAudio.Play();
	}
	
	/// <summary>
	/// Food calls this from KillThisFood as it is destroyed at the mouth.
	/// </summary>
	public void AteFoodPiece(Food biteThis)
	{
		BiteSound(biteThis);
	}
	
	IEnumerator GoToCharSel(float waitTime)
	{
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds(waitTime);
		GUI_Controller.SwitchScene("_CharacterSelect", GUI_Controller.TransitionType.Clouds, false, false);
	}
	
	/// <summary>
	/// Bites every customChewTime seconds until busyEating clears; chewing stops BrokenOfferFood
	/// from starting a second copy.
	/// </summary>
	IEnumerator EatFoodCustom()
	{
		chewing = true;
		
		while(busyEating)
		{
			tryFinishFood();
			EatSomeFood();
			yield return new WaitForSeconds(customChewTime);	
		}
		
		chewing = false;
	}
	
	IEnumerator OfferFood()
	{
		float eatTime = 0f;
		busyEating = true;
		
		while(busyEating)
		{
			eatTime = 0f;
			foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
			{
				SAH.Play("Eat", -1, false);
				if(eatTime <= 0f)
				{
					// The first helper reporting a positive length sets the loop period.
					eatTime = SAH.GetLengthSeconds("Eat");
				}
			}

			// Finishing food starts moving before the delay, which makes it busy. That is why the
			// bite below passes ignoreBusy = true.
			tryFinishFood();
				
			yield return new WaitForSeconds(eatDelay);

			bool ateSomeFood = EatSomeFood(null, true);
			if(!ateSomeFood)
			{
				// If no flagged food took the bite, the food saved in Update gets it.
				tryFinishFood(saveFood);
				EatSomeFood(saveFood, false);
			}

			// Waits out the rest of the Eat clip, e.g. 0.6 s clip − 0.2 s delay = 0.4 s.
			yield return new WaitForSeconds(eatTime-eatDelay);
			
			if(!testEatFood())
			{
				busyEating = false;
			}
		}
		
		if(amountOfFoodsLeft <= 0)
		{
			float waitTime = 0f;
			foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
			{
				SAH.Play("Sleepy", -1, false);
				if(waitTime <= 0f)
				{
					// Leaves the last 0.25 s of Sleepy to overlap the scene change, with at least
					// 0.25 s of wait.
					waitTime = SAH.GetLengthSeconds("Sleepy")-0.25f;
				}
			}
			
			waitTime = Mathf.Max(0.25f, waitTime);
			StartCoroutine(GoToCharSel(waitTime));
		}
		else
		{
			foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
			{
				SAH.Play("VeryHappy", -1, false);
				if(!SAH.gameObject.activeInHierarchy)
				{
					SAH.Play("Happy", -1, false);
				}
			}
		}
	}
	
	IEnumerator BrokenOfferFood()
	{
		float eatTime = 0f;
		busyEating = true;
		eatTime = 0f;
		foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
		{
			SAH.Play("StartEat", -1, false);
			if(eatTime <= 0f)
			{
				eatTime = SAH.GetLengthSeconds("StartEat");
			}
		}
		
		// Food can be released during StartEat, so eating is re-tested afterward.
		yield return new WaitForSeconds(eatTime);
		
		bool ateSuccessfully = false;
		
		if(testEatFood())
		{
			ateSuccessfully = true;
			eatTime = 0f;
			
			foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
			{
				SAH.Play("Eat", -1, false);
				if(eatTime <= 0f)
				{
					eatTime = SAH.GetLengthSeconds("Eat");
				}
			}
			
			// busyEating stays true after the break below, so a running EatFoodCustom keeps biting
			// until it is cleared after EndEat.
			while(busyEating)
			{
				if(customChewTime > 0f)
				{
					if(!chewing)
					{
						StartCoroutine(EatFoodCustom());
					}
				}
				else
				{
					tryFinishFood();
					EatSomeFood();
				}
				yield return new WaitForSeconds(eatTime);
				
				if(!testEatFood())
				{
					break;
				}
			}
		}
		
		if(!ateSuccessfully)
		{
			// Food dropped during StartEat is still bitten once through saveFood.
			tryFinishFood(saveFood);
			EatSomeFood(saveFood);
		}
		
		eatTime = 0f;
		foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
		{
			SAH.Play("EndEat", -1, false);
			if(eatTime <= 0f)
			{
				eatTime = SAH.GetLengthSeconds("EndEat");
			}
		}

		// Holds at least eatDelay, so food sent to the mouth arrives before busyEating clears and
		// Update can start another meal.
		yield return new WaitForSeconds(Mathf.Max(eatDelay, eatTime));
		busyEating = false;
		
		if(amountOfFoodsLeft <= 0)
		{
			float waitTime = 0f;
			foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
			{
				SAH.Play("Sleepy", -1, false);
				if(waitTime <= 0f)
				{
					waitTime = SAH.GetLengthSeconds("Sleepy")-0.25f;
				}
			}
			
			waitTime = Mathf.Max(0.25f, waitTime);
			StartCoroutine(GoToCharSel(waitTime));
		}
		else
		{
			foreach(SpriteAnimsHelper SAH in AnimalSpriteAnimHelpers)
			{
				SAH.Play("VeryHappy", -1, false);
				if(!SAH.gameObject.activeInHierarchy)
				{
					SAH.Play("Happy", -1, false);
				}
			}
		}
	}
}
