/*
 * Drives the frog's face during the cream minigame. Idle croaks and random blinks run as
 * coroutines started by name, so they can be stopped by name; grabbing the cream switches to happy
 * faces and releasing it goes back to annoyed. SetCallBacks must run after Start, because it hooks
 * the cream's callbacks to the instance stored there. Finishing the cream blocks input, plays the
 * final animations and sound, and then switches to "_Feeding".
 */
using System.Collections;
using UnityEngine;

public class Heal_Grodilainen : MonoBehaviour
{
	public SpriteAnimsHelper mouthAnim;
	public Animation stomachAnim;
	public Animation eyesAnim;
	public AudioClip croakFinal;
	public AudioClip croakSmall;

	private static Heal_Grodilainen grodilainen;

	private void Start ()
	{
		grodilainen = this;
		StartCoroutine( "Idle", 0 );
		// An empty start animation makes Blink skip its opening clip and go straight to the random
		// loop.
		StartCoroutine( "Blink", string.Empty );
	}
	
	public static void SetCallBacks( FrogCream Cream )
	{
		Cream.CorrectCallback += new FrogCream.Correct( grodilainen.FinishCream );
		Cream.GrabCallback += new FrogCream.Grab( grodilainen.GrabCream );
	}

	private void FinishCream( float waitTime )
	{
		StartCoroutine( FinishCreamIE( waitTime ) );
	}

	private IEnumerator FinishCreamIE( float waitTime )
	{
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds( waitTime );
		StopCoroutine( "Idle" );
		StopCoroutine( "Blink" );
		mouthAnim.Play( "VeryHappy", -1, false );
		eyesAnim.Play( "BlinkSatisfactionTOBlinkOpen" );
		audio.clip = croakFinal;
		audio.Play();
		// The switch waits for the longest of the eye clip, mouth clip and croak. With 1.0, 1.5
		// and 2.0 s it waits 0.2 s and then 1.8 s, so the switch comes 2.0 s after the final
		// animations start.
		waitTime = Mathf.Max
		(
			eyesAnim.clip.length,
			mouthAnim.GetLengthSeconds(),
			croakFinal.length
		);
		yield return new WaitForSeconds( 0.2f );
		stomachAnim.gameObject.SetActive( true );
		Destroy( stomachAnim.gameObject, stomachAnim.clip.length );
		yield return new WaitForSeconds( waitTime - 0.2f );
		GUI_Controller.SwitchScene
		(
			"_Feeding", GUI_Controller.TransitionType.Stars, false, false
		);
	}

	private IEnumerator Blink( string startAnim = "" )
	{
		if( startAnim != string.Empty )
		{
			eyesAnim.Play( startAnim );
			yield return new WaitForSeconds( eyesAnim.clip.length );
		}
		while( true )
		{
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.5f, 4.0f ) );
			// isGrabbed, set by GrabCream, picks the satisfied blink or the open blink on each
			// pass of the loop.
			if( isGrabbed )
			{
				eyesAnim.Play( "BlinkSatisfaction" );
			}
			else
			{
				eyesAnim.Play( "BlinkOpen" );
			}
		}
	}

	private IEnumerator Idle( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		mouthAnim.Play( "Annoyed", -1, false );
		audio.clip = croakSmall;
		audio.PlayDelayed( 0.333f );
		while( true )
		{
			yield return new WaitForSeconds( UnityEngine.Random.Range( 5.0f, 12.0f ) );
			mouthAnim.Play( "Annoyed", -1, false );
			audio.clip = croakSmall;
			audio.PlayDelayed( 0.333f );
		}
	}

	private bool isGrabbed;
	private void GrabCream( bool newGrabbed )
	{
		isGrabbed = newGrabbed;
		if( isGrabbed )
		{
			StopCoroutine( "Idle" );
			mouthAnim.Play( "Happy", -1, false );
			StopCoroutine( "Blink" );
			StartCoroutine( "Blink", "BlinkOpenTOBlinkSatisfaction" );
		}
		else
		{
			mouthAnim.Play( "HappyToAnnoyed", -1, false );
			StartCoroutine( "Idle", mouthAnim.GetLengthSeconds() );
			StopCoroutine( "Blink" );
			StartCoroutine( "Blink", "BlinkSatisfactionTOBlinkOpen" );
		}
	}
}
