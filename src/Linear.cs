using UnityEngine;

internal class Linear : Ease {
	public static double EaseNone(double t, double b, double c, double d) {
		// Straight line: t = d/2 gives b + c/2.
		return c*t/d + b;
	}
}
