/*
 * Sinusoidal easing from b to b+c over d: EaseIn follows a cosine quarter-wave, EaseInOut a
 * half-wave.
 */
using System;
using UnityEngine;

internal class Sine : Ease {
	public static double EaseIn(double t, double b, double c, double d) {
		return -c * Math.Cos(t/d * (Math.PI/2)) + c + b;
	}
	public static double EaseOut(double t, double b, double c, double d) {
		return c * Math.Sin(t/d * (Math.PI/2)) + b;
	}
	public static double EaseInOut(double t, double b, double c, double d) {
		return -c/2 * (Math.Cos(Math.PI*t/d) - 1) + b;
	}
}
