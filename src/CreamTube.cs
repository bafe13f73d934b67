/*
 * Runs a cream tube that slides in from OutTransform to the right screen edge, waits for a touch,
 * then squeezes out a cream object and slides back out. Start measures the resting spot and a
 * screen-space touch box, and 0.75 s later runs ObjIn. ObjIn clears busy only on arrival, so
 * touches are ignored while the tube is moving or away. ObjOut sets busy again and leaves the tube
 * at OutTransform until ComeOnIn calls ObjIn once more.
 */
using UnityEngine;
using System.Collections;

public class CreamTube : Touchable_Abstract
{
	public Transform OutTransform;
	
	public AudioClip InAudioClip;
	public AudioClip PickAudioClip;
	public AudioClip OutAudioClip;
	public float inAudioDelay;
	
	public GameObject CreamObj;
	public Mesh SqueezedMesh;
	public Transform CreamSpawnPos;
	public Transform CreamGoTo;
	
	public float inTime =  0.25f;
	public float outTime =  0.25f;
	
	private Transform MyTransform;
	private AudioSource MyAudio;
	private Vector3 inPos;
	private MeshFilter MyMF;
	private Mesh saveMesh;
	private bool busy = true;
	
	
	void Awake()
	{
		MyTransform = transform;
	}
	
	protected override void Start()
	{
		base.Start();
		
		MyAudio = GetComponentInChildren<AudioSource>();
		
		// Start from the out pose so inPos keeps OutTransform's y and z and only x is replaced.
		MyTransform.position = OutTransform.position;
		
		BoxCollider2D col = GetComponentInChildren<BoxCollider2D>();
		
		inPos = MyTransform.position;
		// Right screen edge in world x minus half the collider width, so the tube rests flush with
		// the edge; e.g. edge 5, width 2 gives x 4.
		inPos.x = Camera.main.ScreenToWorldPoint(Vector3.one*Screen.width).x - col.size.x*0.5f;
		MyTransform.position = inPos;
		
		
		// The touch box is measured while the tube sits at inPos, because touches only count once
		// it has arrived there.
		TouchPosTest = BoxTest;
		Vector3 center = MyTransform.TransformPoint(col.center);
		TestPos = Camera.main.WorldToScreenPoint(center);
		Vector3 topRight = Camera.main.ScreenToWorldPoint(Vector3.zero);
		// Screen position of half the collider size offset from the screen's bottom-left corner,
		// which gives the box's half-extents in pixels.
		TestSize = Camera.main.WorldToScreenPoint((Vector2)topRight + col.size*0.5f);
		
		MyTransform.position = OutTransform.position;
		
		// From here on touches use the precomputed box, so the collider is no longer needed.
		Destroy(col);
		


		MyMF = GetComponentInChildren<MeshFilter>();
		// Kept so ObjIn can undo the squeezed mesh that ObjOut sets.
		saveMesh = MyMF.sharedMesh;
		
		StartCoroutine("StartDelay");
	}
	
	public void ComeOnIn()
	{
		StartCoroutine("ObjIn");
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		// busy starts true and is cleared only at the end of ObjIn.
		if (busy) return;
		
		StopCoroutine("ObjIn");
		
		if (MyAudio != null)
		{
			MyAudio.clip = PickAudioClip;
			MyAudio.Play();
		}
		
		StartCoroutine("ObjOut");
	}
	
	
	IEnumerator ObjIn()
	{
		yield return new WaitForSeconds(0.9f);
		
		if (MyAudio != null)
		{
			MyAudio.clip = InAudioClip;
			MyAudio.PlayDelayed(inAudioDelay);
		}
		
		MyMF.sharedMesh = saveMesh;
		
		Vector3 startMovePos = MyTransform.position;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		
		while(smoothedT < 1)
		{
			elapsedTime = Time.time - startTime;
			// Eases from 0 at elapsed 0 to 1 at elapsed inTime; the Min clamp makes the last frame
			// land exactly on inPos and end the loop.
			smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, inTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, inPos, smoothedT);
			
			yield return null;
		}
		
		MyMF.animation.Play();
		
		busy = false;
	}
	
	IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(0.75f);
		
		StartCoroutine("ObjIn");
	}
	
	IEnumerator ObjOut()
	{
		// Set first so a second touch during the exit can't spawn more cream.
		busy = true;
		
		MyMF.sharedMesh = SqueezedMesh;
		
		GameObject creamObj = Instantiate(CreamObj, CreamSpawnPos.position, Quaternion.identity) as GameObject;
		if (creamObj)
		{
			FrogCream cream = creamObj.GetComponentInChildren<FrogCream>();
			if (cream)
			{
				cream.InTransform = CreamGoTo;
				cream.creamTube = this;
				
				Heal_Grodilainen.SetCallBacks(cream);
			}
		}
		
		
		// The squeezed pose holds for 0.5 s before the tube retreats.
		yield return new WaitForSeconds(0.5f);
		
		
		if (MyAudio != null)
		{
			MyAudio.clip = OutAudioClip;
			MyAudio.PlayDelayed(inAudioDelay);
		}
		
		
		Vector3 startMovePos = MyTransform.position;
		
		float startTime = Time.time;
		float elapsedTime = 0;
		float smoothedT = 0;
		
		while(smoothedT < 1)
		{
			elapsedTime = Time.time - startTime;
			smoothedT = (float)Cubic.EaseIn(elapsedTime, 0, 1, outTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			MyTransform.position = Vector3.Lerp(startMovePos, OutTransform.position, smoothedT);
			
			yield return null;
		}
	}
}
