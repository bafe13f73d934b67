/*
 * Drives an eye that blinks, watches a held flask and changes colour when healed by a drop. Its
 * state coroutines are started and stopped by name, and every state change first stops all five so
 * that only one chain runs. Update eases the iris toward a target that, while a flask is held, is
 * a scaled and capped offset toward the flask. HitMe marks the eye healed, fades its tint to black
 * and returns CorrectCallback's result; Finish sets busy so HoldingFlask ignores later calls.
 */
using UnityEngine;
using System.Collections;

public class Eye : MonoBehaviour
{
	public delegate bool Correct();
	public Correct CorrectCallback;
	
	public Color NotHealedColor;
	
	public float parallaxSpeed = 7;
	public float parallaxMultiplier = 0.01f;
	public float parallaxMaxDist = 1;
	
	private Animation MyAnim;
	private bool isHealed = false;
	private bool isGrabbed = false;
	private bool busy = false;
	private Transform IrisTransform;
	private Vector3 targPos;
	private Vector3 savePos;
	/// <summary>
	/// Squared parallaxMaxDist, so the cap can be checked without a square root.
	/// </summary>
	private float pmdSqr;
	private MeshRenderer MyMR;
	private Mesh MyMesh;
	
	[HideInInspector]
	public Transform FlaskTransform;
	
	
	
	void Start()
	{
		MyMR = GetComponentInChildren<MeshRenderer>();
		MeshFilter mf = MyMR.GetComponent<MeshFilter>();
		// Each eye tints its own copy of the mesh, so healing one leaves the others tinted.
		MyMesh = mf.mesh;
		
		Color[] colors = MyMesh.colors;
		for(int i = 0; i < MyMesh.vertexCount; i++)
		{
			colors[i] = NotHealedColor;
		}
		MyMesh.colors = colors;
		
		
		IrisTransform = MyMR.transform;
		
		// savePos is the iris's rest position and the anchor for the parallax offset.
		targPos = savePos = IrisTransform.position;
		
		pmdSqr = parallaxMaxDist*parallaxMaxDist;
		
		MyAnim = GetComponentInChildren<Animation>();
		
		StartCoroutine("GoToTired");
	}
	
	public bool HitMe()
	{
		// With the collider gone, later drops can't hit this eye again.
		if (collider2D)
			Destroy(collider2D);
		
		isHealed = true;
		
		StopCoroutine("GoToTired");
		StopCoroutine("TiredBlink");
		StopCoroutine("GoToOpen");
		StopCoroutine("OpenBlink");
		StopCoroutine("OpenToOpen");
		StartCoroutine("OpenToOpen");
		
		// Fades at 1.5 per second, reaching black in about 0.67 s.
		StartCoroutine(HealEyeColor());
		
		if (CorrectCallback != null)
		{
			return CorrectCallback();
		}
		
		return false;
	}
	
	void Update()
	{
		if (isGrabbed)
		{
			Vector3 thePos = FlaskTransform.position;
			thePos.z = savePos.z;
			// A flask 5 units right with multiplier 0.01 moves the target 0.05 right, capped below
			// at parallaxMaxDist.
			targPos = savePos + (thePos-savePos)*parallaxMultiplier;
			
			float dist = (targPos - savePos).sqrMagnitude;
			if (dist > pmdSqr)
			{
				Vector3 dir = (targPos - savePos).normalized;
				targPos = savePos + dir*parallaxMaxDist;
			}
		}
		
		// Runs every frame, so after release the iris eases back to savePos.
		IrisTransform.position = Vector3.Lerp(IrisTransform.position, targPos, parallaxSpeed*Time.deltaTime);
	}
	
	public void Finish(float waitTime)
	{
		busy = true;
		
		StopCoroutine("GoToTired");
		StopCoroutine("TiredBlink");
		StopCoroutine("GoToOpen");
		StopCoroutine("OpenBlink");
		StopCoroutine("OpenToOpen");

		StartCoroutine(FinishIE(waitTime));
	}
	
	IEnumerator FinishIE(float waitTime)
	{
		MyAnim.Play("Close");
		// Waits the caller's time, such as the wait time DragDropObject reports, between closing
		// and reopening.
		yield return new WaitForSeconds(waitTime);
		MyAnim.Play("Open");
	}
	
	public void HoldingFlask(bool newGrabbed)
	{
		if (busy) return;
		
		isGrabbed = newGrabbed;
		
		if (isGrabbed)
		{
			if (!isHealed)
			{
				StopCoroutine("GoToTired");
				StopCoroutine("TiredBlink");
				StopCoroutine("GoToOpen");
				StopCoroutine("OpenBlink");
				StopCoroutine("OpenToOpen");
				StartCoroutine("GoToOpen");
			}
			else
			{
				StopCoroutine("GoToTired");
				StopCoroutine("TiredBlink");
				StopCoroutine("GoToOpen");
				StopCoroutine("OpenBlink");
				StopCoroutine("OpenToOpen");
				StartCoroutine("OpenToOpen");
			}
			
		}
		else
		{
			if (!isHealed)
			{
				StopCoroutine("GoToTired");
				StopCoroutine("TiredBlink");
				StopCoroutine("GoToOpen");
				StopCoroutine("OpenBlink");
				StopCoroutine("OpenToOpen");
				StartCoroutine("GoToTired");
			}
			else
			{
				StopCoroutine("GoToTired");
				StopCoroutine("TiredBlink");
				StopCoroutine("GoToOpen");
				StopCoroutine("OpenBlink");
				StopCoroutine("OpenToOpen");
				StartCoroutine("OpenToOpen");
			}
			
			// Releasing the flask sends the iris back to rest.
			targPos = savePos;
		}
	}
	
	IEnumerator GoToTired()
	{
		MyAnim.Play("OpenToTired");
		// Waits for the length of the Animation's default clip before starting to blink.
		yield return new WaitForSeconds(MyAnim.clip.length);
		StartCoroutine("TiredBlink");
	}
	
	IEnumerator TiredBlink()
	{
		while(true)
		{
			// Blinks at random 0.5 to 3 s intervals until the coroutine is stopped by name.
			yield return new WaitForSeconds(Random.Range(0.5f, 3f));
			MyAnim.Play("TiredBlink");
		}
	}
	
	IEnumerator GoToOpen()
	{
		MyAnim.Play("TiredToOpen");
		yield return new WaitForSeconds(MyAnim.clip.length);
		StartCoroutine("OpenBlink");
	}
	
	IEnumerator OpenToOpen()
	{
		MyAnim.Play("OpenBlink");
		yield return new WaitForSeconds(MyAnim.clip.length);
		StartCoroutine("OpenBlink");
	}
	
	IEnumerator OpenBlink()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 3f));
			// No blinking while the flask is held.
			if (!isGrabbed)
			{
				MyAnim.Play("OpenBlink");
			}
		}
	}
	
	IEnumerator HealEyeColor()
	{
		Color curColor = NotHealedColor;
		float f = 0;
		
		while(f < 1)
		{
			f = Mathf.Clamp01(f + Time.deltaTime*1.5f);
			curColor = Color.Lerp(NotHealedColor, Color.black, f);
			
			Color[] colors = MyMesh.colors;
			for(int i = 0; i < MyMesh.vertexCount; i++)
			{
				colors[i] = curColor;
			}
			MyMesh.colors = colors;
			
			yield return null;
		}
	}
}
