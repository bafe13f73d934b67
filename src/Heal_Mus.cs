/*
 * Runs the mouse bubble game. It counts every Bubble in the scene and plays a random hit clip as
 * each reports correct. Each touch that starts while not busy plays a miss sound and a particle
 * burst at the touch point. When the last bubble is hit, input is blocked, an eating sound plays,
 * then ostAnim with OstClip, and the scene switches to "_Feeding".
 */
using System.Collections;
using UnityEngine;

public class Heal_Mus : Touchable_Abstract
{
	public ParticleSystem missPS;

	public Animation ostAnim;
	public AudioClip MissBubbleClip;
	public AudioClip[] HitBubbleClips;
	public AudioClip OstClip;
	public AudioClip EatCrisp;

	public float hitSize = 3.5f;

	private Bubble[] bubbles;
	private int bubblesAmount;
	private bool busy;

	private AudioSource MyAudio;

	protected override void Start()
	{
		base.Start();
		Vector3 center = Camera.main.ScreenToWorldPoint( Vector3.zero );
		// Converts hitSize world units into a screen distance from the screen origin; if that
		// comes to 120 pixels, TestDistSqr is 14400.
		float bubSize = Camera.main.WorldToScreenPoint( center + ( Vector3.right * hitSize ) ).x;
		TestDistSqr = bubSize * bubSize;

		MyAudio = audio;

		bubbles = FindObjectsOfType( typeof( Bubble ) ) as Bubble[];
		foreach( Bubble bubble in bubbles )
		{
			bubble.CorrectCallback += new Bubble.Correct( BubblesCorrect );
		}
		
		bubblesAmount = bubbles.Length;
	}
	
	private void BubblesCorrect( float waitDelay )
	{
		bubblesAmount--;
		
		// Random.Range with ints excludes the upper bound, so any clip index can be picked.
		MyAudio.clip = HitBubbleClips[ Random.Range( 0, HitBubbleClips.Length ) ];
		MyAudio.Play();
		
		if( bubblesAmount <= 0 )
		{
			StartCoroutine( FinishMouse() );
		}
	}

	protected override void OnTouchBegin ( VirtualTouch.VTouch touch )
	{
		if( busy )
		{
			return;
		}
		
		if( MyAudio != null )
		{
			MyAudio.clip = MissBubbleClip;
			MyAudio.Play();
		}
		Vector3 pos = Camera.main.ScreenToWorldPoint( touch.position );
		pos.z = -1.0f;
		
		if( missPS )
		{
			missPS.transform.position = pos;
			missPS.Play();
		}
	}

	private IEnumerator FinishMouse()
	{
		VirtualTouch.inputBusy = true;
		busy = true;
		yield return new WaitForSeconds( 0.5f );
		
		if( MyAudio != null )
		{
			MyAudio.clip = EatCrisp;
			MyAudio.Play();
		}
		
		yield return new WaitForSeconds( 0.5f );
		float waitTime = 1.0f;
		
		if( ostAnim )
		{
			ostAnim.Play();
			waitTime = ostAnim.clip.length;
		}
		
		if( MyAudio != null )
		{
			MyAudio.clip = OstClip;
			// OstClip starts 0.25 s before ostAnim ends, and the scene switch follows 1 s after
			// the animation ends.
			MyAudio.PlayDelayed( waitTime - 0.25f );
		}
		
		yield return new WaitForSeconds( waitTime + 1.0f );
		
		GUI_Controller.SwitchScene
		(
			"_Feeding", GUI_Controller.TransitionType.Stars, false, false
		);
	}
}
