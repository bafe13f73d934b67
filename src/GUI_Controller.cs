/*
 * Runs scene transitions, music and the global day and night shader tints for the whole game, from
 * one persistent controller. A call to SwitchScene stores the target scene, transition type and
 * flags in fields, then starts SwitchSceneIE. SwitchSceneIE covers the screen, calls DoSceneSwitch
 * to load "_Loader" and then the target, and uncovers the screen again. Along the way it drives
 * music through SetMusicFade, FadeInMusic and FadeOutMusic, which all read the shared fields
 * newScene, forceMusicFade, NextMusic and introMusic. When every animal is healed, a clouds
 * transition starts the night sequence (ToneDown, then the reset panel), and ResetAllTheThings
 * rebuilds the waiting room from that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class GUI_Controller : MonoBehaviour
{
    /// <summary>
    /// Set to the first instance that reaches Awake with a camera; later copies destroy themselves.
    /// SwitchScene does nothing while this is null.
    /// </summary>
    public static GUI_Controller GUIController;
	public static Camera GUICamera;

	//color tinting variables
	public static int colorTintIndex;
	public static int shadowTintIndex;
	public static int skyTintIndex;

    public GameObject RegularGardinPrefab;
	public GameObject StarGardinPrefab;
	public GameObject CloudGardinPrefab;
    public Renderer FadePlane;
    public Shader FadeShader;
    public Shader ColorShader;

	public SpriteAnimsHelper LoaderNoColor;
	public SpriteAnimsHelper LoaderColor;

    public AudioClip GardinOpenSound;
    public AudioClip GardinCloseSound;

	public AudioSource GUI_SoundSource;
	public AudioSource Music_SoundSource;
	public AudioSource Music_Intro_SoundSource; // Extra soundsource for intro music to be crossfaded with actual song
    public AudioSource Music_JingleSource;

	public AudioClip WaitingRoomMusic;
	public AudioClip MinigameMusic;
	public AudioClip MinigameMusicIntro;
	public AudioClip Jingle;
	public AudioClip WakerKlocken;
	public AudioClip Snore;

	/// <summary>
	/// Duration in seconds of each FadeTheScreen pass, and the music fade time for forced fades and
	/// the reset.
	/// </summary>
	public float waitFadeTime = 0.74f;
	public float musicMinVolume = 0.5f;
	public float musicMaxVolume = 0.8f;
	public Color EnviroNightColor = Color.black;
	public Color EnviroDayColor = Color.white;
	public float ShadowDayAlpha = 0.5f;
	public float ShadowNightAlpha;

	/// <summary>
	/// Rate per second of ToneDown's progress: 5.0 reaches night in 0.2 s.
	/// </summary>
	public float fadeSpeed = 5.0f;
	public float FinalCamPanTime = 10.0f;
	public float WaitBeforeFade = 2.0f;

	//for reset
	public Animation ResetFlerp;
	public GUI_Button_Abstract FlerpHomeButton;
	public GUI_Button_Abstract FlerpRestartButton;

	/// <summary>
	/// When set, a clouds transition treats the game as finished without checking HealedAnimal.
	/// </summary>
	public bool forceFinishGame;

    protected TransitionType UseTransitionType = TransitionType.Curtain;

	/// <summary>
	/// Target of the current or last switch. It stays set afterwards, so SetMusicFade keeps reading
	/// it during a reset.
	/// </summary>
	protected string newScene;
	protected bool forceMusicFade;
	protected bool useLoader;

	private bool music_enabled = true;
	private AudioClip NextMusic;
	/// <summary>
	/// When true, FadeInMusic plays MinigameMusicIntro first and starts NextMusic when the intro
	/// ends.
	/// </summary>
	private bool introMusic;

	/// <summary>
	/// Only the last home button deactivated at game end is kept here, and ResetAllTheThings
	/// re-enables just that one.
	/// </summary>
	private GUI_Button_Home disabledHomeButton;
	private SpriteAnimsHelper UseThisLoader;
    
	void Awake()
	{
		// The duplicate check runs before any static or shader state is touched, so a second copy
		// changes nothing.
		if (GUIController != null)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		// Returning here leaves GUIController null, so every later SwitchScene call is ignored.
		if (camera == null)
		{
			Debug.LogError(gameObject.ToString() + " GUI camera has no camera component");
			return;
		}

		
		colorTintIndex = Shader.PropertyToID("_GlobalColorTint");
		shadowTintIndex = Shader.PropertyToID("_GlobalShadowAlpha");
		skyTintIndex = Shader.PropertyToID("_GlobalSkyAlpha");
		Shader.SetGlobalColor(colorTintIndex, EnviroDayColor);
		Shader.SetGlobalFloat(shadowTintIndex, ShadowDayAlpha);
		Shader.SetGlobalFloat(skyTintIndex, 1.0f);


        GUIController = this;
        GUICamera = camera;
		// The controller has to survive the level loads made by its own running coroutines.
		DontDestroyOnLoad(gameObject);


		// Build indices above 3 pick MinigameMusic, the same rule ChangeMusicSetting uses.
		NextMusic = WaitingRoomMusic;
		// Build indices above 3 count as minigames, here and in ChangeMusicSetting.
		if (Application.loadedLevel > 3)
			NextMusic = MinigameMusic;



		// If the key was never stored, the default of 1 means music is on.
		music_enabled = PlayerPrefs.GetInt("music_enabled", 1) == 1;
		if (music_enabled)
			StartCoroutine("FadeInMusic", 2.5f);
		
		// A coroutine started by name can only be stopped by name, and stopping it first keeps two
		// fades from fighting over the FadePlane alpha.
		StopCoroutine("FadeTheScreen");
		StartCoroutine("FadeTheScreen", true);

		if (Application.loadedLevelName == "_CharacterSelect")
		{
			// When the game starts straight in character select, the animals spawn with no loader,
			// because UseThisLoader is still null.
			StartCoroutine(SpitOutSomeCharactersMate());
		}
    }

	void OnEnable()
	{
		// PauseHandler fires this event on resume. The handler is removed in OnDisable, so a
		// disabled controller is never called.
		PauseHandler.MusicSettingChangeCallback += ChangeMusicSetting;
	}
	
	void OnDisable()
	{
		PauseHandler.MusicSettingChangeCallback -= ChangeMusicSetting;
	}

	/// <summary>
	/// Re-reads the stored setting and does nothing if it has not changed. Turning music off stops
	/// both sources and any fade, and turning it on restarts the track for the current level.
	/// </summary>
	private void ChangeMusicSetting()
	{
		bool currentMusicSetting = PlayerPrefs.GetInt("music_enabled", 1) == 1;
		if (music_enabled == currentMusicSetting) return;
		music_enabled = currentMusicSetting;

		if (!music_enabled)
		{
			Music_SoundSource.Stop();
			Music_Intro_SoundSource.Stop();
			StopCoroutine("FadeInMusic");
			StopCoroutine("FadeOutMusic");
		}
		else
		{
			NextMusic = WaitingRoomMusic;
			if (Application.loadedLevel > 3) NextMusic = MinigameMusic;
			StartCoroutine("FadeInMusic", 1.0f);
		}
	}

    /// <summary>
    /// Always returns null; the switch runs later as a coroutine on the controller.
    /// </summary>
    public static AsyncOperation SwitchScene(string NewScene, GUI_Controller.TransitionType newTransition, bool forceMusicFade = false, bool useLoader = false)
    {
        if (GUIController != null)
        {
            GUIController.UseTransitionType = newTransition;
            GUIController.newScene = NewScene;
			GUIController.forceMusicFade = forceMusicFade;
			GUIController.useLoader = useLoader;
			GUIController.StartCoroutine(GUIController.SwitchSceneIE());
		}

        return null;
    }

	/// <summary>
	/// The main source starts from 0, or with an intro it sits at musicMinVolume and waits silently
	/// for its scheduled start. The loop then fades whichever source is heard. Example: fadeTime
	/// 2.5 gives 0.4 progress per second, so the target is reached after 2.5 s.
	/// </summary>
	IEnumerator FadeInMusic(float fadeTime)
	{
		AudioSource FadeThisSource = Music_SoundSource;
		
		Music_SoundSource.clip = NextMusic;
		Music_SoundSource.volume = 0.0f;
		if (introMusic)
		{
			Music_SoundSource.volume = musicMinVolume;
			Music_SoundSource.Stop();
			
			FadeThisSource = Music_Intro_SoundSource;
			Music_Intro_SoundSource.clip = MinigameMusicIntro;
			Music_Intro_SoundSource.volume = 0.0f;
			
			Music_Intro_SoundSource.Play();
			
			// Scheduling on the DSP clock starts the song exactly when the intro clip ends.
			Music_SoundSource.PlayScheduled(AudioSettings.dspTime + MinigameMusicIntro.length);
		}
		else
			Music_SoundSource.Play();
		
		//fade in music
		float targetVolume = musicMinVolume;
		float startVolume = FadeThisSource.volume;
		float volumeFadeSpeed = 1.0f / fadeTime;
		float fadeProgress = 0.0f;
		// Lerp clamps progress at 1, so the volume lands on the target and the loop exits. If
		// musicMinVolume is 0, the loop never runs.
		while (FadeThisSource.volume < targetVolume)
		{
			fadeProgress += Time.deltaTime * volumeFadeSpeed;
			
			FadeThisSource.volume = Mathf.Lerp(startVolume, targetVolume, fadeProgress);
			
			yield return null;
		}
	}

	/// <summary>
	/// Fades both sources by the same progress. The loop is driven only by the main source, so if
	/// that is already at 0 the intro source is left as it is.
	/// </summary>
	IEnumerator FadeOutMusic(float fadeTime)
	{
		float startVolume = Music_SoundSource.volume;
		float startVolumeIntro = Music_Intro_SoundSource.volume;
		float volumeFadeSpeed = 1.0f / fadeTime;
		float fadeProgress = 0.0f;
		while (Music_SoundSource.volume > 0.0f)
		{
			fadeProgress += Time.deltaTime * volumeFadeSpeed;
			
			Music_SoundSource.volume = Mathf.Lerp(startVolume, 0.0f, fadeProgress);
			Music_Intro_SoundSource.volume = Mathf.Lerp(startVolumeIntro, 0.0f, fadeProgress);
			yield return null;
		}
	}

	/// <summary>
	/// Decides whether a transition touches the music. It fades out when leaving level 3, when
	/// going from a minigame (index above 3) to character select, or when forced. It fades in when
	/// leaving level 3, when arriving at character select, or when forced. Example: index 5 to
	/// "_CharacterSelect" fades out, then fades in WaitingRoomMusic.
	/// </summary>
	private void SetMusicFade(bool fadeIn, float fadeTime)
	{
		if (fadeIn)
		{
			// Snore passes even with music off, so the night sound always plays.
			if (NextMusic != Snore && !music_enabled) return;

			if (newScene == "_CharacterSelect" ||
				Game_Controller.curLevelIndex == 3 ||
				forceMusicFade)
			{
				StopCoroutine("FadeOutMusic");
				StartCoroutine("FadeInMusic", fadeTime);
			}
		}
		else
		{
			// With music disabled only the night's snore can be playing; it ends with the night.
			if (!music_enabled)
			{
				Music_SoundSource.Stop();
				return;
			}

			if ((newScene == "_CharacterSelect" && Game_Controller.curLevelIndex > 3) ||
				Game_Controller.curLevelIndex == 3 ||
				forceMusicFade)
			{
				StopCoroutine("FadeInMusic");
				StartCoroutine("FadeOutMusic", fadeTime);
			}
		}
	}

	/// <summary>
	/// Spawns one animal per 0.01 s wait and advances the loader on each step, which spreads the
	/// spawning over several frames.
	/// </summary>
	IEnumerator SpitOutSomeCharactersMate()
	{
		CharacterSelect_Character[] chars = FindObjectsOfType(typeof(CharacterSelect_Character)) as CharacterSelect_Character[];
		foreach (CharacterSelect_Character character in chars)
		{
			if (UseThisLoader)
				UseThisLoader.AdvanceAnimation();

			//wait a single frame
			yield return new WaitForSeconds(0.01f);

			character.SpawnMyAnimal();
		}
	}

    /// <summary>
    /// Holds Game_Controller.isLoading true for the whole load. Going through "_Loader" first
    /// replaces the old scene before the target loads, and TPackManager is cleared in between.
    /// </summary>
    IEnumerator DoSceneSwitch()
    {
		Game_Controller.isLoading = true;

        AsyncOperation AsyncOp = Application.LoadLevelAsync("_Loader");

        yield return AsyncOp;

		TPackManager.clear();

		// The loader is shown only for character select; a Fade transition uses the coloured
		// loader.
		if (newScene == "_CharacterSelect")
		{
			if (UseTransitionType == TransitionType.Fade)
			{
				LoaderColor.gameObject.SetActive(true);
				UseThisLoader = LoaderColor;
			}
			else
			{
				LoaderNoColor.gameObject.SetActive(true);
				UseThisLoader = LoaderNoColor;
			}
		}

		yield return new WaitForSeconds(0.1f);


        //restore color tint
		Shader.SetGlobalColor(colorTintIndex, EnviroDayColor);
		Shader.SetGlobalFloat(shadowTintIndex, ShadowDayAlpha);
		Shader.SetGlobalFloat(skyTintIndex, 1.0f);

		AsyncOp = Application.LoadLevelAsync(newScene);
		
		yield return AsyncOp;


		if (newScene == "_CharacterSelect")
		{
			yield return StartCoroutine(SpitOutSomeCharactersMate());
			if (UseTransitionType == TransitionType.Fade)
			{
				LoaderColor.gameObject.SetActive(false);
			}
			else
			{
				LoaderNoColor.gameObject.SetActive(false);
			}
		}

		Game_Controller.isLoading = false;
	}

    /// <summary>
    /// With fadeIn, the alpha goes from 1 to 0 and the plane is then hidden. Without it, the alpha
    /// goes from 0 to 1 over waitFadeTime (0.74 s by default).
    /// </summary>
    IEnumerator FadeTheScreen(bool fadeIn)
    {
        float startVal = 0.0f;
        float endVal = 1.0f;
        if (fadeIn)
        {
            startVal = 1.0f;
            endVal = 0.0f;
        }

        Color toColor = Color.white;
        toColor.a = startVal;
        FadePlane.gameObject.SetActive(true);
        FadePlane.sharedMaterial.shader = FadeShader;
        FadePlane.sharedMaterial.color = toColor;

        float screenFadeSpeed = 1.0f / waitFadeTime;
        float fadeProgress = 0.0f;
        while (fadeProgress < 1.0f)
        {
            fadeProgress = Mathf.Min(1.0f, fadeProgress + (Time.deltaTime * screenFadeSpeed));
            toColor.a = Mathf.Lerp(startVal, endVal, fadeProgress);
            FadePlane.sharedMaterial.color = toColor;
            yield return null;
        }

        // After a fade-out the plane stays active with ColorShader, so the screen remains covered
        // until a later fade-in.
        if (!fadeIn)
            FadePlane.sharedMaterial.shader = ColorShader;
        else
            FadePlane.gameObject.SetActive(false);
    }

    /// <summary>
    /// Input stays blocked from the start until the very end. The level being left is recorded for
    /// SetMusicFade.
    /// </summary>
    IEnumerator SwitchSceneIE()
	{
		VirtualTouch.inputBusy = true;

		Game_Controller.curLevelIndex = Application.loadedLevel;

		Animation anim = null;
		GameObject gardinOBJ = null;

		// By default the next track is the minigame song with its intro; only character select and
		// the menu get WaitingRoomMusic with no intro.
		NextMusic = MinigameMusic;
		introMusic = true;

		if (newScene == "_CharacterSelect" || newScene == "_Menu")
		{
			NextMusic = WaitingRoomMusic;
			introMusic = false;
		}

        if (UseTransitionType == TransitionType.Clouds)
        {
            // Each cover prefab is parented to the controller at the same local offset, so it
            // moves with the GUI camera.
            gardinOBJ = Instantiate(CloudGardinPrefab, transform.position, transform.rotation) as GameObject;
            gardinOBJ.transform.parent = transform;
            gardinOBJ.transform.localPosition = new Vector3(0.0f, -5.1f, 2);
            anim = gardinOBJ.animation;
        }
		else if (UseTransitionType == TransitionType.Stars)
		{
			gardinOBJ = Instantiate(StarGardinPrefab, transform.position, transform.rotation) as GameObject;
			gardinOBJ.transform.parent = transform;
			gardinOBJ.transform.localPosition = new Vector3(0.0f, -5.1f, 2);
			anim = gardinOBJ.animation;
		}
        else if (UseTransitionType == TransitionType.Fade)
        {
            anim = null;
        }
        else
        {
            gardinOBJ = Instantiate(RegularGardinPrefab, transform.position, transform.rotation) as GameObject;
            gardinOBJ.transform.parent = transform;
            gardinOBJ.transform.localPosition = new Vector3(0.0f, -5.1f, 2);
            anim = gardinOBJ.animation;
        }



		if (anim != null)
        {
            anim.Play("Close");
			if (GUI_SoundSource)
			{
				GUI_SoundSource.clip = GardinCloseSound;
				GUI_SoundSource.Play();
			}

			float reduceWaitTime = 0.0f;

			// Stars ducks the music to 0.15 over a third of the close clip, then plays the jingle.
			// reduceWaitTime takes that time off the remaining wait. Example: a 3 s clip gives a 1
			// s duck, then a 2 s wait.
			if (UseTransitionType == TransitionType.Stars)
			{
				if (music_enabled)
				{
					float startVolume = Music_SoundSource.volume;
					float startVolumeIntro = Music_Intro_SoundSource.volume;

					reduceWaitTime = anim.clip.length * 0.333f;

					float volumeFadeSpeed = 1.0f / reduceWaitTime;
					float fadeProgress = 0.0f;
					while (Music_SoundSource.volume > 0.15f)
					{
						fadeProgress += Time.deltaTime * volumeFadeSpeed;
						fadeProgress = Mathf.Min(1.0f, fadeProgress);
			
						Music_SoundSource.volume = Mathf.Lerp(startVolume, 0.15f, fadeProgress);
						Music_Intro_SoundSource.volume = Mathf.Lerp(startVolumeIntro, 0.15f, fadeProgress);
						yield return null;
					}
				}
				else
				{
					reduceWaitTime = anim.clip.length * 0.333f;
					yield return new WaitForSeconds(reduceWaitTime);
				}
				
				if (Music_JingleSource)
				{
					Music_JingleSource.clip = Jingle;
					Music_JingleSource.Play();
				}
			}
			else
				SetMusicFade(false, anim.clip.length - reduceWaitTime);


			yield return new WaitForSeconds(anim.clip.length - reduceWaitTime);




			VirtualTouch.VTouches = null;


			// Other transitions silence both sources before the load and end any fade-out. Stars
			// keeps the ducked music playing through the load.
			if (UseTransitionType != TransitionType.Stars)
			{
				StopCoroutine("FadeOutMusic");
				Music_SoundSource.volume = 0.0f;
				Music_Intro_SoundSource.volume = 0.0f;
			}
			
			yield return StartCoroutine(DoSceneSwitch());

			yield return new WaitForSeconds(0.25f);

			anim.Play("Open");
			if (GUI_SoundSource)
			{
				GUI_SoundSource.clip = GardinOpenSound;
				GUI_SoundSource.Play();
			}

			// The game counts as done only if every HealedAnimal value is true; an empty
			// dictionary counts as done.
			if (UseTransitionType == TransitionType.Clouds)
			{
				Game_Controller.gameIsDone = true;

				//if flag is set then the game is done (skip trough via debug options)
				if (!forceFinishGame)
				{
					//loop through found animals to see if everyone is healed
					foreach (KeyValuePair<string,bool> KVP in Game_Controller.HealedAnimal)
					{
						if (KVP.Value == false)
						{
							Game_Controller.gameIsDone = false;
							break;
						}
					}
				}
				
				if (Game_Controller.gameIsDone)
				{
					//disable all the home buttons
					GUI_Button_Home[] homies = FindObjectsOfType(typeof(GUI_Button_Home)) as GUI_Button_Home[];
					foreach(GUI_Button_Home homie in homies)
					{
						if (homie != FlerpHomeButton)
						{
							disabledHomeButton = homie;
							homie.gameObject.SetActive(false);
						}
					}

					// The sleeping room takes no animal taps; only the reset panel leads on.
					Game_Controller.isLoading = true;
					// NextMusic is set before SetMusicFade below runs, so any fade-in that follows
					// plays Snore, even with music off.
					NextMusic = Snore;
					StartCoroutine(ToneDown(anim.clip.length));
				}
			}

			// Stars raises the music back to musicMinVolume over half the open clip.
			if (UseTransitionType == TransitionType.Stars)
			{
				// The close's reduction is spent; only the music fade below takes from this wait.
				reduceWaitTime = 0.0f;
				if (music_enabled)
				{
					float targetVolume = musicMinVolume;
					float startVolume = Music_SoundSource.volume;
					float startVolumeIntro = Music_Intro_SoundSource.volume;

					reduceWaitTime = anim.clip.length * 0.5f;

					float volumeFadeSpeed = 1.0f / reduceWaitTime;
					float fadeProgress = 0.0f;				

					while (Music_SoundSource.volume < targetVolume)
					{
						fadeProgress += Time.deltaTime * volumeFadeSpeed;
						fadeProgress = Mathf.Min(1.0f, fadeProgress);
				
						Music_SoundSource.volume = Mathf.Lerp(startVolume, targetVolume, fadeProgress);
						Music_Intro_SoundSource.volume = Mathf.Lerp(startVolumeIntro, targetVolume, fadeProgress);
						yield return null;
					}
				}
			}
			else
				SetMusicFade(true, anim.clip.length * 0.5f - reduceWaitTime);


			// For stars with music on, this is clip × 0.5 − clip × 0.5 = 0, because the fade has
			// already used the time.
			yield return new WaitForSeconds(anim.clip.length * 0.5f - reduceWaitTime);
		}
		else if (UseTransitionType == TransitionType.Fade)
        {
            // A Fade transition changes the music only when forceMusicFade is set.
            if (forceMusicFade)
                SetMusicFade(false, waitFadeTime);

			StopCoroutine("FadeTheScreen");
			yield return StartCoroutine("FadeTheScreen", false);

			yield return StartCoroutine(DoSceneSwitch());

			yield return new WaitForSeconds(0.25f);

			if (forceMusicFade)
				SetMusicFade(true, waitFadeTime);

			StopCoroutine("FadeTheScreen");
			StartCoroutine("FadeTheScreen", true);

			yield return new WaitForSeconds(waitFadeTime * 0.5f);
        }
		else
        {
            // Reached when the cover prefab has no Animation: the scene switches with no cover.
            yield return StartCoroutine(DoSceneSwitch());
		}


		if (gardinOBJ)
        {
            GameObject.Destroy(gardinOBJ);
		}

		// Clears Game_Controller.characterWasSelected and unblocks input.
		Game_Controller.characterWasSelected = false;
		VirtualTouch.inputBusy = false;
	}

	/// <summary>
	/// Pans the character-select camera and schedules the reset panel for FinalCamPanTime + 0.5 s.
	/// After WaitBeforeFade it blends the tint and shadow alpha toward night and the sky alpha from
	/// 1 to 0.
	/// </summary>
	IEnumerator ToneDown(float waitTime)
	{
		//pan camera
		if (Camera.main != null)
		{
			CharacterSelect_Camera cam = Camera.main.GetComponentInChildren<CharacterSelect_Camera>();
			if (cam)
			{
				cam.StartCoroutine(cam.Pan(cam.WaitingRoomLimits.y,
				                           cam.WaitingRoomLimits.x + 1.6f,
				                           FinalCamPanTime,
				                           waitTime * 0.5f));
			}
		}

		StartCoroutine(ResetFlerpShow(FinalCamPanTime + 0.5f));

		yield return new WaitForSeconds(WaitBeforeFade);

		float fadeProgress = 0.0f;
		while (fadeProgress < 1.0f)
		{
			fadeProgress += Time.deltaTime * fadeSpeed;
			fadeProgress = Mathf.Clamp01(fadeProgress);

			//tone down the environment towards night
			Color newColor = Color.Lerp(EnviroDayColor, EnviroNightColor, fadeProgress);
			Shader.SetGlobalColor(colorTintIndex, newColor);

			float newAlpha = Mathf.Lerp(ShadowDayAlpha, ShadowNightAlpha, fadeProgress);
			Shader.SetGlobalFloat(shadowTintIndex, newAlpha);
			
			Shader.SetGlobalFloat(skyTintIndex, 1.0f - fadeProgress);
			yield return null;
		}
	}

	/// <summary>
	/// After its delay, plays the panel's enter animation. Once that finishes, both buttons
	/// recompute their screen positions from the world, and the home button starts taking back
	/// input.
	/// </summary>
	IEnumerator ResetFlerpShow(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		ResetFlerp.Play("ResetButtonEnter");

		yield return new WaitForSeconds(ResetFlerp.clip.length);

		if (FlerpHomeButton)
		{
			FlerpHomeButton.UpdateScreenPosFromWorld();
			FlerpHomeButton.availableForBackInput = true;
		}

		if (FlerpRestartButton)
		{
			FlerpRestartButton.UpdateScreenPosFromWorld();
		}
	}

	/// <summary>
	/// Must be started as a coroutine by the caller. It fades out the music and screen, clears
	/// progress, rebuilds the animals behind the cover, fades back in and ends by clearing
	/// VirtualTouch.inputBusy.
	/// </summary>
	public IEnumerator ResetAllTheThings()
	{
		Game_Controller.HealedAnimal.Clear();
		Game_Controller.gameIsDone = false;
		// The panel has gone away, so its home button no longer takes the back key.
		if (FlerpHomeButton)
			FlerpHomeButton.availableForBackInput = false;
		
		// Forcing the fade makes SetMusicFade act whatever level index is stored; it is cleared
		// once the fade-in has started.
		forceMusicFade = true;
		NextMusic = WaitingRoomMusic;

		
		SetMusicFade(false, waitFadeTime);	//music fade
		
		StopCoroutine("FadeTheScreen");
		yield return StartCoroutine("FadeTheScreen", false);

		//restore color tint
		Shader.SetGlobalColor(colorTintIndex, EnviroDayColor);
		Shader.SetGlobalFloat(shadowTintIndex, ShadowDayAlpha);
		Shader.SetGlobalFloat(skyTintIndex, 1.0f);

		
		// Holds isLoading true while the animals are rebuilt.
		Game_Controller.isLoading = true;
		
		CharacterSelect_Character[] chars = FindObjectsOfType(typeof(CharacterSelect_Character)) as CharacterSelect_Character[];
		//clean up
		foreach (CharacterSelect_Character ch in chars)
		{
			Transform[] children = ch.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes the root, so it is skipped, and the break destroys
			// only the first child found.
			for(int i = 0; i < children.Length; i++)
			{
				if (children[i] != ch.transform)
				{
					GameObject.Destroy(children[i].gameObject);
					break;
				}
			}
		}

		TPackManager.clear();
		
		Resources.UnloadUnusedAssets();

		if (Music_JingleSource)
		{
			Music_JingleSource.clip = WakerKlocken;
			Music_JingleSource.Play();
		}

		yield return new WaitForSeconds(0.1f);


		// Always uses the coloured loader, whatever the last transition was.
		LoaderColor.gameObject.SetActive(true);

		foreach (CharacterSelect_Character ch in chars)
		{
			LoaderColor.AdvanceAnimation();
			
			//wait a single frame
			yield return new WaitForSeconds(0.01f);

			ch.SpawnMyAnimal();
		}

		LoaderColor.gameObject.SetActive(false);

		if (disabledHomeButton)
			disabledHomeButton.gameObject.SetActive(true);
		
		
		yield return new WaitForSeconds(0.75f);
		
		Game_Controller.isLoading = false;
		
		StopCoroutine("FadeTheScreen");
		StartCoroutine("FadeTheScreen", true);
		
		SetMusicFade(true, waitFadeTime);
		
		forceMusicFade = false;
		
		
		//pan camera
		if (Camera.main != null)
		{
			CharacterSelect_Camera cam = Camera.main.GetComponentInChildren<CharacterSelect_Camera>();
			if (cam)
			{
				cam.StartCoroutine(cam.Pan(cam.WaitingRoomLimits.y, 1.58f, 3, 0, false));
			}
		}
		
		yield return new WaitForSeconds(waitFadeTime * 0.5f);
		VirtualTouch.inputBusy = false;
	}

	public enum TransitionType
	{
		Fade = 0,
		Curtain = 1,
		Stars = 2,
		Clouds = 3,
	}
}
