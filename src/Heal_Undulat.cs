/*
 * Runs a gum-pulling minigame. Dragging from the grab spot stretches a gum strand from its root
 * joint, and pulling it far enough removes one step of the bird's big gum. Start turns sizeToPick
 * and the pull distance into screen and world measures. OnTouchBegin and OnTouchMove pass the
 * touch to MoveTuggummi, which aims, moves and thins the strand and calls Success at full length.
 * Releasing early runs TuggummiGoBack. When stepsToFinish reaches zero, FinishScene plays the
 * fly-away and switches to "_Feeding". gumBusy blocks touches during the snap-back and the ending.
 */
using UnityEngine;
using System.Collections;

public class Heal_Undulat : Touchable_Abstract
{
	public GameObject TuggummiObj;
	public Transform BirdTransform;
 	public Transform TuggummiRootJoint;
	public Transform TuggummiSpetsJoint;
	public Transform TuggummiGrabSpot;
	public Transform TuggummiScaleJoint;
	public GameObject[] BigGumParts;
	public float[] birdHeighOffsets;
	public float sizeToPick = 2f;
	public int stepsToFinish = 5;
	
	public ParticleSystem GumParticle;
	public ParticleSystem GumSplats;
	
	public Animation BirdAnim;
	public Animation GumAnim;
	
	public AudioClip GumPick;
	public AudioClip GumSound;
	public AudioClip[] Chirps;
	public AudioClip ChirpLong;
	
	float distToPull;
	Vector3 TuggummiSpetsLocalStartPos;
	
	bool grabbed;
	bool gumBusy;
	Vector3 birdSavePos;
	
	float gumSpetsOffset = 0.1f;
	
	
	protected override void Start()
	{
		base.Start();
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		// Measures sizeToPick world units in pixels from the screen's left edge; the square
		// becomes TestDistSqr around TestPos, the grab spot's screen position.
		float radius = Camera.main.WorldToScreenPoint(pos + Vector3.right * sizeToPick).x;
		TestDistSqr = radius*radius;
		TestPos = Camera.main.WorldToScreenPoint(TuggummiGrabSpot.position);
		
		// The world y of a point 21% of screen height above the bottom edge is used directly as
		// the pull length.
		distToPull = Camera.main.ScreenToWorldPoint((Vector3.up * Screen.height) * 0.21f).y;
		
		TuggummiSpetsLocalStartPos = TuggummiSpetsJoint.localPosition;
		
		TuggummiObj.SetActive(false);
		
		birdSavePos = BirdTransform.position;
	}
	
	
	void MoveTuggummi(Vector3 pos)
	{
		pos.z = TuggummiGrabSpot.position.z;
		
		Vector3 tempTuggummiDir = pos - TuggummiRootJoint.position;
		// Turns the root joint so its forward axis points at the touch, with its up axis
		// perpendicular to that direction within the screen plane.
		TuggummiRootJoint.rotation = Quaternion.LookRotation(tempTuggummiDir, Vector3.Cross(tempTuggummiDir, Vector3.back));

		pos.z = TuggummiSpetsJoint.position.z;
		TuggummiSpetsJoint.position = pos;
		
		float d = tempTuggummiDir.sqrMagnitude;
		
		float dToPullSqr = distToPull * distToPull;
		// The strand thins with the squared-length ratio; at half the pull length the ratio is
		// 0.25, giving strand scale 0.75 and tip scale 0.9375, and at full length 0 and 0.75.
		TuggummiScaleJoint.localScale = Vector3.one * (1f - (d/dToPullSqr));
		TuggummiSpetsJoint.localScale = Vector3.one * (1f - (d/dToPullSqr) * 0.25f);
		
		if(tempTuggummiDir.sqrMagnitude >= distToPull*distToPull)
		{
			Success();
		}
	}
	
	protected override void OnTouchBegin (VirtualTouch.VTouch touch)
	{
		if(gumBusy) return;
		
		grabbed = true;
		TuggummiObj.SetActive(true);
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
		
		GumAnim.Play("Select");
		BirdAnim.Play("Select");
		// PlayIdle returns both animations to Idle once Select has played through.
		StartCoroutine("PlayIdle", GumAnim["Select"].length);
		
		audio.pitch = 0.6f;
		audio.clip = GumPick;
		audio.Play();
		
		MoveTuggummi(pos);
	}
	
	protected override void OnTouchMove (VirtualTouch.VTouch touch)
	{
		if(gumBusy) return;
		if(!grabbed) return;
		
		Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
		
		MoveTuggummi(pos);
	}
	
