using UnityEngine;

public class KillParticle : MonoBehaviour {

	/// <summary>
	/// Start this instance, Destroies the Gameobject after the duration of its Particle-system
	/// </summary>
	private void Start () {
		// Without a particle system, the object is never destroyed.
		if (particleSystem)
		{
			Destroy(gameObject, particleSystem.duration);
		}
	}
}
