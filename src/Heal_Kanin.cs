/*
 * Runs the rabbit patch minigame. Every Bone in the scene is hooked, and each one reported correct
 * triggers a happy face and a body interact animation before Idle resumes. Idle, Happy and the
 * final sequence share the three face animators, so callers stop the running ones by name before
 * starting another. Once the count reaches zero, input is blocked, a very-happy face and sound
 * play, then the UFO animation and sound, and the scene switches to "_Feeding".
 */
using System.Collections;
using UnityEngine;

public class Heal_Kanin : MonoBehaviour
{
	public SpriteAnimsHelper MouthAnim;
	public SpriteAnimsHelper LeftEyeAnim;
	public SpriteAnimsHelper RightEyeAnim;

	public SpriteAnimsHelper UfoAnim;
	public AudioClip UfoSound;
	public AudioClip HappySound;

	public float ufoSoundVolume = 1.0f;

	private GameObject animal;
	private Bone[] MyPatches;
	private int patchesAmount;

	private void Start ()
	{
		animal = GameObject.Find( "kanin" );
		
		MyPatches = FindObjectsOfType( typeof( Bone ) ) as Bone[];
		for( int count = 0; count < MyPatches.Length; count++ )
		{
			MyPatches[count].CorrectCallback += new Bone.Correct( FinishPatch );
		}
		patchesAmount = MyPatches.Length;
		StartCoroutine( "Idle" );
	}

	private void FinishPatch( float waitTime )
	{
		patchesAmount--;
		StopCoroutine( "Idle" );
		// Each patch restarts the happy reaction, stopping the one before; Happy itself restarts
		// Idle at the end.
		StopCoroutine( "Happy" );
		StartCoroutine( "Happy", waitTime );
		animal.animation.CrossFade( "kaninMinigameInteract", 0.2f );
		// The idle body animation is queued so it starts only after the interact animation has
		// completed.
		animal.animation.CrossFadeQueued
		(
			"kaninMinigameIdle", 0.3f, QueueMode.CompleteOthers
		);
		if ( patchesAmount <= 0 )
		{
			// With no Bone in the scene the count is zero from the start and this is never
			// reached, since it only runs from a patch callback.
			StartCoroutine( FinishPatchIEN( waitTime ) );
		}
	}

	private IEnumerator FinishPatchIEN( float waitTime )
	{
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds( waitTime );
		// Happy was started with the same waitTime and would restart Idle at its end; stopping
		// both keeps them from replacing the very-happy faces.
		StopCoroutine( "Idle" );
		StopCoroutine( "Happy" );
		
		LeftEyeAnim.Play( "VeryHappy", -1, false );
		RightEyeAnim.Play( "VeryHappy", -1, false );
		MouthAnim.Play( "VeryHappy", -1, false );
		audio.clip = HappySound;
		audio.PlayDelayed( 0.1f );
		yield return new WaitForSeconds( LeftEyeAnim.GetLengthSeconds() + 0.5f );
		
		audio.clip = UfoSound;
		audio.volume = ufoSoundVolume;
		audio.PlayDelayed( 0.175f );
		UfoAnim.Play( "Ufo", -1, false );
		yield return new WaitForSeconds( UfoAnim.GetLengthSeconds() + 1.0f );
		
		GUI_Controller.SwitchScene
		(
			"_Feeding", GUI_Controller.TransitionType.Stars, false, false
		);
	}

	private IEnumerator Idle()
	{
		while( true )
		{
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.25f, 4.0f ) );
			if( UnityEngine.Random.value < 0.5f )
			{
				LeftEyeAnim.Play( "Sniff", -1, false );
				RightEyeAnim.Play( "Sniff", -1, false );
				MouthAnim.Play( "Sniff", -1, false );
			}
			else
			{
				LeftEyeAnim.Play( "Blink", -1, false );
				RightEyeAnim.Play( "Blink", -1, false );
				MouthAnim.Play( "Blink", -1, false );
			}
		}
	}
	private IEnumerator Happy( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		LeftEyeAnim.Play( "Happy", -1, false );
		RightEyeAnim.Play( "Happy", -1, false );
		MouthAnim.Play( "Happy", -1, false );
		yield return new WaitForSeconds( LeftEyeAnim.GetLengthSeconds() + 0.75f );
		LeftEyeAnim.Play( "HappyToIdle", -1, false );
		RightEyeAnim.Play( "HappyToIdle", -1, false );
		MouthAnim.Play( "HappyToIdle", -1, false );
		yield return new WaitForSeconds( LeftEyeAnim.GetLengthSeconds() );
		StartCoroutine( "Idle" );
	}
}
