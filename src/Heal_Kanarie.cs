/*
 * Steps the canary through two treatments. When the ice bag reports correct, the dizzy face is
 * replaced by icebag faces and blinking, BulaAnim and PrickAnim play, the ice bag is finished and
 * the band-aid is shown. Halfway through the band-aid the face looks up and blinks in that pose.
 * When the band-aid is correct, input is blocked, the finish faces and sound play and the scene
 * switches to "_Feeding".
 */
using System.Collections;
using UnityEngine;

public class Heal_Kanarie : MonoBehaviour
{
	public DragDropObject IceBag;
	public ScrubObject_SpriteAnim BandAid;
	public SpriteAnimsHelper EyesAnim;
	public SpriteAnimsHelper MouthAnim;
	public GameObject DizzyEyes;
	public Animation BodySwayAnim;
	public Animation BulaAnim;
	public Animation PrickAnim;

	private Transform EyesTransform;
	private Renderer BulaRend;
	private Vector3 eyesSavePos;
	private Vector3 eyesTargPos;

	private void Start ()
	{
		if( EyesAnim )
		{
			EyesTransform = EyesAnim.transform;
			eyesSavePos = EyesTransform.position;
		}
		if( MouthAnim )
		{
			MouthAnim.Play( "Dizzy", -1, false );
		}
		if( IceBag )
		{
			IceBag.CorrectCallback += new DragDropObject.Correct( IceBagCorrect );
		}
		if( BandAid )
		{
			BandAid.CorrectCallback += new ScrubObject.Correct( BandAidCorrect );
			BandAid.HalfwayCallback += new ScrubObject_SpriteAnim.Halfway( BandAidHalfway );
		}
	}

	private void IceBagCorrect( float waitTime )
	{
		StartCoroutine( IceBagCorrectIEN( waitTime ) );
	}

	private IEnumerator IceBagCorrectIEN( float waitTime )
	{
		DizzyEyes.gameObject.SetActive( false );
		BodySwayAnim.CrossFade( "BodyStill", 0.75f );
		EyesAnim.gameObject.SetActive( true );
		EyesAnim.Play( "Icebag", -1, false );
		MouthAnim.Play( "Icebag", -1, false );
		// Started by name so BandAidHalfwayIEN can stop it; blinking begins once the icebag eye
		// clip has played.
		StartCoroutine( "Blink", EyesAnim.GetLengthSeconds() );
		// Parenting the ice bag under BulaAnim's transform makes it move with that animation.
		IceBag.transform.parent = BulaAnim.transform;
		yield return new WaitForSeconds( 0.2f );
		audio.Play();
		// Subtracting the 0.2 s already waited keeps the total delay before BulaAnim at waitTime,
		// as long as waitTime is at least 0.2 s.
		yield return new WaitForSeconds( waitTime - 0.2f );
		BulaAnim.Play();
		PrickAnim.Play();
		StartCoroutine( FinishBula( BulaAnim.clip.length + 1.0f ) );
	}

	private void BandAidHalfway( float waitTime )
	{
		StartCoroutine( BandAidHalfwayIEN( waitTime ) );
	}

	private IEnumerator BandAidHalfwayIEN( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		StopCoroutine( "Blink" );
		EyesAnim.Play( "LookUp", -1, false );
		MouthAnim.Play( "LookUp", -1, false );
		yield return new WaitForSeconds( EyesAnim.GetLengthSeconds() );
		StartCoroutine( "BlinkLookUp", 0 );
	}

	private IEnumerator BlinkLookUp( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		while( true )
		{
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.5f, 3.0f ) );
			EyesAnim.Play( "BlinkLookUp", -1, false );
		}
	}

	private void BandAidCorrect( float waitTime )
	{
		StartCoroutine( BandAidCorrectIEN( waitTime ) );
	}
	private IEnumerator BandAidCorrectIEN( float waitTime )
	{
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds( waitTime );
		// Stopping the look-up blinking keeps it from replacing the Finish eye animation.
		StopCoroutine( "BlinkLookUp" );
		EyesAnim.Play( "Finish", -1, false );
		MouthAnim.Play( "Finish", -1, false );
		yield return new WaitForSeconds( 0.5f );
		audio.Play();
		yield return new WaitForSeconds( 1.0f );
		GUI_Controller.SwitchScene
		(
			 "_Feeding", GUI_Controller.TransitionType.Stars, false, false
		);
	}

	private IEnumerator FinishBula( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		
		// FinishThis returns how long the ice bag needs to finish, and the band-aid appears only
		// after that time.
		waitTime = IceBag.FinishThis();
		
		yield return new WaitForSeconds( waitTime );
		BandAid.gameObject.SetActive( true );
	}

	private IEnumerator Blink( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		while( true )
		{
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.0f, 2.5f ) );
			EyesAnim.Play( "Blink", -1, false );
		}
	}
}
