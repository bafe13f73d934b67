/*
 * On resume, waits one second and then fires the music, cross-promo and parents setting events, so
 * that listeners re-read their settings. Pausing fires nothing, and an event with no listeners is
 * skipped.
 */
using UnityEngine;

using System.Collections;

public class PauseHandler: MonoBehaviour
{
	public delegate void MusicSettingChange();
	public static event MusicSettingChange MusicSettingChangeCallback;

	public delegate void CrossPromoSettingChange();
	public static event CrossPromoSettingChange CrossPromoSettingChangeCallback;
	
	public delegate void ForparentsSettingChange();
	public static event ForparentsSettingChange ForparentsSettingChangeCallback;


	private IEnumerator OnApplicationPause(bool pauseStatus)
	{
		yield return new WaitForSeconds(1.0f);

        if (!pauseStatus)
        {
			if (MusicSettingChangeCallback != null)
				MusicSettingChangeCallback();
			
			if (CrossPromoSettingChangeCallback != null)
				CrossPromoSettingChangeCallback();
			
			if (ForparentsSettingChangeCallback != null)
				ForparentsSettingChangeCallback();
        }
    }
}
