/*
 * Startup scene: caps the frame rate at 60, registers the music and for-parents toggle settings,
 * and plays an intro movie sized to the screen height. It then calls TBGrowTool.Init with the
 * device identifier and loads the menu scene. OnGUI paints the whole screen white on every GUI
 * pass.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Intro : MonoBehaviour {	

	public Texture2D white;
	
	private AndroidSettings.ToggleSetting Music = new AndroidSettings.ToggleSetting("music_enabled", true);
	private AndroidSettings.ToggleSetting ForParents = new AndroidSettings.ToggleSetting("for_parents_enabled", true);
		
	private void Start () {
		
		Application.targetFrameRate = 60;
		
		AndroidSettings.RegisterSetting(Music);
		AndroidSettings.RegisterSetting(ForParents);
			
		StartCoroutine(DoTheStuff ());
	}
	
	private IEnumerator DoTheStuff()
	{
		string clipName = "TelvelixVet_480.mp4";
		// Heights above 1200 pick the largest clip, above 900 the middle one, and anything else
		// the smallest; a 1080-pixel screen gets the middle clip.
		if (Screen.height > 1200)
		{
			clipName = "TelvelixVet_1280.mp4";
		}
		else if (Screen.height > 900)
		{
			clipName = "TelvelixVet_960.mp4";
		}
		
		// Two frames, including the white OnGUI fill, finish rendering before the movie starts.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
			
		if (clipName != string.Empty)
		{
			Handheld.PlayFullScreenMovie(clipName, Color.white, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		}
		
		TBGrowTool.Init("YOUR_GROWTOOL_APP_KEY",SystemInfo.deviceUniqueIdentifier,"Pet Doctor Android");
		
		Application.LoadLevel("_Menu");
	}
	
	private void OnGUI()
	{
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), white);
	}
}
