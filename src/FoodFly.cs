/*
 * Moves a fly with 2D physics: each fixed step pushes it along its facing with a random force from
 * MoveSpeeds and spins it with a random torque from TurnSpeeds. Touching it sets isPicked, stops
 * its sound and freezes the animation on frame 0, which also halts the pushes. Releasing it
 * restarts the sound, the animation and the wandering.
 */
using UnityEngine;

public class FoodFly : Touchable_Abstract
{
    /// <summary>
    /// x and y are the minimum and maximum of each random range.
    /// </summary>
    public Vector2 TurnSpeeds;
    public Vector2 MoveSpeeds;
    public float sizeToPick = 1.0f;
    Transform MyTransform;
    AudioSource MyAudio;
    Rigidbody2D myRB2D;
    bool busy;
    SpriteAnimsHelper MyAnim;
	 [HideInInspector]	
	 public bool isPicked = false;	

    void Awake()
    {
        MyTransform = transform;
        myRB2D = rigidbody2D;
    }

    protected override void Start()
    {
        base.Start();

        Vector3 center = Camera.main.ScreenToWorldPoint(Vector3.zero);
        float testSR = Camera.main.WorldToScreenPoint(center + Vector3.right * sizeToPick).x;
        TestDistSqr = testSR * testSR;
        TouchDepthTest = null;

        MyAudio = GetComponentInChildren<AudioSource>();
        MyAnim = GetComponentInChildren<SpriteAnimsHelper>();
        MyAnim.Play("Fly");

        if (MyAudio != null)
        {
            // The sound starts after a random delay of 0 to 1 s.
            MyAudio.PlayDelayed(Random.value);
        }
    }

    protected override void OnTouchBegin(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        isPicked = true;

        if (MyAudio != null)
        {
            MyAudio.Stop();
        }

        MyAnim.Stop();
        MyAnim.SetFrame(0);
    }

    protected override void OnTouchFinish(VirtualTouch.VTouch touch)
    {
        if (busy)
            return;

        if (MyAudio != null)
        {
            MyAudio.Play();
        }

        MyAnim.Play("");

        isPicked = false;
    }

    void FixedUpdate()
    {
        if (busy)
            return;

        if (isPicked)
            return;

        // Force goes along the fly's current up direction, so turning from the torque steers it.
        myRB2D.AddForce(MyTransform.up * Random.Range(MoveSpeeds.x, MoveSpeeds.y));
        myRB2D.AddTorque(Random.Range(TurnSpeeds.x, TurnSpeeds.y));
    }

    protected override void MyTouchTest(VirtualTouch.VTouch touch)
    {
        // The hit test follows the fly as physics moves it.
        TestPos = Camera.main.WorldToScreenPoint(MyTransform.position);
        base.MyTouchTest(touch);
    }
}
