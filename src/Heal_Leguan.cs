/*
 * Runs the iguana fly minigame. Each LeguanFly reports grabs, spits and correct flies, and the
 * face animator shows Idle, shows Open while any fly is held, and shows Spit after each spit. busy
 * stays set from a spit until SpitToIdle ends and blocks grab reactions meanwhile. grabbed is
 * recomputed from all flies rather than taken from a single event. When a spit animation ends with
 * no flies left, input is blocked, a smile and sound play and the scene switches to "_Feeding".
 */
using System.Collections;
using UnityEngine;

public class Heal_Leguan : MonoBehaviour
{
	public SpriteAnimsHelper FaceAnim;	

	private GameObject animal;
	private LeguanFly[] flies;
	private int fliesAmount;
	private bool busy;
	private bool grabbed;

	private void Start ()
	{
		animal = GameObject.Find( "leguan" );
		
		flies = FindObjectsOfType( typeof( LeguanFly ) ) as LeguanFly[];
		foreach( LeguanFly fly in flies )
		{
			fly.CorrectCallback += new LeguanFly.Correct( FliesCorrect );
			fly.GrabCallback += new LeguanFly.Grab( Grab );
			fly.SpitCallback += new LeguanFly.Spit( Spit );
		}
		fliesAmount = flies.Length;
		
		FaceAnim.Play( "Idle", -1, false );
	}
	
	private void FliesCorrect( float waitDelay )
	{
		fliesAmount--;
	}

	private bool checkIfGrabbed()
	{
		foreach( LeguanFly fly in flies )
		{
			// Unity's null check is also true for destroyed objects, so removed flies are skipped.
			if (fly != null)
			{
				if( fly.isPicked )
				{
					return true;
				}
			}
		}
		return false;
	}

	private void Grab( bool newGrab )
	{
		if( busy )
		{
			return;
		}

		if( newGrab )
		{
			if( grabbed )
			{
				return;
			}
			grabbed = true;
			FaceAnim.Play( "Open", -1, false );
		}
		else
		{
			if( !grabbed )
			{
				return;
			}
			// Another fly may still be held, so the mouth closes only if no fly is picked.
			grabbed = checkIfGrabbed();
			if( !grabbed )
			{
				StopCoroutine( "OpenToIdle" );
				// Restarting by name keeps only one OpenToIdle running at a time.
				StartCoroutine( "OpenToIdle" );
			}
		}
	}
	
	private void Spit()
	{
		busy = true;
		grabbed = checkIfGrabbed();
		
		animal.animation.CrossFade( "leguanMinigameInteract", 0.2f );
		animal.animation.CrossFadeQueued( "leguanMinigameIdle", 0.3f, QueueMode.CompleteOthers );
		FaceAnim.Play( "Spit", -1, false );
		StopCoroutine( "SpitToIdle" );
		StopCoroutine( "OpenToIdle" );
		StartCoroutine( "SpitToIdle", FaceAnim.GetLengthSeconds() );
	}

	private IEnumerator FinishLeguan()
	{
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds( 0.25f );
		FaceAnim.Play( "Smile", -1, false );
		audio.Play();
		
		yield return new WaitForSeconds( FaceAnim.GetLengthSeconds() );
		yield return new WaitForSeconds( 2.0f );
		
		GUI_Controller.SwitchScene
		(
			"_Feeding", GUI_Controller.TransitionType.Stars, false, false
		);
	}

	private IEnumerator SpitToIdle( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );

		// The finish check runs only here, after a spit animation, and not in FliesCorrect.
		if( fliesAmount == 0 )
		{
			StartCoroutine( FinishLeguan() );
		}
		else
		{
			FaceAnim.Play( "SpitToIdle", -1, false );
			yield return new WaitForSeconds( FaceAnim.GetLengthSeconds() );
			busy = false;
			grabbed = checkIfGrabbed();
			if( grabbed )
			{
				FaceAnim.Play( "Open", -1, false );
			}
			else
			{
				FaceAnim.Play( "Idle", -1, false );
			}
		}
	}
	
	private IEnumerator OpenToIdle()
	{
		FaceAnim.Play( "OpenToIdle", -1, false );
		yield return new WaitForSeconds( FaceAnim.GetLengthSeconds() );
		grabbed = checkIfGrabbed();
		if( grabbed )
		{
			FaceAnim.Play( "Open", -1, false );
		}
		else
		{
			FaceAnim.Play( "Idle", -1, false );
		}
	}
}
