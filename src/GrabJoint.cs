/*
 * Lets the player grab a turtle's foot. On touch, the SpringJoint on this object connects to the
 * turtle rigidbody and Heal_Turtle's grab count rises. While held, HandleFeet moves this object
 * toward the finger and computes a target pose per foot, which LateUpdate applies. On release the
 * joint disconnects and LegsGoBack blends the feet from their release points back to their resting
 * target over 0.25 s. Heal_Turtle's CorrectCallback forces a release and sets busy, after which
 * touches are ignored.
 */
using UnityEngine;
using System.Collections;

public class GrabJoint : Touchable_Abstract
{
	public Transform grabPos;
	public Rigidbody turtle;
	
	Heal_Turtle MyRagdollTurtle;
	public Foot[] MyFeetObjects;
	
	[System.Serializable]
	public class Foot
	{
		public Transform EndTransform;
		public Transform RootTransform;
		[HideInInspector]
		public Quaternion targRot;
		[HideInInspector]
		public Vector3 targPos;
		[HideInInspector]
		public Vector3 saveRot;
		[HideInInspector]
		public Vector3 savePos;
		[HideInInspector]
		public Vector3 releasedLocPos;
		public Transform FootAnim;
		
		public Foot()
		{
			EndTransform = null;
			RootTransform = null;
			targRot = Quaternion.identity;
			targPos = Vector3.zero;
			saveRot = Vector3.zero;
			savePos = Vector3.zero;
			releasedLocPos = Vector3.zero;
			FootAnim = null;
		}
	}
	
	public AudioClip[] PickSounds;
	
	SpringJoint MyJoint;
	bool grabbed;
	bool busy;
	AudioSource MyAudio;
	
	public float sizeToPick = 1.25f;

	float legsSmoothedT = 1;
	protected override void Start()
	{
		base.Start();
		MyJoint = GetComponent<SpringJoint>();
		// TestDepth is the grab point's z, and the pick radius becomes a squared screen width as
		// in FrogCream.
		TestDepth = grabPos.position.z;
		Vector3 screenZero = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenRight = Camera.main.WorldToScreenPoint(screenZero + Vector3.right * sizeToPick);
		TestDistSqr = screenRight.x * screenRight.x;
		
		MyRagdollTurtle = turtle.GetComponentInChildren<Heal_Turtle>();
		
		MyRagdollTurtle.CorrectCallback += ForceReleaseFoot;
		
		foreach (Foot foot in MyFeetObjects)
		{
			// The rest end position is stored in local coordinates; LateUpdate turns it back into
			// world space through RootTransform.
			foot.savePos = foot.EndTransform.localPosition;
			foot.saveRot = foot.RootTransform.localEulerAngles;
		}
		
		MyAudio = audio;
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		if (busy) return;
		if (grabbed) return;
		grabbed = true;
		
		if (MyAudio)
		{
			MyAudio.clip = PickSounds[Random.Range(0, PickSounds.Length)];
			MyAudio.Play();
		}
		
		MyRagdollTurtle.AddGrabbed();
		transform.position = grabPos.position;
		MyJoint.connectedBody = turtle;
		
		HandleFeet(touch);
	}
	
