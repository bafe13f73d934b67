/*
 * A bug that hops and walks on a plane through the world origin, can be picked up and dragged, and
 * is scored when dropped on the jar. Movement is a chain of coroutines started by name so a touch
 * can stop them: JumpToNewPos ends by starting RunToNewPos, which starts another jump or another
 * run. While held, the bug hangs from a holder object that follows the touch and tilts with
 * sideways motion. Release inside the jar's screen box, published by Burken, runs PutBugInJar;
 * release elsewhere starts a jump that carries on the drag motion.
 */
using UnityEngine;
using System.Collections;

public class Bug : Touchable_Abstract {
	enum JumpStyle {
		Normal,
		Finger,
		Foot,
	}
	
	public AudioClip[] JumpSounds;
	public AudioClip[] JarSounds;
	public AudioClip[] CatchSounds;
	
	public float sizeToHit = 2.0f;
	
	Transform MyTransform;
	Plane GamePlane;
	int onScreenSize;
	
	Transform CamTransform;
	
	bool BugDone;
	
	SpriteAnimsHelper MyAnim;
	
	Transform[] allObjs;
	
	Vector3 startScale;
	
	AudioSource MyAudio;
	
	Vector3 prevPos = Vector3.zero;
	Vector3 saveTouchPos = Vector3.zero;
	
	Quaternion saveQRot;
	Transform holder;
	
	JumpStyle curJumpStyle;
	
	protected override void Start () {
		base.Start();
		
		MyTransform = transform;
		startScale = MyTransform.localScale;
		
		GamePlane = new Plane(Vector3.back, Vector3.zero);
		
		CamTransform = Camera.main.transform;
		
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Vector3.zero);
		// onScreenSize is sizeToHit world units in screen pixels; it sets the margins for random
		// targets, and 1.25 times it is the touch radius, so 80 pixels gives a radius of 100 and
		// TestDistSqr of 10000.
		onScreenSize = (int)Camera.main.WorldToScreenPoint(worldPos + Vector3.right * sizeToHit).x;
		
		float screenDist = onScreenSize * 1.25f;
		TestDistSqr = screenDist * screenDist;
		
		TouchDepthTest = new TouchTestDelegate(HeightTest);
		
		allObjs = GetComponentsInChildren<Transform>();
		MyAnim = GetComponentInChildren<SpriteAnimsHelper>();
		
		MyTransform.rotation = CamTransform.rotation;
		saveQRot = MyTransform.rotation;
		
		MyAudio = audio;
		if (MyAudio == null) {
			Debug.LogError("No audio for bug");	
		}
		
