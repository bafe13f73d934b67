/*
 * Replays the object's default animation clip forever, waiting its length plus up to 2.5 random
 * seconds each time.
 */
using UnityEngine;
using System.Collections;

public class TurtleFoot : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine("Idle");
	}

	IEnumerator Idle()
	{
		while(true)
		{
			yield return new WaitForSeconds(animation.clip.length + UnityEngine.Random.Range(0f, 2.5f));
			animation.Play();
		}
	}
}
