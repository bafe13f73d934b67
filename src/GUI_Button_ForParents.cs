/*
 * A parent-gated link button that fades in after a delay. Start hides it, then enables it only
 * when both the stored preference and the Android configuration allow it. A tap shows the parental
 * lock and opens an external page only on a correct answer. While enabled, it listens for setting
 * changes and hides or shows itself at once.
 */
using UnityEngine;
using System.Collections;

public class GUI_Button_ForParents : GUI_Button_Abstract {
	private bool activated = true;
	private Renderer rend;
	/// <summary>
	/// Alpha starts at 0. Writing to sharedMaterial changes every renderer that uses that material.
	/// </summary>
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
				AndroidBrowser.OpenURL("http://apps.example/for-parents-pet-doctor-android/");
			}
		};
		ParentalLock.Show(lockAnswered);
	}	
	
	protected override void Start()
	{
		base.Start();
		rend = GetComponentInChildren<Renderer>();
		rend.sharedMaterial.color = myColor;

		// A missing preference counts as enabled.
		activated = PlayerPrefs.GetInt("for_parents_enabled", 1) > 0;
		activated = activated && AndroidConfiguration.ShouldShowForParents();
		if (!activated) {
			myColor.a = 0.0f;
			rend.sharedMaterial.color = myColor;
		} else {
			StartCoroutine("FadeItIn");
		}
	}

	protected override void OnEnable() {
		base.OnEnable();
		PauseHandler.ForparentsSettingChangeCallback += ChangeSetting;
	}
	

	protected override void OnDisable() {
		base.OnDisable();
		PauseHandler.ForparentsSettingChangeCallback -= ChangeSetting;
	}
	
	/// <summary>
	/// Waits 3 seconds, then raises alpha by deltaTime each frame, reaching full in about one
	/// second.
	/// </summary>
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
	
	/// <summary>
	/// Re-reads both conditions. Turning off stops the fade by name and hides the button; turning
	/// on shows it at full alpha without fading.
	/// </summary>
	private void ChangeSetting() {
		bool new_activation_state = PlayerPrefs.GetInt("for_parents_enabled", 1) > 0;
		new_activation_state = new_activation_state && AndroidConfiguration.ShouldShowForParents();

		if (activated == new_activation_state)
			return;

		activated = new_activation_state;
		rend = GetComponentInChildren<Renderer>();

		if (!activated) {
			StopCoroutine("FadeItIn");
			myColor.a = 0.0f;
			rend.sharedMaterial.color = myColor;
		} else {
			myColor.a = 1.0f;
			rend.sharedMaterial.color = myColor;
		}
	}
}
