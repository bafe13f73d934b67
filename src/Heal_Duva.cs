/*
 * Runs a healing minigame. It counts down every Bone in the scene as each reports correct, and at
 * zero plays the wing animation with its sounds and then shows the bandage. When the bandage
 * reports correct, input is blocked, the finishing wing animation plays and the scene switches to
 * "_Feeding".
 */
using System.Collections;
using UnityEngine;

public class Heal_Duva : MonoBehaviour
{
	public AudioClip crackBones;
	public AudioClip wingMove;
	public ScrubObject Bandage;
	public Animation WingAnim;
	public Animation WingFinishAnim;
	public bool forceFinish;

	private Transform EyesTransform;
	private Renderer BulaRend;
	private Vector3 eyesSavePos;
	private Vector3 eyesTargPos;

	private Bone[] myBones;
	private int bonesAmount;

	private IEnumerator Start ()
	{
		myBones = FindObjectsOfType( typeof( Bone ) ) as Bone[];
		foreach( Bone myBone in myBones )
		{
			myBone.CorrectCallback += new Bone.Correct( BoneCorrect );
		}
		bonesAmount = myBones.Length;
		if( Bandage )
		{
			Bandage.CorrectCallback += new ScrubObject.Correct( BandageCorrect );
		}
		
		WingAnim.Play();
		// Playing for 0.05 s, then stopping and rewinding, leaves the wing animation at time zero
		// so WingAnimate later plays it from the start.
		yield return new WaitForSeconds( 0.05f );
		WingAnim.Stop();
		WingAnim.Rewind();

		if( forceFinish )
		{
			yield return new WaitForSeconds( 2.0f );
			WingFinishAnim.Play();
		}
	}

	private void BoneCorrect( float waitTime )
	{
		bonesAmount--;
		// With no Bone in the scene the count starts at zero and no callback ever reaches this.
		if( bonesAmount <= 0 )
		{
			StartCoroutine( WingAnimate( waitTime ) );
		}
	}

	private IEnumerator WingAnimate( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		WingAnim.Play();
		audio.clip = crackBones;
		// With a 2 s clip the crack sound plays at 0.44 s, the wing sound at 1.5 s and the bandage
		// appears at 2 s.
		audio.PlayDelayed( WingAnim.clip.length * 0.22f );
		yield return new WaitForSeconds( WingAnim.clip.length * 0.75f );
		audio.clip = wingMove;
		audio.Play();
		yield return new WaitForSeconds( WingAnim.clip.length * 0.25f );
		Bandage.gameObject.SetActive( true );
	}

	private void BandageCorrect( float waitTime )
	{
		StartCoroutine( AllIsGut( waitTime ) );
	}

	private IEnumerator AllIsGut( float waitTime )
	{
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds( waitTime );
		WingFinishAnim.Play();
		yield return new WaitForSeconds( WingFinishAnim.clip.length );
		GUI_Controller.SwitchScene
		(
			"_Feeding", GUI_Controller.TransitionType.Stars, false, false
		);
	}
}
