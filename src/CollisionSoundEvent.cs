/*
 * Plays a random collision clip on 2D impacts, unless one is already playing.
 */
using UnityEngine;

public class CollisionSoundEvent : MonoBehaviour {
	public AudioClip[] CollisionSounds;
	
	public float collisionSoundThresholdSQR = 100.0f;
	
	void OnCollisionEnter2D(Collision2D coll) {
		if (CollisionSounds != null && CollisionSounds.Length > 0 && audio && !audio.isPlaying) {
			// Squared threshold: the default 100 needs relative speed above 10.
			if (coll.relativeVelocity.sqrMagnitude > collisionSoundThresholdSQR) {
				audio.clip = CollisionSounds[Random.Range(0, CollisionSounds.Length)];
				audio.Play();
			}
		}
	}
}
