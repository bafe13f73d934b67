/*
 * Each physics step, pushes any non-kinematic body staying in this trigger away from this object's
 * position, plus a sideways shove toward the body's side.
 */
using UnityEngine;

public class PushAway2D : MonoBehaviour {
	private Transform MyTransform;
	
	// Use this for initialization
	void Start () {
		MyTransform=transform;
	}

	
	private void OnTriggerStay2D(Collider2D coll){
		Rigidbody2D body=coll.GetComponentInChildren<Rigidbody2D>();
		if(body!=null && !body.isKinematic){
			Vector3 objPos=body.transform.position;
			// Normalized next, so push strength doesn't grow with distance from the centre.
			Vector2 dir=objPos-MyTransform.position;
			dir=dir.normalized;
			
			Vector2 sideDir=Vector2.right;
			if(objPos.x<MyTransform.position.x){ //left
				sideDir*=-1;
			}
			
			body.AddForceAtPosition(dir*7f, MyTransform.position);
			body.AddForce(dir*10f+sideDir*5);
		}
	}
}
