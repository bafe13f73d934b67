using UnityEngine;
using System.Collections;

public class ScrubObject_SpriteAnim : ScrubObject {
		
	private SpriteAnimsHelper MySpriteAnim;
	
	private int frames;
	private int startFrame;
	private float currentFrame;
	
	public Halfway HalfwayCallback;
	public delegate void Halfway(float waitTime);
	private bool wentHalfWay;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		MySpriteAnim=GetComponentInChildren<SpriteAnimsHelper>();
		MySpriteAnim.gameObject.SetActive(false);
	}



	protected override bool MoveIt(VirtualTouch.VTouch touch){
		base.MoveIt(touch);
		
		// One unit of scaled drag moves one frame forward.
		currentFrame+=moveDist;
		int frame=(int)currentFrame;
		if(frame>=frames){ //not wentAllTheWay - finished, but this way the last frame is shown
			// Shows the frame one past the last scrubbed one, startFrame + frames, as the finished
			// frame.
			MySpriteAnim.SetFrame(startFrame+frames);
			wentAllTheWay=true;
			
			
			return true;
		}else{
			MySpriteAnim.SetFrame(startFrame+frame);
			// Fires once when the frame count reaches half, e.g. frame 5 of 10.
			if(!wentHalfWay && frame>=frames/2 && HalfwayCallback!=null){
				wentHalfWay=true;
				HalfwayCallback(0f);
			}
		}
		return false;
	}
	
	
	public override void ObjectMovedIn(){
		MySpriteAnim.gameObject.SetActive(true);
		MySpriteAnim.Play("Start");
		busy=true;
		StartCoroutine(Init(MySpriteAnim.GetLengthSeconds()));
	}

	private IEnumerator Init(float waitTime){
		yield return new WaitForSeconds(waitTime);
		
		MySpriteAnim.SetAnimation("Full");
		frames=MySpriteAnim.GetLengthFrames();
		// Frames are counted from the frame the "Full" animation starts on.
		startFrame=MySpriteAnim.GetCurrentFrame();
		
		busy=false; //no "lerping" to reach the 'start position", user does it themselves somehow. no need to wait.
	}
	
}
