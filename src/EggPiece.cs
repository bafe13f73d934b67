/*
 * Caches this piece's collider, mesh renderer, 2D rigidbody and particle system from itself or its
 * children in Start, exposed publicly but hidden in the inspector.
 */
using UnityEngine;

public class EggPiece : MonoBehaviour
{
	[HideInInspector]
	public Collider2D myCollider;
	[HideInInspector]
	public MeshRenderer MyMR;
	[HideInInspector]
	public Rigidbody2D MyRB2D;
	[HideInInspector]
	public ParticleSystem MyPS;
	
	
	void Start ()
	{
		myCollider = GetComponentInChildren<Collider2D>();
		MyMR = GetComponentInChildren<MeshRenderer>();
		MyRB2D = GetComponentInChildren<Rigidbody2D>();
		MyPS = GetComponentInChildren<ParticleSystem>();
	}
}
