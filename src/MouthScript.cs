/*
 * Detects foods reaching the mouth and switches their eating state. Foods are collected once, in
 * Start. With a 2D collider, trigger enter and exit call SetEating on the matching food. Without
 * one, a coroutine polls each food's current collider against the mouth position.
 */
using UnityEngine;
using System.Collections;

public class MouthScript : MonoBehaviour {

	// Array of all foods
	private Food[] MyFoods;
	private Vector3 myPos;
	private float checkSpeed = 0.15f;
	
	private void Start () {
		// Only foods that exist at Start are tracked.
		MyFoods = FindObjectsOfType(typeof(Food)) as Food[];
		myPos = transform.position;
		if (!collider2D && MyFoods.Length > 0)
		{
			// Spreads one full sweep over 0.15 seconds: with 3 foods, the checks run 0.05 seconds
			// apart.
			checkSpeed /= MyFoods.Length;
			StartCoroutine(CheckFoodsNoTrigger());			
		}
		
	}
	
	private void OnTriggerEnter2D (Collider2D coll)
    {
		// Walks up to the root transform so a hit on any child collider matches the food's own
		// transform. A food that must be held counts only while grabbed, and the loop stops at the
		// first match.
		Transform top = coll.transform;
		while (top.parent != null)
			top = top.parent;
		
		for (int i = 0; i < MyFoods.Length; i ++)
		{
			if (MyFoods[i] != null)
			{
				if (top == MyFoods[i].MyTransform)
				{
					if ((MyFoods[i].NeedToHoldForFeed && MyFoods[i].foodGrabbed) || !MyFoods[i].NeedToHoldForFeed)
					{
						// This is a food.
						MyFoods[i].SetEating(true);
						break;
					}
				}
			}
		}
    }
	
	private void OnTriggerExit2D (Collider2D coll)
    {
		Transform top = coll.transform;
		while (top.parent != null)
			top = top.parent;
		
		for (int i = 0; i < MyFoods.Length; i ++)
		{
			if (MyFoods[i] != null)
			{
				if (top == MyFoods[i].MyTransform)
				{
					if ((MyFoods[i].NeedToHoldForFeed && MyFoods[i].foodGrabbed) || !MyFoods[i].NeedToHoldForFeed)
					{
						// This is a food.
						MyFoods[i].SetEating(false);
						break;
					}
				}
			}
		}
    }
	
	/// <summary>
	/// Polls forever, setting each food to eating when its current collider covers the mouth
	/// position captured in Start. This path does not check NeedToHoldForFeed.
	/// </summary>
	private  IEnumerator CheckFoodsNoTrigger()
	{
		while (true)
		{
			for (int i = 0; i < MyFoods.Length; i ++)
			{
				if (MyFoods[i] != null)
				{
					if (MyFoods[i].curCollider != null)
					{
						if (MyFoods[i].curCollider.OverlapPoint(myPos))
						{
							MyFoods[i].SetEating(true);
						}
						else
						{
							MyFoods[i].SetEating(false);
						}
					}
				}
				yield return new WaitForSeconds(checkSpeed);
			}
		}
	}
}