	IEnumerator PlayIdle(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		GumAnim.Play("Idle");
		BirdAnim.Play("Idle");
	}
	
	IEnumerator Chirp(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		audio.pitch = 1f;
		// stepsToFinish is read when the delay ends, after Success has decremented it, so Chirps
		// is indexed from 0 up to one less than the starting step count.
		audio.clip = Chirps[stepsToFinish];
		audio.Play();
	}
	
	void Success()
	{
		// The current stage is BigGumParts[stepsToFinish-1]; with 5 steps, index 4 is hidden and
		// index 3 shown, and the bird is raised by birdHeighOffsets[3] above its saved position.
		if(stepsToFinish > 1)
		{
			BigGumParts[stepsToFinish-1].SetActive(false);
		}
		
		stepsToFinish--;

		if(stepsToFinish > 0)
		{
			BigGumParts[stepsToFinish-1].SetActive(true);
			
			GumAnim.Play("Select");
			BirdAnim.Play("Select");
			StartCoroutine("PlayIdle", GumAnim["Select"].length);
			
			Vector3 birdPos = birdSavePos;
			birdPos.y += birdHeighOffsets[stepsToFinish-1];
			BirdTransform.position = birdPos;
		}
		
		// Clearing grabbed stops further OnTouchMove calls from pulling until a new touch begins.
		grabbed = false;
		
		GumSplats.transform.rotation = TuggummiRootJoint.rotation;
		Vector3 effectPos = TuggummiRootJoint.position;
		effectPos.z = -1f;
		GumSplats.transform.position = effectPos;
		
		GumParticle.transform.rotation = TuggummiRootJoint.rotation;
		effectPos = TuggummiSpetsJoint.position;
		effectPos.z = -1f;
		GumParticle.transform.position = effectPos;
		TuggummiObj.SetActive(false);

		GumSplats.Play();
		GumParticle.Play();
		
		audio.pitch = 1f;
		audio.clip = GumSound;
		audio.Play();		
		
		StartCoroutine(Chirp(audio.clip.length));
		
		if(stepsToFinish <= 0)
		{
			// Stops a pending PlayIdle so it cannot override the Fly animations.
			StopCoroutine("PlayIdle");
			StartCoroutine(FinishScene());
		}
	}
	
	protected override void OnTouchFinish (VirtualTouch.VTouch touch)
	{
		if(gumBusy) return;
		if(!grabbed) return;
		
		StartCoroutine(TuggummiGoBack());
		grabbed = false;
	}
	
	IEnumerator TuggummiGoBack()
	{
		gumBusy = true;
		
		audio.pitch = 0.75f;
		audio.clip = GumSound;
		audio.PlayDelayed(0.15f);
		
		Vector3 startMovePos = TuggummiSpetsJoint.localPosition;
		Vector3 endMovePos = TuggummiSpetsLocalStartPos;
		
		float startTime = Time.time;
		float elapsedTime = 0f;
		float smoothedT = 0f;
		
		while(smoothedT < 1f)
		{
			elapsedTime = (Time.time - startTime);
			
			smoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, 0.25f);
			smoothedT = Mathf.Min(1f, smoothedT);
			
			Vector3 newPos = Vector3.Lerp(startMovePos, endMovePos, smoothedT);
			TuggummiSpetsJoint.localPosition = newPos;
			
			// Each frame lerps from the current scale, so both scales reach one by the time
			// smoothedT hits 1.
			TuggummiScaleJoint.localScale = Vector3.Lerp(TuggummiScaleJoint.localScale, Vector3.one, smoothedT);
			TuggummiSpetsJoint.localScale = Vector3.Lerp(TuggummiSpetsJoint.localScale, Vector3.one, smoothedT);
			
			yield return null;
		}
		
		gumBusy = false;
		TuggummiObj.SetActive(false);
	}
	
	IEnumerator FinishScene()
	{
		VirtualTouch.inputBusy = true;
		
		gumBusy = true;
		
		GumAnim.CrossFade("Fly");
		BirdAnim.CrossFade("Fly");
		
		yield return new WaitForSeconds(0.75f);
		
		audio.pitch = 1f;
		audio.clip = ChirpLong;
		audio.Play();
		
		// Waits at least one second, or longer if the Fly clip outlasts ChirpLong.
		float waitTime = Mathf.Max(1f, BirdAnim["Fly"].length - audio.clip.length);
		
		yield return new WaitForSeconds(waitTime);
		
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars, false, false);
	}
}