	protected override void OnTouchMove(VirtualTouch.VTouch touch)
	{
		if (busy) return;
		if (!grabbed) return;
		HandleFeet(touch);
	}
	protected override void OnTouchHold(VirtualTouch.VTouch touch)
	{
		if (busy) return;
		if (!grabbed) return;
		HandleFeet(touch);
	}
	
	
	private void HandleFeet(VirtualTouch.VTouch touch)
	{
		Vector3 touchPoint = Camera.main.ScreenToWorldPoint(touch.position);
		touchPoint.z = TestDepth;
		// Keeps the drag within 2.5 units of grabPos; a finger 4 units away is pulled back to 2.5
		// units along the same direction.
		touchPoint = grabPos.position + Vector3.ClampMagnitude(touchPoint - grabPos.position, 2.5f);
		transform.position = touchPoint;
		
		foreach(Foot foot in MyFeetObjects)
		{
			Vector3 camUp = turtle.transform.up * -1;
			// The plane faces along -turtle.up and sits 0.3 units past the foot root along
			// turtle.up; targets on its normal side are slid along turtle.up onto it. Because
			// touchPoint is changed in place, each foot starts from the previous foot's result.
			Plane gamePlane = new Plane(camUp, foot.RootTransform.position + camUp * -1 * 0.3f);
			touchPoint.z = foot.RootTransform.position.z;
			if (gamePlane.GetSide(touchPoint))
			{
				Ray ray = new Ray(touchPoint, camUp * -1);
				float rayDist;
				gamePlane.Raycast(ray, out rayDist);
				touchPoint += camUp * -1 * rayDist;
			}
			
			// Turns the root within the screen plane toward the target. With the target straight
			// to the right, the cross product is world up, so the root faces -z with its up axis
			// pointing up.
			Vector3 rotVect = Vector3.Cross((touchPoint - foot.RootTransform.position).normalized, Vector3.back);
			foot.targRot = Quaternion.LookRotation(Vector3.back, rotVect);
			foot.targPos = touchPoint;
		}
	}
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch)
	{
		if (busy) return;
		if (!grabbed) return;
		
		MyRagdollTurtle.SubGrabbed();
		ReleaseFoot();
	}
	
	private void ReleaseFoot()
	{
		StartCoroutine(LegsGoBack());
		
		grabbed = false;
		MyJoint.connectedBody = null;
	}
	
	private void ForceReleaseFoot()
	{
		// Nothing here clears busy again, so this foot stays ungrabbable afterwards.
		busy = true;
		ReleaseFoot();
	}
	
	protected override void MyTouchTest(VirtualTouch.VTouch touch)
	{
		TestPos = Camera.main.WorldToScreenPoint(grabPos.position);
		base.MyTouchTest(touch);
	}
	
	IEnumerator LegsGoBack()
	{
		float startTime = Time.time;
		float elapsedTime = 0;
		// Reset to 0 and eased to 1 over 0.25 s; LateUpdate uses this value to blend from the end
		// positions captured below.
		legsSmoothedT = 0;
		foreach(Foot foot in MyFeetObjects)
		{
			foot.releasedLocPos = foot.EndTransform.position;
		}
		while(legsSmoothedT < 1.0f)
		{
			elapsedTime = Time.time - startTime;
			
			legsSmoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, 0.25f);
			
			legsSmoothedT = Mathf.Min(1.0f, legsSmoothedT);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Runs after animation each frame, so these poses override the animated ones. When released,
	/// the target is the rest position blended toward FootAnim by myCurAngDot, then blended in from
	/// the release point by legsSmoothedT.
	/// </summary>
	void LateUpdate()
	{
		if (!grabbed)
		{
			foreach (Foot foot in MyFeetObjects)
			{
				Vector3 targPos = foot.FootAnim.position;
				Vector3 releasedPos = foot.RootTransform.TransformPoint(foot.savePos);
				targPos = Vector3.Lerp(releasedPos, targPos, MyRagdollTurtle.myCurAngDot);
				targPos = Vector3.Lerp(foot.releasedLocPos, targPos, legsSmoothedT);
				Vector3 rotVect = Vector3.Cross((targPos - foot.RootTransform.position).normalized, Vector3.back);
				Quaternion targLoc = Quaternion.LookRotation(Vector3.back, rotVect);
				foot.RootTransform.rotation = targLoc;
				foot.EndTransform.position = targPos;
			}
		}
		if (grabbed)
		{
			foreach (Foot foot in MyFeetObjects)
			{
				foot.RootTransform.rotation = foot.targRot;
				foot.EndTransform.position = foot.targPos;
			}
		}
	}
}
