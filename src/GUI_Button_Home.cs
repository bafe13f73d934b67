/*
 * Home button that returns to the menu scene. With ResetFlerp set, it plays the away animation,
 * blocks input and waits for the clip before switching. Otherwise it switches at once, unless a
 * character has been selected. Escape triggers the same path.
 */
using UnityEngine;
using System.Collections;

public class GUI_Button_Home : GUI_Button_Abstract {

	public Animation ResetFlerp;
	protected override void NotifyTouchFinish()
	{
		if (ResetFlerp)
			StartCoroutine(GoHomeDelayed());
		else if (!Game_Controller.characterWasSelected)
		{
			GUI_Controller.SwitchScene("_Menu", GUI_Controller.TransitionType.Fade, false, false);
		}
	}
	
	private IEnumerator GoHomeDelayed()
	{
		// Stops further Escape presses from starting this coroutine again.
		availableForBackInput = false;
		ResetFlerp.Play("ResetButtonAway");
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds(ResetFlerp.clip.length);
		if (GUI_Controller.GUIController.FlerpHomeButton)
			GUI_Controller.GUIController.FlerpHomeButton.UpdateScreenPosFromWorld();
		if (GUI_Controller.GUIController.FlerpRestartButton)
			GUI_Controller.GUIController.FlerpRestartButton.UpdateScreenPosFromWorld();
		GUI_Controller.SwitchScene("_Menu", GUI_Controller.TransitionType.Fade, true, false);
	}
	
	
	private void Update() {
		if (!VirtualTouch.inputBusy && availableForBackInput && Input.GetKeyDown(KeyCode.Escape)) {
			NotifyTouchFinish();
		}
	}
}
