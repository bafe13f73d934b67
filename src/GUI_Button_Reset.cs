/*
 * Reset button: plays its away animation and blocks input, waits for the clip to finish, refreshes
 * the two buttons' screen positions, then runs the controller's reset.
 */
using UnityEngine;
using System.Collections;

public class GUI_Button_Reset : GUI_Button_Abstract {

	public Animation ResetFlerp;
	
	protected override void NotifyTouchFinish()
	{
		if (ResetFlerp)
			StartCoroutine(ResetAllTheThings());
	}
	
	private IEnumerator ResetAllTheThings()
	{
		ResetFlerp.Play("ResetButtonAway");
		VirtualTouch.inputBusy = true;
		yield return new WaitForSeconds(ResetFlerp.clip.length);
		if (GUI_Controller.GUIController.FlerpHomeButton)
			GUI_Controller.GUIController.FlerpHomeButton.UpdateScreenPosFromWorld();
		if (GUI_Controller.GUIController.FlerpRestartButton)
			GUI_Controller.GUIController.FlerpRestartButton.UpdateScreenPosFromWorld();
		// Started on the controller, so the coroutine's lifetime is tied to the controller rather
		// than to this button.
		GUI_Controller.GUIController.StartCoroutine(GUI_Controller.GUIController.ResetAllTheThings());
	}
}
