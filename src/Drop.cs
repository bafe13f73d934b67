/*
 * Controls a drop pushed along its sprite child's down direction and turned each frame to face its
 * flight. On its first collision the sprite detaches to play a splat, any Eye or Wound on the hit
 * object is told, and a sound is chosen from whether the eye reported healed. The drop itself is
 * destroyed then, or after 6 s if it hits nothing.
 */
using UnityEngine;

public class Drop : MonoBehaviour
{
	public AudioClip[] dropSounds;
	public AudioClip lastDropSound;
	public float outForce = 250;
	public float lastSoundVolume = 0.75f;
	
	private SpriteAnimsHelper dropAnim;
	private Transform dropAnimTransform;
	private Rigidbody2D myRB2D;
	
	void Start ()
	{
		dropAnim = GetComponentInChildren<SpriteAnimsHelper>();
		dropAnimTransform = dropAnim.transform;
		
		myRB2D = rigidbody2D;
		
		dropAnim.Play("Drop");
		
		myRB2D.AddForce(dropAnimTransform.up*-outForce);
		
		Destroy(gameObject, 6);
	}
	
	void Update()
	{
		// The sprite's up axis points against the velocity, so its top trails the direction of
		// travel.
		Quaternion rot = Quaternion.LookRotation(Vector3.forward, myRB2D.velocity.normalized*-1f);
		dropAnimTransform.rotation = rot;
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		// Detached so the splat outlives the drop destroyed below.
		dropAnimTransform.parent = null;
		
		dropAnim.Play("Splat");
		
		// hit eye?
		bool healed = false;
		Eye eye = coll.gameObject.GetComponentInChildren<Eye>();
		if (eye)
		{
			// The eye returns its CorrectCallback's result, which picks lastDropSound over a
			// random drop sound.
			healed = eye.HitMe();
		}
		
		// hit wound?
		Wound wound = coll.gameObject.GetComponentInChildren<Wound>();
		if (wound)
		{
			wound.HitMe();
		}
		
		if (dropAnimTransform.audio)
		{
			if (healed)
			{
				dropAnimTransform.audio.clip = lastDropSound;
				dropAnimTransform.audio.volume = lastSoundVolume;
			}
			else if (dropSounds != null  && dropSounds.Length > 0)
			{
				dropAnimTransform.audio.clip = dropSounds[Random.Range(0, dropSounds.Length)];
			}
			
			dropAnimTransform.audio.Play();
		}
		
		// The splat stays until both its sound, if it has one, and its animation have ended.
		float soundLength = dropAnimTransform.audio && dropAnimTransform.audio.clip ? dropAnimTransform.audio.clip.length : 0;
		Destroy(dropAnimTransform.gameObject, Mathf.Max(soundLength, dropAnim.GetLengthSeconds()));
		
		Destroy(gameObject);
		
	}
}
