using UnityEngine;

internal class Cubic : Ease {
	public static double EaseIn(double t, double b, double c, double d) {
		// Cubic curve: t runs 0..d and the result runs b..b+c; at t = d/2 EaseIn gives b + c/8.
		return c*(t/=d)*t*t + b;
	}
	public static double EaseOut(double t, double b, double c, double d) {
		return c*((t=t/d - 1)*t*t + 1) + b;
	}
	public static double EaseInOut(double t, double b, double c, double d) {
		if ((t/=d/2)<1) return c/2*t*t*t + b;
		return c/2*((t-=2)*t*t + 2) + b;
	}
}
