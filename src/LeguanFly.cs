using UnityEngine;
using System.Collections;

/// <summary>
/// A fly the player drags with a spring joint to MoveToTransform; within sizeToPick of it, the fly
/// is tweened into place and then flung away.
/// </summary>
public class LeguanFly : Touchable_Abstract {
	
	public AudioClip[] PickAudioClips;
	public AudioClip FlyAudioClip;
	public AudioClip[] CorrectAudioClips;
	public Transform MoveToTransform;
	public Vector2 TurnSpeeds;
	public Vector2 MoveSpeeds;
	public bool isMenuFly;
	
	private Collider2D flytrigger;
	private GameObject blockerGO;
	private Transform MyTransform;
	public float sizeToPick=1f;
	private AudioSource MyAudio;
	private Rigidbody2D myRB2D;
	private Transform springT;
	private SpringJoint2D mySpring;
	private bool busy;
	private SpriteAnimsHelper MyAnim;
	
	private PhysicsMaterial2D physM;
	
	[HideInInspector]
	public bool isPicked;
	
	private bool isPickedLayer;
	private float saveBounciness;
	
	public Correct CorrectCallback;
	public Grab GrabCallback;
	public Spit SpitCallback;
	public delegate void Correct(float waitTime);
	public delegate void Grab(bool released);
	public delegate void Spit();
	
	public float correctDelay=0.5f;
	public float freeDrag=6f;
	public float grabbedDrag=2f;
	
	// Use this for initialization
	private void Awake(){
		MyTransform=transform;
		myRB2D=rigidbody2D;
	}
	protected override void Start () {
		base.Start();
		if(!isMenuFly){
			Vector3 origin=Camera.main.ScreenToWorldPoint(Vector3.zero);
			// Converts sizeToPick world units into screen pixels and squares it, so the touch
			// radius matches the pick distance.
			Vector2 sizePos=Camera.main.WorldToScreenPoint(origin+Vector3.right*sizeToPick);
			TestDistSqr=sizePos.x*sizePos.x;
			flytrigger=GameObject.Find ("flytrigger").collider2D;
			blockerGO=GameObject.Find ("blocker");
		}
		TouchDepthTest=null; //OVERRIDE THE DEPTH TEST :)
		
		MyAudio=GetComponentInChildren<AudioSource>();
		MyAnim=GetComponentInChildren<SpriteAnimsHelper>();
		myRB2D.drag=freeDrag;
		MyAnim.Play("Fly");
		if(MyAudio!=null){
			MyAudio.clip=FlyAudioClip;
			MyAudio.loop=true;
			if(isMenuFly){
				MyAudio.Play();
			}else{
				MyAudio.volume=0.3f;
				// A random delay of up to one second keeps the buzzing of several flies out of
				// sync.
				MyAudio.PlayDelayed(Random.value); //So that not all flies sync
			}
		}
		
		// Each fly gets its own material copy so that changing bounciness while grabbed affects
		// only this fly.
		physM=new PhysicsMaterial2D("FlyMat");
		physM.bounciness=collider2D.sharedMaterial.bounciness; //copies definitive properties from previous material, those written on instance are ignored
		physM.friction=collider2D.sharedMaterial.friction;
		collider2D.sharedMaterial=physM;
	}
	
	
	//=====================================================
	// Code for tapping on screen
	//=====================================================
	protected override void OnTouchBegin(VirtualTouch.VTouch touch){
		if(isMenuFly){ //grabbing still enabled, though
			return;
		} else if(busy){
			return;
		}
		
		isPicked=true;
		saveBounciness=collider2D.sharedMaterial.bounciness; //cannot overwrite physicsmaterial, so we'll edit it
		collider2D.sharedMaterial.bounciness=0f;
		//create new spring (ref) spring object doesn't exist yet
		if(springT==null){
			GameObject newObj=new GameObject("springObj"); //@NOTE not destroyed!
			springT=newObj.transform;
			mySpring=newObj.AddComponent<SpringJoint2D>();
			mySpring.anchor=Vector2.zero; mySpring.connectedAnchor=Vector2.zero;
			mySpring.distance=0f;
			mySpring.dampingRatio=0.25f;
			mySpring.frequency=2.1f;
			
			newObj.rigidbody2D.isKinematic=true;
		}
		
		mySpring.connectedBody=myRB2D; //move object
		myRB2D.drag=grabbedDrag;
		
		// The blocker is switched off for one frame and turned back on by reactivateBlocker in the
		// next.
		blockerGO.SetActive(false); //OnMouseUp STOPS WORKING BEFORE THIS TIME - DEACTIVATES FIRST, so lets add another step
		StartCoroutine(reactivateBlocker());
		gameObject.layer=LayerMask.NameToLayer("PickedObjects"); //Ignores Blocker spriterenderer
		
		Vector3 pos=Camera.main.ScreenToWorldPoint(touch.position);
		// The spring target keeps the test depth so the fly is pulled only in the screen plane.
		pos.z=TestDepth;
		springT.position=pos;
		
		if(MyAudio!=null && PickAudioClips!=null && PickAudioClips.Length>0){
			MyAudio.volume=1f;
			MyAudio.clip=PickAudioClips[Random.Range(0, PickAudioClips.Length)];
			MyAudio.loop=false;
			MyAudio.Play();
		}
		
		MyAnim.Stop();
		MyAnim.SetFrame(0);
		
		if(GrabCallback!=null){
			GrabCallback(true);
		}
	}

	
	private IEnumerator reactivateBlocker(){
		yield return null;
		blockerGO.SetActive(true);
	}
	
