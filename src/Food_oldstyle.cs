/*
 * A draggable food item that is eaten in pieces. Start records its home pose and scale, sets the
 * touch radius from rangeToHitFood, and takes the piece count from the sprite animation's frame
 * count. While dragged, it follows the finger and shrinks as it nears FeedTransform; on release it
 * arcs back home. Each EatFood call spawns crumbs, jitters the item, advances the sprite frame,
 * and destroys the food when no pieces remain.
 */
using UnityEngine;
using System.Collections;

public class Food_oldstyle : Touchable_Abstract {
	public float rangeToHitFood = 1.0f;
	public int piecesPerFrame = 1;
	public float randomRotation = 20.0f;
	public float randomOffset = 0.1f;
	
	public Color[] ParticleColors;
	
	/// <summary>
	/// FeedTransform is not assigned here and must be set before a drag or an EatFood call, since
	/// both read it.
	/// </summary>
	[HideInInspector] public Transform MyTransform;
	[HideInInspector] public Transform FeedTransform;
	[HideInInspector] public bool foodGrabbed = false;

	// Sprite Pieces
	private int Pieces;
	private int MaxPieces;
	private int piecesThisFrame;
	
	private Vector3 saveHomePos;
	private Vector3 saveHomeScale;

	/// <summary>
	/// Local offset of the sprite child at start. MoveFoodToPlate restores it after EatFood has
	/// jittered the sprite; it stays zero when the sprite sits on this object.
	/// </summary>
	private Vector3 saveLocPos = Vector3.zero;
	private SpriteAnimsHelper MySpriteAnim;
	private ParticleSystem myPS;
		
	private Quaternion saveRot;
	
	protected override void Start () {
		base.Start ();
		MyTransform = transform;
		saveRot = MyTransform.rotation;
		MySpriteAnim = GetComponentInChildren<SpriteAnimsHelper>();
		if (MySpriteAnim != null)
		{
			if (MySpriteAnim.transform != MyTransform)
				saveLocPos = MySpriteAnim.transform.localPosition;
		}
		saveHomePos = MyTransform.position;
		saveHomeScale = MyTransform.localScale;
		
		Vector3 screenZero = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenRight  = Camera.main.WorldToScreenPoint(screenZero + (Vector3.right * rangeToHitFood));
		// Same pixel-width conversion as in Bone.Start: rangeToHitFood world units are projected
		// to screen x and squared.
		TestDistSqr  = screenRight.x * screenRight.x; // square to remove the need to use Sqrt
	
		if (MySpriteAnim)
		{
			MaxPieces = Pieces = MySpriteAnim.GetLengthFrames("");
		}
		piecesThisFrame = piecesPerFrame;
		
		myPS = GetComponentInChildren<ParticleSystem>();
	}
	
	
    protected override void OnTouchBegin(VirtualTouch.VTouch touch)
    {
		// Adding forward*2 sets the screen point's z to 2, which places the food 2 world units in
		// front of the camera.
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position + Vector3.forward * 2.0f);
		MoveIt(newPos);
		foodGrabbed = true;
		StopCoroutine ("MoveFoodToPlate");
	}

    protected override void OnTouchMove(VirtualTouch.VTouch touch)
    {
		Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position + Vector3.forward * 2.0f);
		MoveIt(newPos);
	}
	
	/// <summary>
	/// Scale depends on the x-y distance d to FeedTransform: t = d*0.35, clamped to 0.25..1, lerps
	/// from 0.75 toward the home scale. At d=1, t is 0.35. From about 2.86 units out the food is
	/// full size, and within about 0.71 units t stays at 0.25.
	/// </summary>
	private void MoveIt(Vector3 pos)
	{
		MyTransform.position = pos;
		Vector3 testDist = FeedTransform.position;
		testDist.z = MyTransform.position.z;
		float t = Mathf.Clamp((MyTransform.position - testDist).magnitude * 0.35f , 0.25f, 1.0f);
		MyTransform.localScale = Vector3.Lerp(Vector3.one * 0.75f, saveHomeScale, t);
	}

    protected override void OnTouchFinish(VirtualTouch.VTouch touch)
    {
		foodGrabbed = false;
		StartCoroutine ("MoveFoodToPlate");
	}
	
	/// <summary>
	/// Flies home along a cubic Bezier whose control points sit 2 units above the start and home
	/// positions, so the path arcs upward. t rises by 2.5 per second, about 0.4 seconds in all,
	/// while scale, rotation and sprite offset also blend back.
	/// </summary>
	private IEnumerator MoveFoodToPlate()
	{
		Vector3 startMovePos = MyTransform.position;
		Vector3 startLocalPos = Vector3.zero;
		if (MySpriteAnim != null)
		{
			if (MySpriteAnim.transform != MyTransform)
				startLocalPos = MySpriteAnim.transform.localPosition;
		}
		
		Quaternion startRot = MyTransform.rotation;
		
		float t = 0.0f;
		Vector3 startScale = MyTransform.localScale;
		while (t < 1.0f)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * 2.5f);
			Vector3 newPos = Bezier.Bezier3D(startMovePos, startMovePos + Vector3.up * 2.0f, saveHomePos  + Vector3.up * 2.0f, saveHomePos,t);
			MyTransform.position = newPos;
			MyTransform.localScale = Vector3.Lerp(startScale, saveHomeScale, t);
			if (MySpriteAnim != null)
			{
				if (MySpriteAnim.transform != MyTransform)
					MySpriteAnim.transform.localPosition = Vector3.Lerp(startLocalPos, saveLocPos, t);
			}
			MyTransform.rotation = Quaternion.Lerp(startRot, saveRot, t);
			yield return null;
		}
	}
	
    protected override void MyTouchTest(VirtualTouch.VTouch touch)
    {
		TestPos =  Camera.main.WorldToScreenPoint(MyTransform.position);
        base.MyTouchTest(touch);
	}
	
	/// <summary>
	/// Emits one crumb per remaining piece at FeedTransform, then counts bites. piecesThisFrame
	/// drops by eatPieces; each time it reaches zero or below, one piece is removed and
	/// piecesPerFrame is added back. With piecesPerFrame 3 and 3 left, eating 4 gives -1, which
	/// removes one piece and leaves 2. Without a sprite animation Pieces starts at 0, so the first
	/// call destroys the food and returns true.
	/// </summary>
	public bool EatFood (int eatPieces)
	{
		if (myPS != null)
		{
			myPS.transform.position = FeedTransform.position;
			for (int i = 0; i < Pieces; i ++)
			{
				if (ParticleColors != null && ParticleColors.Length > 0)
				{
					myPS.startColor = ParticleColors[Random.Range(0, ParticleColors.Length)];
				}				
				myPS.Emit(1);
			}
		}

		MyTransform.Rotate(0.0f, 0.0f, Random.Range(-randomRotation, randomRotation));
		if (MySpriteAnim != null)
		{
			if (MySpriteAnim.transform != MyTransform)
				MySpriteAnim.transform.localPosition += (Vector3)Random.insideUnitCircle * randomOffset;
		}
	
		// Eat the pieces
		
		piecesThisFrame -= eatPieces;
		while (piecesThisFrame <= 0)
		{
			Pieces --;
			piecesThisFrame += piecesPerFrame;
		}
		Pieces = Mathf.Max(0, Pieces);
		
		if (MySpriteAnim != null)
		{
			MySpriteAnim.SetFrame(MaxPieces - Pieces);
		}

		if (Pieces <= 0)
		{
			Destroy(gameObject);
			return true;
		}
		return false;
	}
}
