/*
 * Runs an egg-cracking minigame. Touches reveal cracks on egg pieces one at a time, and once
 * enough are shown the egg breaks apart and the scene changes to "_Feeding". Start collects every
 * EggPiece in the scene, orders them from top to bottom and works out how many reveals are needed.
 * OnTouchBegin and EnableCrack count that number down. FinishSnake then plays a timed break-up
 * sequence, blocking further touches through busy and VirtualTouch.inputBusy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Heal_Snakey : Touchable_Abstract
{
 	public BoxCollider2D LeftWall;
	public BoxCollider2D RightWall;
	
	public AudioClip[] crackSound;
	public AudioClip eggCrashSound;
	public AudioClip whistleSound;
	
	public AudioSource EggCrashSource;
	
	public GameObject wholeEgg;
	public GameObject PushAwayObj;
	
	public ParticleSystem crackParticles;
	
	public SpriteAnimsHelper[] OrmSprites;
	
	public int PiecesLeftForFinish;
	
	EggPiece[] eggPieces;
	int eggPiecesAmount;
	
	bool busy;
	
	List<EggPiece> EggList = new List<EggPiece>(30);
	
	new AudioSource audio;
	
	protected override void Start()
 	{
		base.Start();
		
		TouchPosTest = null;
		TouchDepthTest = null;
		
		audio = base.audio;
		
		eggPieces = FindObjectsOfType(typeof(EggPiece)) as EggPiece[];
		EggList.AddRange(eggPieces);
		// Sorts by descending world y, so index 0 is the highest piece and any fallback search in
		// OnTouchBegin reveals the highest hidden piece first.
		EggList.Sort((x,y) => { return y.transform.position.y.CompareTo(x.transform.position.y); });
		eggPieces = EggList.ToArray();
		EggList.Clear();
		
		// Counts the reveals needed before finishing; for example, 12 pieces with
		// PiecesLeftForFinish 2 gives 10, and the last two hidden pieces are only shown by
		// FinishSnake.
		eggPiecesAmount = eggPieces.Length - PiecesLeftForFinish;
		
		if(LeftWall && RightWall)
		{
			Vector3 pos = LeftWall.transform.position;
			// Moves the left wall so its right face sits exactly on the screen's left edge: the
			// edge's world x minus half the collider width.
			pos.x = Camera.main.ScreenToWorldPoint(Vector3.zero).x - LeftWall.size.x * 0.5f;
			LeftWall.transform.position = pos;
			
			pos = RightWall.transform.position;
			// Only the x of the screen point (width, width, width) is used, so this places the
			// right wall's left face on the screen's right edge.
			pos.x = Camera.main.ScreenToWorldPoint(Vector3.one * Screen.width).x + RightWall.size.x * 0.5f;
			RightWall.transform.position = pos;
		}
	}
	
 	private void EnableCrack(EggPiece thisCrack)
	{
		if (audio != null)
		{
			audio.clip = crackSound[Random.Range(0,crackSound.Length)];
			audio.Play();
		}
		
		thisCrack.MyMR.enabled = true;
		thisCrack.MyPS.Play();
		
		eggPiecesAmount--;
		// FinishSnake sets busy before its first yield, so no later touch can reach this countdown
		// and start it a second time.
		if (eggPiecesAmount <= 0)
		{
			StartCoroutine(FinishSnake());
		}
	}
	
	protected override void OnTouchBegin (VirtualTouch.VTouch touch)
	{
		if(busy) return;
		
		Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
		
		for (int i = 0; i < eggPieces.Length; i++)
		{
			// Only the first piece under the touch is handled. Touching a hidden piece reveals it;
			// touching an already revealed one reveals the first hidden piece in sorted order
			// instead.
			if(eggPieces[i].myCollider.OverlapPoint(touchPos))
			{
				if(eggPieces[i].MyMR.enabled)
				{
					for (int n = 0; n < eggPieces.Length; n++)
					{
						if(eggPieces[n].MyMR.enabled == false)
						{
							EnableCrack(eggPieces[n]);
							break;
						}
					}
				}
				else
				{
					EnableCrack(eggPieces[i]);
				}
				break;
			}
		}
	}
	
	IEnumerator FinishSnake()
	{
		VirtualTouch.inputBusy = true;
		
		busy = true;
		
		for (int i = 0; i < eggPieces.Length; i++)
		{
			eggPieces[i].MyMR.enabled = true;
		}
		
		if(wholeEgg != null) wholeEgg.SetActive(false);
		
		yield return new WaitForSeconds(0.25f);
		
		float randomRotate = 10f;
		// Narrows the random tilt range linearly down the sorted list; with 10 pieces, the top
		// piece gets up to ±10 degrees and the bottom piece up to ±1.
		float reduce = randomRotate / eggPieces.Length;
		
		for (int i = 0; i < eggPieces.Length; i++)
		{
			eggPieces[i].transform.parent = null;
			eggPieces[i].transform.Rotate(0f,0f, Random.Range(-randomRotate,randomRotate));
			randomRotate -= reduce;
		}
		
		if (audio != null)
		{
			audio.clip = crackSound[Random.Range(0,crackSound.Length)];
			audio.Play();
		}
		
		if(crackParticles) crackParticles.Play();
		
		yield return new WaitForSeconds(0.5f);
		
		if(EggCrashSource != null)
		{	
			EggCrashSource.Play();
		}
		
		for (int i = 0; i < eggPieces.Length; i++)
		{
			// Making the bodies non-kinematic hands the pieces to 2D physics, with the walls
			// placed in Start standing at the screen edges.
			eggPieces[i].MyRB2D.isKinematic = false;
		}
		
		yield return new WaitForSeconds(1f);
		
		if (audio != null)
		{
			audio.clip = whistleSound;
			audio.Play();
		}
		
		foreach (SpriteAnimsHelper sprite in OrmSprites)
		{
			sprite.Play(string.Empty, -1, false);
		}
		
		yield return new WaitForSeconds(1f);
		
		PushAwayObj.SetActive(false);
		
		yield return new WaitForSeconds(1.5f);
		
		GUI_Controller.SwitchScene("_Feeding", GUI_Controller.TransitionType.Stars, false, false);
	}
}
