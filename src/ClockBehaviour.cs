/*
 * Turns the hour and minute transforms about the Y axis each frame to follow the local time of
 * day.
 */
using UnityEngine;
using System;

public class ClockBehaviour : MonoBehaviour
{
	const float hoursToDegrees = 360f / 12f;
	const float minutesToDegrees = 360f / 60f;
	const float secondsToDegrees = 360f / 60f;
	public Transform hours, minutes;
	
	void Update ()
	{
		TimeSpan timespan = DateTime.Now.TimeOfDay;
		// TotalHours is fractional, so at 3:30 the hour hand sits at 3.5 × -30 = -105 degrees.
		hours.localRotation = Quaternion.Euler(0f, (float)timespan.TotalHours * -hoursToDegrees, 0f);
		minutes.localRotation = Quaternion.Euler(0f, (float)timespan.TotalMinutes * -minutesToDegrees, 0f);
	}
}
