using UnityEngine;

public class DirtSpots : MonoBehaviour
{
	public float POWERRR = 5;
	public float radius = 2;
	
	
	private float savedPower;
	private SpriteAnimsHelper MySpriteAnim;
	
	
	void Start ()
	{
		// Starting power, kept so ResetPower can restore it and ModPower can express progress as a
		// fraction.
		savedPower = POWERRR;
		MySpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
	}
	
	public void ResetPower()
	{
		POWERRR = savedPower;
	}
	
	// true when Power is <=0
	public bool ModPower(float mod)
	{
		POWERRR += mod;
		
		// Stays 0 when power lands exactly on zero, which shows the last frame; below zero the
		// clamp also gives 0.
		float lerp = 0;
		
		if (POWERRR != 0)
			lerp = Mathf.Clamp01(POWERRR/savedPower);
		
		// set "anim frame" by percentage - it returns true, at pencentage == 1
		return MySpriteAnim.ShowFramePercent(1-lerp);
		
	}
}
