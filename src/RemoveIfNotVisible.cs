/*
 * At Start, destroys the object if its position lies outside the main camera's 0–1 viewport.
 */
using UnityEngine;

public class RemoveIfNotVisible : MonoBehaviour
{
	void Start()
	{
		Vector3 screenPoint = Camera.main.WorldToViewportPoint(transform.position);

		if (screenPoint.x > 1.0f || screenPoint.x < 0.0f ||
			screenPoint.y > 1.0f || screenPoint.y < 0.0f)
		{
			Destroy(gameObject);
		}
	}
}
