/*
 * Settings button that fades in 3 seconds after start. A tap shows the parental lock, and the
 * Android settings screen opens only when the lock is answered correctly. Taps are ignored while
 * the lock is visible.
 */
using UnityEngine;
using System.Collections;

public class GUI_Button_Settings_Android : GUI_Button_Abstract {
	private bool activated = true;
	private Renderer rend;
	private Color myColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	
	protected override void NotifyTouchFinish()
	{
		if (!activated)
			return;
		if (ParentalLock.visible)
		{
			return;
		}
		
		ParentalLock.ParentalLockDelegate lockAnswered = delegate(bool success)
		{
			if (success)
			{
				AndroidSettings.ShowSettings();
			}
		};
		ParentalLock.Show(lockAnswered);
	}	
	
	protected override void Start()
	{
		base.Start();
		
		rend = GetComponentInChildren<Renderer>();
		rend.sharedMaterial.color = myColor;
		StartCoroutine(FadeItIn());
	}
	
	private IEnumerator FadeItIn()
	{
		yield return new WaitForSeconds(3.0f);
		float t = 0.0f;
		while (t < 1.0f)
		{
			t = Mathf.Clamp01 (t + Time.deltaTime);
			myColor.a = t;
			rend.sharedMaterial.color = myColor;
			yield return null;
		}
	}
}
