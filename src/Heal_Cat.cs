/*
 * Runs the cat scene as a chain of callbacks. Finishing the cotton shows the flask, the wound's
 * completion makes the flask finish, and the flask's completion shows the patch. Finishing the
 * patch plays the happy face, car horn and patch animation, then switches to the "_Feeding" scene.
 * The eye and whisker animations loop Blink until the wound is first hit, then play Angry.
 */
using UnityEngine;
using System.Collections;

public class Heal_Cat : MonoBehaviour
{
	public DragDropObject patch;
	public SpriteAnimsHelper patchAnim;
	public SpriteAnimsHelper EyeAnim;
	public SpriteAnimsHelper WhiskersAnim;
	public Cotton cottonPiece;
	public FlaskNew flask;
	public Wound wound;
	
	//others
	public AudioClip CarHorn;
	public float carHornDelay;
	public float carHornVolume = 1;
	
	void Start()
	{
		cottonPiece.CorrectCallback += FinishCotton;
		patch.CorrectCallback += FinishPatch;
		wound.CorrectCallback += FinishWound;
		wound.FirstHitCallback += WoundFirstHit;
		flask.CorrectCallback += FinishFlask;
		
		StartCoroutine("Blink");
	}
	
	void FinishCotton(float waitTime)
	{
		StartCoroutine(FinishCottonIEN(waitTime));
	}
	IEnumerator FinishCottonIEN(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Waits the given delay, then as long as FinishThis reports for the cotton's own finish.
		yield return new WaitForSeconds(cottonPiece.FinishThis());
		flask.gameObject.SetActive(true);
	}
	
	void WoundFirstHit()
	{
		StopCoroutine("Blink");
		StartCoroutine("Angry");
	}
	bool FinishWound()
	{
		flask.FinishThis();
		return false;
	}
	
	void FinishFlask(float waitTime)
	{
		StartCoroutine(FinishFlaskIEN(waitTime));
	}
	IEnumerator FinishFlaskIEN(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		patch.gameObject.SetActive(true);
	}
	
	void FinishPatch(float waitTime)
	{
		StartCoroutine(FinishPatchIEN(waitTime));
	}
	IEnumerator FinishPatchIEN(float waitTime)
	{
		// Blocks input for the rest of the scene.
		VirtualTouch.inputBusy = true;
		
		StopCoroutine("Angry");
		StartCoroutine("Happy");
		
		patch.FinishThis();
		audio.Stop();
		audio.clip = CarHorn;
		audio.volume = carHornVolume;
		audio.PlayDelayed(carHornDelay);
		patchAnim.gameObject.SetActive(true);
		patchAnim.Play("Patch");
		yield return new WaitForSeconds(patchAnim.GetLengthSeconds() + 1f);
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars);
	}
	
	IEnumerator Blink()
	{
		while(true)
		{
			// Blinks at random gaps of 0 to 4 s until it is stopped by name.
			yield return new WaitForSeconds(Random.Range(0f, 4f));
			EyeAnim.Play("Blink");
			WhiskersAnim.Play("Blink");
		}
	}
	
	IEnumerator Angry()
	{
		EyeAnim.Play("Angry0");
		WhiskersAnim.Play("Angry0");
		yield return new WaitForSeconds(0.35f);
		audio.Play();
		// The sound starts 0.35 s into Angry0, so only the rest of that clip is waited; a 1 s clip
		// waits another 0.65 s.
		yield return new WaitForSeconds(EyeAnim.GetLengthSeconds() - 0.35f);
		EyeAnim.Play("Angry1");
		WhiskersAnim.Play("Angry1");
		yield return new WaitForSeconds(EyeAnim.GetLengthSeconds());
		EyeAnim.Play("Angry2");
		WhiskersAnim.Play("Angry2");
	}
	IEnumerator Happy()
	{
		EyeAnim.Play("Happy0");
		WhiskersAnim.Play("Happy0");
		yield return new WaitForSeconds(EyeAnim.GetLengthSeconds());
		EyeAnim.Play("Happy1");
		WhiskersAnim.Play("Happy1");
	}
}
