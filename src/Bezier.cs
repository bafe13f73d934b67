using UnityEngine;

public class Bezier
{
	/// <summary>
	/// Point at t (0..1) on the cubic Bezier curve from p0 to p3 with control points p1 and p2.
	/// </summary>
	public static Vector3 Bezier3D(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;
		return u*u*u * p0 + 3f*u*u*t * p1 + 3f*u*t*t * p2 + t*t*t * p3;
	}
}
