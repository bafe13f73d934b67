/*
 * A draggable food item. A touch attaches it to a kinematic spring that follows the finger; it is
 * bitten down piece by piece, one sprite frame per step. When the animal finishes it, it glides to
 * the mouth, shrinks, and destroys itself. Feed_Animal reads its state through BeingEaten,
 * testFinishFood and MaxPiecesNotOne, and drives it through EatFood and MoveToMouth. The busy
 * flag, set once by MoveToMouth, freezes touch handling and the eating flag from then on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Food : Touchable_Abstract
{
	public float pickSize = 1f;
	
	public int piecesPerFrame = 1;
	/// <summary>
	/// Remaining pieces; the food is finished when this drops below zero.
	/// </summary>
	private int Pieces;
	private int MaxPieces;
	/// <summary>
	/// Bites left before the next piece is removed, refilled by piecesPerFrame.
	/// </summary>
	private int piecesThisFrame;
	
	public float offsetAboveFinger = 0.5f;
	
	public float randomRotation = 10f;
	
	public float fixedAngle;
	public bool useFixedAngle;
	
	public Vector2 MaxRotation = new Vector2(-10f, 10f);
	
	public float randomOffset = 0.1f;
	
	public GameObject[] MyColliderCache;
	
	public float freeDrag = 0.5f;
	public float grabbedDrag = 7f;
	public float freeAngDrag = 0.5f;
	public float grabbedAngDrag = 5f;
	
	public AudioClip[] BiteSounds;
	public AudioClip[] CollisionSounds;
	
	public float springDampingRatio = 1f;
	public float springFrequency = 3f;
	
	public bool NeedToHoldForFeed;
	
	public bool singleBiteOverride;
	
	private Vector3 saveLocPos = Vector3.zero;
	
	[HideInInspector]
	public bool foodGrabbed;
	
	[HideInInspector]
	public Transform MyTransform;
	
	[HideInInspector]
	public Transform FeedTransform;
	
	private SpriteAnimsHelper MySpriteAnim;
	
	[HideInInspector]
	public Collider2D curCollider;
	
	private ParticleSystem myPS;
	
	private Rigidbody2D myRB2D;
	
	private Transform springT;
	
	private SpringJoint2D mySpring;
	
	/// <summary>
	/// Set once in MoveToMouth and never cleared.
	/// </summary>
	private bool busy;
	private bool eating;
	
	private Feed_Animal MyAnimal;
	
	public float collisionSoundThreshold = 10f;
	
	void Awake()
	{
		myRB2D = rigidbody2D;
		
		if(!myRB2D)
		{
			myRB2D = gameObject.AddComponent<Rigidbody2D>();
		}
	}
	
	protected override void Start()
	{
		base.Start();
		MyTransform = transform;
		
		Vector3 zeroScreen = Camera.main.ScreenToWorldPoint(Vector3.zero);
		// Converts pickSize world units to a pixel distance from the screen origin and stores it
		// squared.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(zeroScreen+Vector3.right*pickSize);
		float dist = screenPos.x;
		TestDistSqr = dist*dist;

		MySpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
		if(MySpriteAnim)
		{
			// One piece per sprite frame, so MaxPieces starts equal to Pieces.
			MaxPieces = Pieces = MySpriteAnim.GetLengthFrames(string.Empty);
			if(MySpriteAnim.transform != MyTransform)
			{
				saveLocPos = MySpriteAnim.transform.localPosition;
			}
		}
		
		if(singleBiteOverride)
		{
			// Zero pieces means a single bite takes Pieces to −1 and finishes the food.
			MaxPieces = Pieces = 0;
		}
		
		piecesThisFrame = piecesPerFrame;
		
		myPS = GetComponentInChildren<ParticleSystem>();
		
		ActivateNewCollider();
		
		MyAnimal = FindObjectOfType(typeof(Feed_Animal)) as Feed_Animal;
		
		if(!MyAnimal)
		{
			Debug.LogError("No animal!");
		}
		
		Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
		CollisionSoundEvent CSE;
		foreach(Collider2D col in colliders)
		{
			if(!col.audio)
			{
				col.gameObject.AddComponent<AudioSource>();
			}
			// Every collider, inactive ones included, gets a quiet AudioSource and a
			// CollisionSoundEvent with the squared threshold.
			col.audio.volume = 0.3f;
			CSE = col.GetComponent<CollisionSoundEvent>();
			if(!CSE)
			{
				CSE = col.gameObject.AddComponent<CollisionSoundEvent>();
			}
			CSE.CollisionSounds = CollisionSounds;
			CSE.collisionSoundThresholdSQR = collisionSoundThreshold*collisionSoundThreshold;
		}
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		if(busy)
		{
			return;
		}
		
		foodGrabbed = true;
		
		if(springT == null)
		{
			GameObject springObj = new GameObject("springObj");
			springT = springObj.transform;
			
			mySpring = springObj.AddComponent<SpringJoint2D>();
			// The anchor sits offsetAboveFinger above the spring's origin, so the food hangs above
			// the touch point, not under the finger.
			mySpring.anchor = new Vector2(0f, offsetAboveFinger);
			mySpring.connectedAnchor = Vector2.zero;
			mySpring.distance = 0f;
			mySpring.dampingRatio = springDampingRatio;
			mySpring.frequency = springFrequency;
			// Kinematic, so only touch moves the spring's own body.
			springObj.rigidbody2D.isKinematic = true;
		}
		
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
		newPos.z = TestDepth;
		springT.position = newPos;
		mySpring.connectedBody = myRB2D;
		// Higher drag while held damps swinging on the spring.
		myRB2D.drag = grabbedDrag;
		myRB2D.angularDrag = grabbedAngDrag;
		
		if(useFixedAngle)
		{
			myRB2D.fixedAngle = true;
			StartCoroutine("RotateIt");
		}
	}
	
	void ActivateNewCollider()
	{
		foreach(GameObject go in MyColliderCache)
		{
			go.SetActive(false);
		}
		
		if(MyColliderCache != null)
		{
			// Picks the collider matching the bites taken, capped at the last one, e.g. MaxPieces
			// 5, Pieces 3, three colliders gives index 2.
			int indexToUse = Mathf.Min(MyColliderCache.Length-1, (MaxPieces-Pieces));
			MyColliderCache[indexToUse].SetActive(true);
			curCollider = MyColliderCache[indexToUse].collider2D;
		}
		
	}
	
	IEnumerator RotateIt()
	{
		Quaternion startRot = MyTransform.rotation;
		float startTime = Time.time;
    	float elapsedTime = 0f;
    	float smoothedT = 0f;
    	Quaternion newRot = Quaternion.Euler(0f, 0f, fixedAngle);
    	
		while(smoothedT < 1f)
		{
			elapsedTime= (Time.time - startTime);
			// Reaches the fixed angle in about 0.25 s; the clamp to 1 ends the loop.
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25);
			smoothedT = Mathf.Min(1f, smoothedT);
			MyTransform.rotation = Quaternion.Lerp(startRot, newRot, smoothedT);
			
			yield return null;
		}
	}
	
	protected override void OnTouchMove(VirtualTouch.VTouch touch)
	{
		if(busy)
		{
			return;
		}
		
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
		newPos.z = TestDepth;
		springT.position = newPos;
	}
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch)
	{
		if(busy)
		{
			return;
		}
		
		foodGrabbed = false;
		mySpring.connectedBody = null;
		myRB2D.drag = freeDrag;
		myRB2D.angularDrag = freeAngDrag;
		
		if(useFixedAngle)
		{
			myRB2D.fixedAngle = false;
			StopCoroutine("RotateIt");
			// Slides the sprite back to its start offset, undoing the jitter added by EatFood.
			StartCoroutine(MoveFoodBack());
		}
 	}
 	
 	IEnumerator MoveFoodBack()
	{
		Vector3 startLocalPos = Vector3.zero;
		if(MySpriteAnim != null && MySpriteAnim.transform != MyTransform)
		{
			startLocalPos = MySpriteAnim.transform.localPosition;
		}
		
		float startTime = Time.time;
    	float elapsedTime = 0f;
    	float smoothedT = 0f;
    	
		while(smoothedT < 1f)
		{
			elapsedTime= (Time.time - startTime);
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, 0.25);
			smoothedT = Mathf.Min(1f, smoothedT);
			if(MySpriteAnim != null && MySpriteAnim.transform != MyTransform)
			{
				MySpriteAnim.transform.localPosition = Vector3.Lerp(startLocalPos, saveLocPos, smoothedT);
			}
			
			yield return null;
		}
	}
	
	public AudioClip FetchBiteSound()
	{
		if(BiteSounds != null && BiteSounds.Length > 0)
		{
			return BiteSounds[Random.Range(0, BiteSounds.Length)];
		}
		
		return null;
	}
 	
 	/// <summary>
 	/// A second call is ignored. The busy flag also removes the food from BeingEaten(false),
 	/// touches and SetEating.
 	/// </summary>
 	public void MoveToMouth(float moveTime, Vector3 pos)
 	{
 		if(busy)
 		{
 			return;
 		}
 		busy = true;
 		
 		myRB2D.isKinematic = true;
 		foreach(GameObject col in MyColliderCache)
 		{
 			col.SetActive(false);
 		}
 		curCollider = null;
 		
 		StartCoroutine(MoveFoodToMouth(moveTime, pos));
 		
 		StartCoroutine(ScaleFoodDown(moveTime));
 	}
 	
 	IEnumerator MoveFoodToMouth(float moveTime, Vector3 pos)
	{
		Vector3 startPos = MyTransform.position;
		float startTime = Time.time;
    	float elapsedTime = 0f;
    	float smoothedT = 0f;
    	
		while(smoothedT < 1f)
		{
			elapsedTime= (Time.time - startTime);
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, moveTime);
			smoothedT = Mathf.Min(1f, smoothedT);
			MyTransform.position = Vector3.Lerp(startPos, pos, smoothedT);
			
			yield return null;
		}
		
		KillThisFood();
	}
	
	IEnumerator ScaleFoodDown(float moveTime)
	{
		float newMoveTime = Mathf.Min(0.25f, moveTime);
		// Shrinking covers only the last min(0.25, moveTime) seconds, e.g. moveTime 0.6 waits 0.35
		// s, then scales to 0.25 over 0.25 s.
		yield return new WaitForSeconds(moveTime-newMoveTime);
		
		Vector3 startScale = MyTransform.localScale;
		float startTime = Time.time;
    	float elapsedTime = 0f;
    	float smoothedT = 0f;
    	
		while(smoothedT < 1f)
		{
			elapsedTime= (Time.time - startTime);
			smoothedT = (float)Cubic.EaseInOut(elapsedTime, 0, 1, newMoveTime);
			smoothedT = Mathf.Min(1f, smoothedT);
			MyTransform.localScale = Vector3.Lerp(startScale, Vector3.one*0.25f, smoothedT);
			
			yield return null;
		}
	}
	
	public bool BeingEaten(bool ignoreBusy = false)
	{
		if(ignoreBusy)
		{
			return eating;
		}
		
		return (!busy && eating);
	}
	
	public void SetEating(bool newEating)
	{
		if(!busy)
		{
			eating = newEating;
		}
	}
	
	private void DoSomeParticles()
	{
		if(myPS != null)
		{
			myPS.transform.position = FeedTransform.position;
			myPS.Play();
		}
	}
	
	void KillThisFood()
	{
		DoSomeParticles();
		if(myPS != null)
		{
			//detach particles and destroy them once they have played
			myPS.transform.parent = null;
			// The particle object is destroyed after the system's duration.
			Destroy(myPS.gameObject, myPS.duration);
		}
		if(springT != null)
		{
			Destroy(springT.gameObject);
		}
		Destroy(gameObject);
		// Destroy takes effect at frame end, so the animal can still read BiteSounds here.
		MyAnimal.AteFoodPiece(this);
	}
	
	protected override void MyTouchTest(VirtualTouch.VTouch touch)
	{
		if(busy)
		{
			return;
		}
		
		if(!MyTransform)
		{
			return;
		}
		
		TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
		
		base.MyTouchTest(touch);
	}
	
	/// <summary>
	/// Runs EatFood's arithmetic on copies, without changing state. It assumes piecesPerFrame is
	/// positive, or the loop cannot exit. For example, Pieces 0 with piecesThisFrame 1 and a
	/// 1-piece bite gives −1, so it returns true.
	/// </summary>
	public bool testFinishFood(int eatPieces)
	{
		int PiecesThisFrames = piecesThisFrame;
		PiecesThisFrames -= eatPieces;
		int finalPiece = Pieces;
		while(PiecesThisFrames <= 0)
		{
			finalPiece--;
			PiecesThisFrames += piecesPerFrame;
		}

		if(finalPiece < 0)
		{
			return true;
		}
		
		return false;
	}
	
	public bool MaxPiecesNotOne()
	{
		return MaxPieces > 1;
	}
	
	public bool EatFood(int eatPieces)
	{
		int startPiece = Pieces;
		
		piecesThisFrame-=eatPieces;
		while(piecesThisFrame <= 0)
		{
			Pieces--;
			piecesThisFrame+=piecesPerFrame;
		}
		
		SetEating(false);
		
		ActivateNewCollider();
		
		if(MySpriteAnim != null && !singleBiteOverride)
		{
			// Advances the sprite by the pieces removed, usually 0 or 1.
			MySpriteAnim.AdvanceAnimation(startPiece-Pieces);
		}
		
		DoSomeParticles();
		
		MyTransform.Rotate(0f, 0f, Random.Range(-randomRotation, randomRotation));
		
		if(useFixedAngle)
		{
			Vector3 tempEuler = MyTransform.eulerAngles;
			// Maps eulerAngles' 0–360 range to −180–180 before clamping, e.g. 350 becomes −10.
			if(tempEuler.z > 180f)
			{
				tempEuler.z -= 360f;
			}
			tempEuler.z = Mathf.Clamp(tempEuler.z, MaxRotation.x, MaxRotation.y);
			MyTransform.eulerAngles = tempEuler;
		}
		
		if(MySpriteAnim != null)
		{
			// Jitters the sprite and every collider by the same offset, so the hit area stays on
			// the art.
			Vector3 positionChange = ((Vector3)Random.insideUnitCircle)*randomOffset;
			MySpriteAnim.transform.localPosition+=positionChange;
			
			foreach(GameObject col in MyColliderCache)
			{
				col.transform.localPosition+=positionChange;
			}
		}
		
		if(Pieces < 0)
		{
			return true;
		}
		
		return false;
	}
}
