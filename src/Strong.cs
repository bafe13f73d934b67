/*
 * Same quintic curves as Quint: from b to b+c over duration d, with EaseInOut splitting at d/2.
 */
using UnityEngine;

internal class Strong : Ease {
	public static double EaseIn(double t, double b, double c, double d) {
		return c*(t/=d)*t*t*t*t + b;
	}
	public static double EaseOut(double t, double b, double c, double d) {
		return c * ((t=t/d - 1)*t*t*t*t + 1) + b;
	}
	public static double EaseInOut(double t, double b, double c, double d) {
		if ((t/=d/2)<1) return c/2*t*t*t*t*t + b;
		return c/2*((t-=2)*t*t*t*t + 2) + b;
	}
}
