/*
 * Squeezes a toothpaste tube the first time the button is touched. It swaps in the squeezed mesh,
 * plays the sound, and detaches and plays the tube's sprite animation. After that animation plus
 * 1.25 seconds, it destroys the tube, shows the interactive toothbrush, and destroys itself.
 * Releasing the button plays AwayAudioClip after awayAudioDelay.
 */
using UnityEngine;
using System.Collections;

public class ToothPasteButton : GUI_Button_Abstract
{
	public GameObject interactiveToothbrush;
	public Transform GUIToothBrush;
	
	public Mesh SqueezedMesh;
	public MeshFilter ToothPasteMF;
	
	public AudioClip AwayAudioClip;
	public float awayAudioDelay;
	
	SpriteAnimsHelper MySpriteAnim;
	
	bool busy = false;
	
	protected override void Start ()
	{
		base.Start();
		
		MySpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
		
		if(!MySpriteAnim)
		{
			Debug.LogError("No toothpaste!");
		}
	}
	
	protected override void NotifyTouchBegin ()
	{
		if(busy)
			return;
		
		// busy is never cleared, so the squeeze runs once.
		busy = true;
		
		if(ToothPasteMF)
		{
			ToothPasteMF.mesh = SqueezedMesh;
		}
		
		if(audio != null)
		{
			audio.Play();
		}
		
		// Unparented and reset to identity so the tube animates upright, whatever the button's
		// transform is.
		MySpriteAnim.transform.parent = null;
		MySpriteAnim.transform.rotation = Quaternion.identity;
		MySpriteAnim.Play("Toothpaste");
		
		StartCoroutine(KillToothPasteTube(MySpriteAnim.GetLengthSeconds()));
	}
	
	IEnumerator KillToothPasteTube(float waitTime)
	{

		yield return new WaitForSeconds(waitTime + 1.25f);
		
		Destroy(MySpriteAnim.gameObject);
		
		interactiveToothbrush.SetActive(true);
		// Converts the GUI brush's position to screen space with the GUI camera, then back into
		// the main camera's world space, with a fixed depth of -2.5.
		Vector3 pos = GUIcam.WorldToScreenPoint(GUIToothBrush.position);
		pos = Camera.main.ScreenToWorldPoint(pos);
		pos.z = -2.5f;
		interactiveToothbrush.transform.position = pos;
		
		Destroy(gameObject);
	}
	
	protected override void NotifyTouchFinish ()
	{
		StartCoroutine(AwaySoundDelayed(awayAudioDelay));
	}
	
	IEnumerator AwaySoundDelayed(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		MyAudio.clip = AwayAudioClip;
		MyAudio.Play();
	}
	
	void LateUpdate()
	{
		UpdateScreenPosFromWorld();
	}
}
