/*
 * Back button: on touch release, or Escape while input is not busy, it switches to LoadLevelName
 * with the chosen transition.
 */
using UnityEngine;

public class GUI_Button_Back : GUI_Button_Abstract {
	
	public string LoadLevelName;
	public GUI_Controller.TransitionType TransitionType;
	
	
    protected override void NotifyTouchFinish()
	{
		// Does nothing once a character has been selected.
		if (Game_Controller.characterWasSelected)
			return;
		
		if (LoadLevelName != string.Empty)
		{
			GUI_Controller.SwitchScene(LoadLevelName, TransitionType, false, false);
		}				
	}
	private void Update() {
		if (!VirtualTouch.inputBusy && Input.GetKeyDown(KeyCode.Escape)) {
			NotifyTouchFinish();
		}
	}
}
