/*
 * Handles touches for the guinea pig toothpaste game. A touch nudges the eyes toward the finger.
 * While dragging, the distance from ToothPaste to Mouth drives the paste particles, the brush
 * sound's target volume and pitch, the cheek offsets and the mouth squash. Update eases the real
 * volume and pitch toward those targets, and ResetStuff eases the eyes, cheeks and mouth to a rest
 * pose when a touch ends. The public isDone flag turns off brushing and makes the original pose
 * the rest pose.
 */
using System.Collections;
using UnityEngine;

public class Heal_Marsvin : Touchable_Abstract
{
	public Transform EyesTransform;
	public Transform CheekLeft;
	public Transform CheekRight;
	public Transform Mouth;
	public Transform ToothPaste;
	public Transform Face;

	[HideInInspector]
	public bool isDone;

	private Vector3 eyesRootPos;
	private Vector3 cheekLeftRootPos;
	private Vector3 cheekRightRootPos;
	private Vector3 mouthSaveScale;

	public float MouthRadius = 2.0f;
	public float brushSoundTransformSpeed = 5.0f;

	private float targVolume;
	private float targPitch;

	private float baseWidth = 640.0f;

	/// <summary>
	/// Holds the world position from the previous move event, so moveSpeed is the squared distance
	/// moved between move events.
	/// </summary>
	private Vector3 prevTouchPos = Vector3.zero;

	protected override void Start ()
	{
		base.Start();
		if( EyesTransform )
		{
			eyesRootPos = EyesTransform.position;
		}
		if( CheekLeft )
		{
			cheekLeftRootPos = CheekLeft.position;
		}
		if( CheekRight )
		{
			cheekRightRootPos = CheekRight.position;
		}
		if( Mouth )
		{
			mouthSaveScale = Mouth.localScale;
		}

		TouchPosTest = null;
		TouchDepthTest = null;

		StartCoroutine( "ResetStuff" );
	}

	private void SetEyesPos( Vector3 newPos )
	{
		newPos.z = EyesTransform.position.z;
		// Eyes move 2.5% of the way from their rest position toward the touch. With rest at (0, 0)
		// and a touch at (4, 2) they land at (0.1, 0.05) and keep their own z.
		EyesTransform.position = eyesRootPos - ( ( eyesRootPos - newPos ) * 0.025f );
	}

	protected override void OnTouchBegin( VirtualTouch.VTouch touch )
	{
		Vector3 worldPos = camera.ScreenToWorldPoint( touch.position );
		SetEyesPos( worldPos );
		StopCoroutine( "ResetStuff" );
	}

	protected override void OnTouchMove( VirtualTouch.VTouch touch )
	{
		Vector3 worldPos = camera.ScreenToWorldPoint( touch.position );
		SetEyesPos( worldPos );

		float moveSpeed = ( prevTouchPos - worldPos ).sqrMagnitude;

		Vector3 pastePos = ToothPaste.position;
		pastePos.z = Mouth.position.z;
		float mouthDist = ( pastePos - Mouth.position ).sqrMagnitude;

		if( mouthDist < MouthRadius * MouthRadius && !isDone )
		{
			ToothPaste.particleSystem.emissionRate = 20.0f;
			// With moveSpeed 0.05 the volume target is 0.5 and the pitch clamps to 0.75. Below
			// 0.01 the volume target drops to zero, so slow drags are silent.
			targVolume = Mathf.Clamp01( moveSpeed * 10.0f );
			if( targVolume < 0.1f )
			{
				targVolume = 0.0f;
			}
			targPitch = Mathf.Clamp( moveSpeed * 15.0f, 0.75f, 1.25f );
			if( !audio.isPlaying )
			{
				audio.Play();
			}
		}
		else
		{
			ToothPaste.particleSystem.emissionRate = 0.0f;
			targVolume = 0.0f;
			targPitch = 0.0f;
		}
		Vector3 newPos = cheekLeftRootPos;
		// mouthDist is squared. Values up to 5 leave the cheeks at rest, 10 gives 0.25, and 25 or
		// more gives 1, which moves the left cheek right and the right cheek left by 0.75 units
		// and squashes the mouth to 90% height.
		float pasteMoveDown = Mathf.Clamp01( ( mouthDist * 0.05f ) - 0.25f );
		if( isDone )
		{
			pasteMoveDown = 0.0f;
		}
		newPos.x = Mathf.Lerp( cheekLeftRootPos.x, cheekLeftRootPos.x + 0.75f, pasteMoveDown );
		CheekLeft.position = newPos;
		newPos = cheekRightRootPos;
		newPos.x = Mathf.Lerp( cheekRightRootPos.x, cheekRightRootPos.x - 0.75f, pasteMoveDown );
		CheekRight.position = newPos;
		prevTouchPos = worldPos;
		
		Vector3 lerpToScale = mouthSaveScale;
		lerpToScale.y *= 0.9f;
		Mouth.localScale = Vector3.Lerp( mouthSaveScale, lerpToScale, pasteMoveDown );
	}

