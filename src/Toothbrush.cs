/*
 * Lets the player scrub junk from teeth with a dragged toothbrush. Moving it lowers the POWERRR of
 * any junk whose radius contains Tip, by the distance the finger moved. A junk removed that way
 * resets the power of every junk left. On release, the brush goes back, or, when no junk remains,
 * the Heal_Marsvin is flagged done, input is blocked, the brush flies to GoOutPos, sparkles play
 * and the scene switches.
 */
using UnityEngine;
using System.Collections;

public class Toothbrush : Touchable_Abstract
{
	public Transform Tip;
	public ParticleSystem[] particles;
	public AudioClip JunkAway;
	public AudioClip[] PickToothbrush;
	public AudioClip[] Twinkle;
	public Transform GoOutPos;
	
	Vector3 savePos;
	Quaternion saveRot;
	
	JunkBetweenTeeth[] Junks;
	int amountOfJunk;
	bool busy = false;
	
	protected override void Start ()
	{
		base.Start();
		
		Renderer r = GetComponentInChildren<Renderer>();
		
		// The touch radius is the horizontal pixel distance from screen centre to the projected
		// bounds corner, squared. A point at x = 700 on a 1024-wide screen gives 188, and 188² =
		// 35344.
		TestDistSqr = Camera.main.WorldToScreenPoint(transform.InverseTransformPoint(r.bounds.max)).x - Screen.width * 0.5f;
		TestDistSqr *= TestDistSqr;
		
		savePos = transform.position;
		saveRot = transform.rotation;
		
		// Junk is gathered once. Destroyed entries later compare equal to null, which the loops
		// below check for.
		Junks = FindObjectsOfType(typeof(JunkBetweenTeeth)) as JunkBetweenTeeth[];
		amountOfJunk = Junks.Length;
	}
	

	protected override void OnTouchBegin (VirtualTouch.VTouch touch)
	{
		if(busy)
			return;
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
		pos.z = TestDepth;
		transform.position = pos;
		
		if(audio != null && PickToothbrush != null && PickToothbrush.Length > 0)
		{
			audio.clip = PickToothbrush[Random.Range(0, PickToothbrush.Length)];
			audio.Play();
		}
		
		animation.CrossFade("TB_Straighten");
	}
	
	protected override void OnTouchMove (VirtualTouch.VTouch touch)
	{
		if(busy)
			return;
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
		pos.z = TestDepth;
		transform.position = pos;
		
		brushJunks(touch);
	}
	
	void brushJunks(VirtualTouch.VTouch touch)
	{
		// Snapshot used after the loop to tell whether this move removed a junk.
		int currAmount = amountOfJunk;
		
		foreach(JunkBetweenTeeth junk in Junks)
		{
			
			if(junk != null)
			{

				Vector3 currPos = Tip.position;
				currPos.z = junk.transform.position.z;
				
				float distSqr = (currPos - junk.transform.position).sqrMagnitude;
				
				// Like the snail's goal test, this compares X and Y only, inside the junk's own
				// radius.
				if(distSqr < junk.radius * junk.radius)
				{
			
					junk.POWERRR -= touch.deltaPosition.magnitude;
					
					if(junk.POWERRR < 0f)
					{
						if(audio != null)
						{
							audio.clip = JunkAway;
							audio.Play();
						}
						
						if(junk.animation)
						{
							junk.animation.Play();
							Destroy(junk.gameObject, junk.animation.clip.length);
							// Its entry turns null now, so it is neither scrubbed nor counted again.
							Destroy(junk);
						}
						else
						{
							Destroy(junk.gameObject);
						}
						
						amountOfJunk--;
						// At most one junk is removed per move event.
						break;
					}
				}
			}
		}
		
		if(currAmount > amountOfJunk)
		{
			// Any removal restores the power of all remaining junk, so partial scrubbing on them
			// is lost.
			foreach(JunkBetweenTeeth junk in Junks)
			{
				if(junk != null)
				{
					junk.ResetPower();
				}
			}
		}
	}
	
	IEnumerator TwinkleTwinkle()
	{
		// Input stays blocked from here until the scene switch.
		VirtualTouch.inputBusy = true;
		
		yield return new WaitForSeconds(1.1f);

		// One sparkle per particle system, 0.15 seconds apart: four systems take 0.6 seconds.
		foreach(ParticleSystem PS in particles)
		{
			if(audio != null)
			{
				audio.clip = Twinkle[Random.Range(0, Twinkle.Length)];
				audio.Play();
			}
			
			PS.Play();
			yield return new WaitForSeconds(0.15f);
		}

		yield return new WaitForSeconds(1f);
		
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars, false, false);
	}
	
	protected override void OnTouchFinish (VirtualTouch.VTouch touch)
	{
		if(busy)
			return;
		
		// Completion is only checked on release, not at the moment the last junk goes.
		if(amountOfJunk <= 0)
		{
			Heal_Marsvin h = FindObjectOfType(typeof(Heal_Marsvin)) as Heal_Marsvin;
			h.isDone = true;
			
			busy = true;
			
			// GoOut is started by name, and TwinkleTwinkle runs alongside it.
			StartCoroutine("GoOut");
			animation.CrossFade("TB_GoBack");
			StartCoroutine(TwinkleTwinkle());
		}
		else
		{
      animation.CrossFade("TB_GoBack");
		}
	}
	
private IEnumerator GoOut()
{
  Vector3 startMovePos = transform.position;
  
  float startTime = Time.time;
  float elapsedTime = 0f;
  float smoothedT = 0f;
  
  while(smoothedT < 1f)
  {
    elapsedTime = Time.time - startTime;
    
    // Eases over exactly one second, and Min caps the result so the brush stops on GoOutPos.
    smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0.0, 1.0, 1.0);
    smoothedT = Mathf.Min(1f, smoothedT);
    
    transform.position = Vector3.Lerp(startMovePos, GoOutPos.position, smoothedT);
    
    yield return null;
  }
}
	
	protected override void MyTouchTest (VirtualTouch.VTouch touch)
	{
		// Refreshes the hit test origin to the brush's current screen position.
		TestPos = Camera.main.WorldToScreenPoint(transform.position);
		
		base.MyTouchTest(touch);
	}
}
