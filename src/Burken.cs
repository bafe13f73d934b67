/*
 * The jar that caught bugs are dropped into. Start publishes its screen box, its entrance point in
 * screen space and its Animation through static fields read by Bug, then plays the default clip
 * for only 0.05 seconds.
 */
using UnityEngine;
using System.Collections;

public class Burken : GUI_Element {
	
	public Transform BugEnterPos;
	
	public Animation StickerAnim;
	
	public string FinishAnimName;
	
	public AudioClip OpenClip;
	
	public static Vector2 BurkOnScreenPos;
	public static Vector2 BurkOnScreenSize;
	
	public static Vector3 BurkEntrance;
	
	public static Animation BurkAnim;
	
	protected override void Start () {
		base.Start();
		
		BurkOnScreenPos = TestPos = onScreenPos;
		BurkOnScreenSize = TestSize = onScreenSize;
		TouchPosTest = new TouchTestDelegate(BoxTest);
		
		BurkEntrance = GUIcam.WorldToScreenPoint(BugEnterPos.position);
		
		BurkAnim = animation;
		
		StartCoroutine(OpenJar());
	}
	
	IEnumerator OpenJar() {
		animation.Play();
		yield return new WaitForSeconds(0.05f);
		animation.Stop();
	}
	
	public void OpenSound() {
		if (audio) {
			audio.clip = OpenClip;
			audio.Play();
		}
	}
	
	public IEnumerator AnimateFinishBurk() {
		// Sticker runs alongside: it plays the finish clip and activates the sticker object when
		// that clip ends.
		StartCoroutine(Sticker());
		
		// Waits for the jar's finish clip, the sticker clip and an extra second.
		yield return new WaitForSeconds(animation[FinishAnimName].length + StickerAnim.clip.length + 1.0f);
	}
	
	IEnumerator Sticker() {
		animation.Play(FinishAnimName);
		yield return new WaitForSeconds(animation[FinishAnimName].length);
		
		StickerAnim.gameObject.SetActive(true);
	}
}