	protected override void OnTouchMove(VirtualTouch.VTouch touch){	
		if(isMenuFly || busy){
			return;
		}
		
		Vector3 pos=Camera.main.ScreenToWorldPoint(touch.position);
		pos.z=TestDepth;
		springT.position=pos;
	}
	
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch){
		if(isMenuFly || busy){ //grabbing still enabled, though
			return;
		}
		
		collider2D.sharedMaterial.bounciness=saveBounciness;
		
		if(MyAudio!=null){
			MyAudio.volume=0.3f;
			MyAudio.clip=FlyAudioClip;
			MyAudio.loop=true;
			MyAudio.Play();
		}
		mySpring.connectedBody=null; 
		myRB2D.drag=freeDrag;	
		
		MyAnim.Play("");
		
		if(!flytrigger.OverlapPoint(MyTransform.position)){ //not above blocker anymore
			gameObject.layer=LayerMask.NameToLayer("Default"); //no blocker blocking us anymore
		}else{
			// Still over the trigger, so the fly keeps the picked layer; FixedUpdate sets it back
			// to Default once the fly is out.
			isPickedLayer=true; //activate when we're out
		}
		isPicked=false;
		
		if(GrabCallback!=null){
			GrabCallback(false);
		}
	}
	
	
	
	
	private IEnumerator MoveToGoalPos(){
		isPicked=false;
		busy=true;
		
		if(mySpring){ //release spring joint 
			mySpring.connectedBody=null;
		}
		
		myRB2D.isKinematic=true;
		
		Vector3 startMovePos=MyTransform.position;
		float startTime=Time.time;
		float elapsedTime=0f;
		float smoothedT=0f;	
		
		MyAnim.Stop();
		MyAnim.SetFrame(0);
		
		Vector3 moveToPos=MoveToTransform.position; moveToPos.z=MyTransform.position.z;
		
		if(SpitCallback!=null){
			SpitCallback();
		}
		
		// The tween to the goal takes 0.25 seconds; the clamp stops it from going past the target.
		while(smoothedT<1f){
			elapsedTime=Time.time-startTime;
			smoothedT=(float)Cubic.EaseIn(elapsedTime, 0d, 1d, 0.25d);
			smoothedT=Mathf.Min (1f, smoothedT);
			
			MyTransform.position=Vector3.Lerp(startMovePos, moveToPos, smoothedT);
			yield return null;
		}
		
		if(MyAudio!=null && CorrectAudioClips!=null && CorrectAudioClips.Length>0){
			MyAudio.volume=1f;
			MyAudio.clip=CorrectAudioClips[Random.Range(0, CorrectAudioClips.Length)];
			MyAudio.loop=false;
			MyAudio.Play();
		}
		
		float waitTime=correctDelay;
		
		if(CorrectCallback!=null){
			CorrectCallback(waitTime);
		}
		
		myRB2D.isKinematic=false;
		// After scoring, the fly ignores raycasts, falls under gravity and is pushed up and to the
		// right off the screen.
		gameObject.layer=LayerMask.NameToLayer("Ignore Raycast");
		myRB2D.drag=0f; myRB2D.angularDrag=0f;
		myRB2D.gravityScale=1f;
		myRB2D.AddForce(Vector2.up*300f+Vector2.right*500f);
		myRB2D.AddTorque(Random.Range(-15, 15));
	}
	

	
	// Update is called once per frame
	private void FixedUpdate () {
		// busy is set for good once the fly reaches the goal, so its goal check and random flight
		// stop.
		if(busy){
			return;
		}
		
		if(!isMenuFly){
			Vector3 pos=MyTransform.position;
			Vector3 goal=MoveToTransform.position;
			pos.z=goal.z; //Always on the screen's z-plane
			float sqrDist=(pos-goal).sqrMagnitude;
			
			// Distance is measured in the goal's z-plane, so depth differences never block a
			// match.
			if(sqrDist<=sizeToPick*sizeToPick){ //Correct pos!
				StartCoroutine(MoveToGoalPos());
			}
		}
		
		if(isPicked){
			return;
		}
		if(isPickedLayer && !flytrigger.OverlapPoint(MyTransform.position)){ //out now, the blocker blocks us again
			gameObject.layer=LayerMask.NameToLayer("Default");
			isPickedLayer=false;
		}
		myRB2D.AddForce(MyTransform.up*Random.Range(MoveSpeeds.x, MoveSpeeds.y));
		myRB2D.AddTorque(Random.Range(TurnSpeeds.x, TurnSpeeds.y));
	}
	
	protected override void MyTouchTest(VirtualTouch.VTouch touch){
		if(!isMenuFly){
			TestPos=Camera.main.WorldToScreenPoint(MyTransform.position);
			base.MyTouchTest(touch);
		}
	}
}