	protected override void OnTouchFinish( VirtualTouch.VTouch touch )
	{
		StartCoroutine( "ResetStuff" );
		ToothPaste.particleSystem.emissionRate = 0.0f;
		targVolume = 0.0f;
		targPitch = 0.0f;
	}

	private IEnumerator ResetStuff()
	{
		Vector3 startMoveEyesPos = EyesTransform.position;
		Vector3 startMoveCLPos = CheekLeft.position;
		Vector3 startMoveCRPos = CheekRight.position;
		Vector3 mouthStartScale = Mouth.localScale;

		float startTime = Time.time;
		float elapsedTime = 0.0f;
		float smoothedT = 0.0f;
		while( smoothedT < 1.0f )
		{
			elapsedTime = Time.time - startTime;
			smoothedT = ( float )Cubic.EaseOut( elapsedTime, 0.0f, 1.0f, 0.15f );
			smoothedT = Mathf.Min( 1.0f, smoothedT );
			EyesTransform.position = Vector3.Lerp( startMoveEyesPos, eyesRootPos, smoothedT );
			// Before isDone the rest pose is the fully pushed cheeks and squashed mouth, the same
			// as pasteMoveDown 1; after it, the rest pose is the saved original one.
			if( isDone )
			{
				CheekLeft.position = Vector3.Lerp( startMoveCLPos, cheekLeftRootPos, smoothedT );
				CheekRight.position = Vector3.Lerp( startMoveCRPos, cheekRightRootPos, smoothedT );
			}
			else
			{
				CheekLeft.position = Vector3.Lerp( startMoveCLPos, cheekLeftRootPos + ( Vector3.right * 0.75f ), smoothedT );
				CheekRight.position = Vector3.Lerp( startMoveCRPos, cheekRightRootPos - ( Vector3.right * 0.75f ), smoothedT );
			}
			Vector3 lerpToScale = mouthSaveScale;
			if( !isDone )
			{
				lerpToScale.y *= 0.9f;
			}
			Mouth.localScale = Vector3.Lerp( mouthStartScale, lerpToScale, smoothedT );
			yield return null;
		}
	}

	private void Update()
	{
		if( targPitch < audio.pitch )
		{
			// Each frame, pitch and volume step toward their targets by brushSoundTransformSpeed
			// per second; at 5 with 0.02 s frames that is 0.1 per frame.
			audio.pitch = Mathf.Max( targPitch, audio.pitch - ( brushSoundTransformSpeed * Time.deltaTime ) );
		}
		else
		{
			audio.pitch = Mathf.Min( targPitch, audio.pitch + ( brushSoundTransformSpeed * Time.deltaTime ) );
		}

		if( targVolume < audio.volume )
		{
			audio.volume = Mathf.Max( targVolume, audio.volume - ( brushSoundTransformSpeed * Time.deltaTime ) );
		}
		else
		{
			audio.volume = Mathf.Min( targVolume, audio.volume + ( brushSoundTransformSpeed * Time.deltaTime ) );
		}
	}
}
