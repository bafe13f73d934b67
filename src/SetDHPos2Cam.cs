/*
 * On start, moves this object to the main camera's y and z and keeps its own x.
 */
using UnityEngine;

public class SetDHPos2Cam : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Vector3 pos = transform.position;
		Transform camTrans = Camera.main.transform;
		pos.y = camTrans.position.y;
		pos.z = camTrans.position.z;
		transform.position = pos;
	}
}
