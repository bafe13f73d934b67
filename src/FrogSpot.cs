/*
 * Holds a spot's POWERRR, which FrogCream lowers through ModPower. When the power reaches zero,
 * the spot plays its animation and is destroyed once the clip ends.
 */
using UnityEngine;

public class FrogSpot : MonoBehaviour
{
	public float POWERRR = 5;
	public float radius = 2;
	float savedPower;
	Animation MySpotAnim;
	AudioSource MyAudio;
	[HideInInspector]
	public bool busy = false;
	
	void Awake()
	{
		savedPower = POWERRR;
		MySpotAnim = GetComponentInChildren<Animation>();
		MyAudio = GetComponentInChildren<AudioSource>();
		
		#region Spot size to screen
		// Spots whose radius, measured in viewport units, would cross a screen edge are removed.
		// For example, a spot at viewport x 0.95 with extent 0.1 reaches 1.05 and is destroyed.
		Vector3 screenSize = Camera.main.ScreenToWorldPoint(Vector3.zero);
		screenSize.x += (Camera.main.transform.right * radius).x;
		screenSize.y += (Camera.main.transform.up * radius).y;
		Vector3 spotSize = Camera.main.WorldToViewportPoint(screenSize);
		Vector3 spotPos = Camera.main.WorldToViewportPoint(transform.position);
		if (spotPos.x + spotSize.x > 1 || spotPos.x - spotSize.x < 0 || spotPos.y + spotSize.y > 1 || spotPos.y - spotSize.y < 0)
			Destroy(gameObject);
		#endregion
	}
	
	public void ResetPower()
	{
		POWERRR = savedPower;
	}
	
	public bool ModPower(float mod)
	{
		// Once busy is set, the spot rejects further changes.
		if (busy) return false;
		
		POWERRR += mod;
		if (POWERRR <= 0)
		{
			busy = true;
			
			MySpotAnim.Play();
			
			Destroy(gameObject, MySpotAnim.clip.length);
			
			return true;
		}
		else return false;
	}
}
