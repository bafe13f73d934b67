/*
 * Each HitMe call advances through the Wounds stages, hiding the current one and showing the next.
 * The first call also fires FirstHitCallback once.
 */
using UnityEngine;

public class Wound : MonoBehaviour
{
	public delegate bool Correct();
	public Correct CorrectCallback;

	public delegate void FirstHit();
	public FirstHit FirstHitCallback;

	public GameObject[] Wounds;
	
	int curIndex = 0;
	bool firstHit;

	public bool HitMe()
	{
		if(!firstHit)
		{
			firstHit = true;
			if(FirstHitCallback != null) FirstHitCallback();
		}

		// With three wounds, hits one and two reach index 2. The third hit falls to the else
		// branch.
		if(curIndex < (Wounds.Length - 1))
		{
			Wounds[curIndex].SetActive(false);
			curIndex++;
			Wounds[curIndex].SetActive(true);
		}
		else
		{
			// Without a CorrectCallback, the last stage stays visible and HitMe returns false.
			if(CorrectCallback != null)
			{
				Wounds[curIndex].SetActive(false);

				if(collider2D)
					Destroy(collider2D);

				return CorrectCallback();
			}
		}

		return false;
	}
}
