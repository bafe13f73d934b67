/*
 * A floating bubble that drifts under random 2D impulses and pops when touched. Awake gives it one
 * strong random push, then the Force coroutine started in Start adds a weaker random push every
 * forceInterval seconds. A touch reports to CorrectCallback, plays the interact animation on the
 * scene object named "mus", detaches the burst particles so they outlive the bubble, and destroys
 * the bubble.
 */
using UnityEngine;
using System.Collections;

public class Bubble : Touchable_Abstract {
	public delegate void Correct(float waitTime);
	
	GameObject animal;
	
	public float sizeToPick = 1.0f;
	public float moveSpeed = 10.0f;
	public float forceInterval = 0.25f;
	
	Transform MyTransform;
	Rigidbody2D myRB2D;
	
	bool busy;
	
	SkinnedMeshRenderer mySMR;
	int blendShapeCount;
	
	ParticleSystem burstPS;
	
	Animation bounceAnim;
	
	public Correct CorrectCallback;
	
	void Awake() {
		animal = GameObject.Find("mus");
		
		MyTransform = transform;
		myRB2D = rigidbody2D;
		
		mySMR = GetComponentInChildren<SkinnedMeshRenderer>();
		if (mySMR) {
			Mesh mesh = mySMR.sharedMesh;
			blendShapeCount = mesh.blendShapeCount;
		}
		
		burstPS = GetComponentInChildren<ParticleSystem>();
		
		// The first push is five times the periodic one, so bubbles spread out as soon as they
		// appear.
		myRB2D.AddForce(Random.insideUnitCircle * moveSpeed * 5.0f);
	}
	
	protected override void Start () {
		base.Start();
		
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		// Converts sizeToPick world units to screen pixels by measuring from the world point under
		// the screen origin; squared, it becomes the touch radius test.
		float screenDist = Camera.main.WorldToScreenPoint(worldPos + Vector3.right * sizeToPick).x;
		TestDistSqr = screenDist * screenDist;
		
		TouchDepthTest = null;
		
		StartCoroutine(Force());
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch) {
		if (busy) {
			return;	
		}
		
		if (CorrectCallback != null) {
			CorrectCallback(1.0f);
		}
		
		if (burstPS) {
			animal.animation.CrossFade("musMinigameInteract", 0.2f);
			animal.animation.CrossFadeQueued("musMinigameIdle", 0.3f, QueueMode.CompleteOthers);
			
			burstPS.transform.parent = null;
			burstPS.Play();
			Destroy(burstPS.gameObject, burstPS.duration);
		}
		
		Destroy(gameObject);
	}
	
	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.tag == "Bubble") {
			mySMR.animation.CrossFade(mySMR.name + "Bounce", 0.2f);
			mySMR.animation.CrossFadeQueued(mySMR.name + "Bounce", 0.5f, QueueMode.CompleteOthers);
		}
	}
	
	IEnumerator Force() {
		while (!busy) {
			myRB2D.AddForce(Random.insideUnitCircle * moveSpeed);
			yield return new WaitForSeconds(forceInterval);
		}
	}
	
	protected override void MyTouchTest (VirtualTouch.VTouch touch) {
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		base.MyTouchTest (touch);
	}
}
