/*
 * Main-menu play button. Start resets game state for a new run and, if cross promotion is enabled
 * in the preferences, schedules the rating prompt. A tap switches to the character select scene
 * and sets inputBusy. Escape quits the application unless the parental lock is open or input is
 * busy.
 */
using UnityEngine;
using System.Collections;

public class GUI_Button_Play : GUI_Button_Abstract {
	
	private bool cross_promotion_enabled = true;
	
	protected override void Start()
	{
		base.Start();
		// Clear the stored healed animals
		Game_Controller.HealedAnimal.Clear();
		Game_Controller.gameIsDone = false;
		
		Game_Controller.newGameStarted = true;

		// A missing preference counts as enabled.
		cross_promotion_enabled = PlayerPrefs.GetInt("cross_promotion_enabled", 1) > 0;

		if (!cross_promotion_enabled)
			return;

		AppRater.ShowAfterDelay(1.0f, 1, 7);
	}

	protected override void OnEnable() {
		base.OnEnable();
		PauseHandler.CrossPromoSettingChangeCallback += ChangeSetting;
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		PauseHandler.CrossPromoSettingChangeCallback -= ChangeSetting;
	}

	private IEnumerator BringTheNews(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		TBNativeBinding.LoadViewsWithHomeButtonColor (TBNativeBinding.ButtonColor.Pink);
		TBNativeBinding.ShowTelvelixNews();
		TBNativeBinding.CanPresentRatingRequestToUser();
	}

	private void Update() {
		if (ParentalLock.visible)
		{
			return;
		}
		if (!VirtualTouch.inputBusy && Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
    protected override void NotifyTouchFinish()
	{
		if (ParentalLock.visible)
		{
			return;
		}
		
		GUI_Controller.SwitchScene("_CharacterSelect", GUI_Controller.TransitionType.Fade, false, true);
		// Stop player from hitting other buttons
		VirtualTouch.inputBusy = true;
	}
	
	/// <summary>
	/// Only updates the cached flag; a prompt already scheduled in Start is not affected.
	/// </summary>
	private void ChangeSetting() {
		bool new_cross_promotion_enabled = PlayerPrefs.GetInt("cross_promotion_enabled", 1) > 0;
		
		if (cross_promotion_enabled == new_cross_promotion_enabled)
			return;
		
		cross_promotion_enabled = new_cross_promotion_enabled;
	}
}