		curJumpStyle = JumpStyle.Foot;
		StartCoroutine("JumpToNewPos");
	}
	
	/// <summary>
	/// The first call of a drag parents the bug under the holder, 1.5 units below a point pushed
	/// 6.5 units along the camera forward; later calls only ease the holder toward the touch at
	/// rate deltaTime times 25, so the bug trails the finger.
	/// </summary>
	void MoveIt(VirtualTouch.VTouch touch, bool finalMove = false) {
		if (holder == null) {
			GameObject newHolder = new GameObject("bugholder");
			holder = newHolder.transform;
		}
		
		holder.rotation = saveQRot;
		
		if (MyTransform.parent == null) {
			Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
			newPos += CamTransform.forward * 6.5f;
			holder.position = newPos;
			
			newPos -= CamTransform.up * 1.5f;
			MyTransform.position = newPos;
			MyTransform.parent = holder;
		}
		else {
			Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
			newPos += CamTransform.forward * 6.5f;
			holder.position = Vector3.Lerp(holder.position, newPos, Time.deltaTime * 25.0f);
		}
		
		//tilt the bug
		float distX = prevPos.x - holder.position.x;
		// Rolls the holder about its own forward axis by 100 degrees per world unit of horizontal
		// movement since the last call.
		holder.Rotate(Vector3.forward * distX * 100.0f, Space.Self);
		
		// The final call keeps prevPos at the previous frame's holder position, so JumpToNewPos
		// can use that last frame's motion as the flick.
		if (finalMove) {
			return;	
		}
		
		prevPos = holder.position;
	}
	
	protected override void OnTouchBegin(VirtualTouch.VTouch touch) {
		prevPos = MyTransform.position;
		MoveIt(touch);
		
		for (int i=0; i < allObjs.Length; i++) {
			allObjs[i].gameObject.layer = LayerMask.NameToLayer("PickedObjects");
		}
		
		// Stopping by name only reaches coroutines started by name, which is why every mover here
		// is started with a string.
		StopCoroutine("JumpToNewPos");
		StopCoroutine("RunToNewPos");
		StopCoroutine("GoIdle");
		
		MyAnim.Play("Struggle");
		
		MyTransform.localScale = startScale * 1.25f;
		
		// Each sound array needs at least one clip, since an empty one leaves index 0 out of
		// range.
		MyAudio.clip = CatchSounds[Random.Range(0, CatchSounds.Length)];
		MyAudio.volume = 1.0f;
		MyAudio.Play();
	}
	
	protected override void OnTouchMove(VirtualTouch.VTouch touch) {
		MoveIt(touch);
	}
	
	protected override void OnTouchHold(VirtualTouch.VTouch touch) {
		MoveIt(touch);
	}
	
	protected override void OnTouchFinish(VirtualTouch.VTouch touch) {
		MoveIt(touch, true);
		
		MyTransform.parent = null;
		
		// BurkOnScreenSize acts as a half-extent: with position (500, 100) and size (60, 40), the
		// drop counts when x is between 440 and 560 and y between 60 and 140, borders excluded.
		if ((touch.position.x > Burken.BurkOnScreenPos.x - Burken.BurkOnScreenSize.x && touch.position.x < Burken.BurkOnScreenPos.x + Burken.BurkOnScreenSize.x) &&
			(touch.position.y > Burken.BurkOnScreenPos.y - Burken.BurkOnScreenSize.y && touch.position.y < Burken.BurkOnScreenPos.y + Burken.BurkOnScreenSize.y)) {
			
			StartCoroutine("PutBugInJar");
		}
		else {
			for (int i=0; i < allObjs.Length; i++) {
				allObjs[i].gameObject.layer = 0;
			}
			
			curJumpStyle = JumpStyle.Finger;
			StartCoroutine("JumpToNewPos");
		}
	}
	
	IEnumerator PutBugInJar() {
		// Setting BugDone first makes MyTouchTest ignore touches while the bug flies into the jar.
		BugDone = true;
		
		for (int i=0; i < allObjs.Length; i++) {
			allObjs[i].gameObject.layer = LayerMask.NameToLayer("GUIObjects");
		}
		
		MyAudio.clip = JarSounds[Random.Range(0, JarSounds.Length)];
		MyAudio.volume = 0.4f;
		MyAudio.Play();
		
		// Holds the time the jar sound ends; after the flight it becomes the time still left to
		// wait.
		float waitTime = Time.time + MyAudio.clip.length;
		
		Vector3 startMovePos = MyTransform.position;
		Vector3 endMovePos = Camera.main.ScreenToWorldPoint(new Vector3(Burken.BurkEntrance.x, Burken.BurkEntrance.y, 7.5f));
		float t = 0;
		
		Vector3 jumpStartScale = MyTransform.localScale;
		
		Quaternion rotStart = MyTransform.rotation;
		
		while (t < 1.0f) {
			// Advancing by 2.5 per second makes the flight last 0.4 seconds, arcing through
			// control points raised 2 units along the camera up.
			t = Mathf.Clamp01(t + Time.deltaTime * 2.5f);
			
			Vector3 newPos = Bezier.Bezier3D(startMovePos, startMovePos + CamTransform.up * 2.0f,
				endMovePos + CamTransform.up * 2.0f, endMovePos, t);
			MyTransform.position = newPos;
			
			MyTransform.localScale = Bezier.Bezier3D(jumpStartScale, jumpStartScale * 1.5f,
				startScale * 0.5f, startScale * 1.0f, t);
			
			MyTransform.rotation = Quaternion.Slerp(rotStart, saveQRot, t);
			
			yield return null;
		}
		
		waitTime -= Time.time;
		
		Burken.BurkAnim.PlayQueued("hundBucketShake");
		
		if (waitTime > 0.0f) {
			yield return new WaitForSeconds(waitTime);
		}
		
		// The catch is reported only after the jar sound has finished, then the holder and the bug
		// are removed.
		Heal_Dog.BugDone();
		
		Destroy(holder.gameObject);
		Destroy(gameObject);
	}
	
	protected override void MyTouchTest (VirtualTouch.VTouch touch) {
		if (!BugDone) {
			TestPos = Camera.main.WorldToScreenPoint(MyTransform.position +
				CamTransform.up * 0.5f);
			base.MyTouchTest (touch);
		}
	}
	
	IEnumerator GoIdle( float waitTime ) {
		yield return new WaitForSeconds(waitTime);
		
		MyAnim.Play("Idle");
	}
	
	IEnumerator RunToNewPos() {
		MyAnim.Play("Walk");
		
		Vector3 CamForward = CamTransform.forward;
		
		Vector3 startMovePos = MyTransform.position;
		
		int posX = Random.Range(onScreenSize, Screen.width - onScreenSize);
		int posY = Random.Range(onScreenSize, Screen.height - onScreenSize * 4);
		
		Vector3 endMovePos = Camera.main.ScreenToWorldPoint(new Vector3(posX, posY, 0));
		
		// The screen point at depth 0 is not on the game plane, so a ray along the camera forward
		// finds where it meets that plane.
		Ray ray = new Ray(endMovePos, CamForward);
		float rayDist;
		
		GamePlane.Raycast(ray, out rayDist);
		
		endMovePos += CamForward * rayDist;
		
		float runDist = (startMovePos - endMovePos).magnitude;
		
		// Run time grows with distance: 5 units gives 2 seconds, clamped between 0.5 and 3.5.
		float moveTime = Mathf.Clamp(runDist * 0.4f, 0.5f, 3.5f);
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
		// The run stops once the eased progress reaches 0.9, so the bug halts short of endMovePos.
		while (smoothedT < 0.9f) {
			elapsedTime = Time.time - startTime;
			
			smoothedT = (float)Cubic.EaseOut(elapsedTime, 0, 1, moveTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			Vector3 newPos = Vector3.Lerp(startMovePos, endMovePos, smoothedT);
			
			MyTransform.position = newPos;
			
			yield return null;
		}
		
		MyAnim.Play("Idle");
		
		// Idles for 0 to 3 whole seconds, then jumps with a 70 percent chance or runs again.
		yield return new WaitForSeconds(Random.Range(0, 4));
		
		if (Random.value > 0.3f) {
			curJumpStyle = JumpStyle.Normal;
			StartCoroutine("JumpToNewPos");
		}
		else {
			StartCoroutine("RunToNewPos");	
		}
	}
	
	IEnumerator JumpToNewPos() {
		MyAnim.Play("Jump");
		float animLength = MyAnim.GetLengthSeconds();
		
		// Returns the animation to Idle once the jump clip has played, whether or not the arc is
		// still moving.
		StartCoroutine("GoIdle", animLength);
		
		if (curJumpStyle == JumpStyle.Normal) {
			yield return new WaitForSeconds(animLength * 0.2f);	
		}
		
		//refresh the cam forward, it can change slightly with the touch movement
		Vector3 CamForward = CamTransform.forward;
		
		Vector3 startMovePos = MyTransform.position;
		
		//add the delta pos of the touch to the dest pos, to simulate flick
		Vector3 targPos = Vector3.zero;
		int posX;
		int posY;
		if (curJumpStyle == JumpStyle.Finger) {
			// A finger jump throws the bug ten times the holder's last-frame movement, then clamps
			// the target to the same margins as random targets.
			targPos = MyTransform.position + (holder.position - prevPos) * 10.0f;
			targPos = Camera.main.WorldToScreenPoint(targPos);
			
			posX = (int)Mathf.Clamp(targPos.x, onScreenSize, Screen.width - onScreenSize);
			posY = (int)Mathf.Clamp(targPos.y, onScreenSize, Screen.height - onScreenSize * 4);
		}
		else {
			posX = Random.Range(onScreenSize, Screen.width - onScreenSize);
			posY = Random.Range(onScreenSize, Screen.height - onScreenSize * 4);	
		}
		
		Vector3 endMovePos = Camera.main.ScreenToWorldPoint(new Vector3(posX, posY, 0));
		
		Ray ray = new Ray(endMovePos, CamForward);
		float rayDist;
		
		GamePlane.Raycast(ray, out rayDist);
		
		endMovePos += CamForward * rayDist;
		
		
		float jumpDist = (startMovePos - endMovePos).magnitude;
		
		// A 2-unit jump takes 0.55 seconds, halved to 0.275 for a finger throw; the clamp keeps it
		// between 0.3 and 0.8 before halving.
		float moveTime = Mathf.Clamp(jumpDist * 0.275f, 0.3f, 0.8f);
		
		if (curJumpStyle == JumpStyle.Finger) {
			moveTime *= 0.5f;
		}
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		
		Vector3 jumpStartScale = MyTransform.localScale;
		Quaternion rotStart = MyTransform.rotation;
		
		float jumpUpHeightMultiplier = 0.4f;
		if (curJumpStyle == JumpStyle.Finger) {
			jumpUpHeightMultiplier = 0.1f;	
		}
		
		
		if (curJumpStyle == JumpStyle.Normal) {
			MyAudio.clip = JumpSounds[Random.Range(0, JumpSounds.Length)];
			MyAudio.volume = 1.0f;
			MyAudio.Play();
		}
		
		// Non-Foot jumps bow 2 units toward the camera mid-arc; the Foot jump that Start begins
		// with stays on the plane.
		Vector3 jumpDepth = CamTransform.forward * -2.0f;
		if (curJumpStyle == JumpStyle.Foot) {
			jumpDepth = Vector3.zero;	
		}
		
		while (smoothedT < 1.0f) {
			elapsedTime = Time.time - startTime;
			
			smoothedT = (float)Linear.EaseNone(elapsedTime, 0, 1, moveTime);
			smoothedT = Mathf.Min(1, smoothedT);
			
			float jumpHeight = Mathf.Max(1.0f, jumpDist * jumpUpHeightMultiplier);
			
			Vector3 newPos = Bezier.Bezier3D(startMovePos, startMovePos + CamTransform.up * jumpHeight + jumpDepth,
				endMovePos + CamTransform.up * jumpHeight + jumpDepth, endMovePos, smoothedT);
			
			// Scale swells mid-jump and lands on the original scale, which also undoes the 1.25
			// pick-up enlargement.
			MyTransform.localScale = Bezier.Bezier3D(jumpStartScale,
				jumpStartScale * 1.5f, startScale * 1.5f, startScale, smoothedT);
			
			MyTransform.rotation = Quaternion.Slerp(rotStart, saveQRot, smoothedT);
			
			MyTransform.position = newPos;
			
			yield return null;
		}
		
		yield return new WaitForSeconds(Random.Range(0.5f, 4.0f));
		
		StartCoroutine("RunToNewPos");
	}
}
