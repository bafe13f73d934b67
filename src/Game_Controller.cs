/*
 * Persistent singleton that keeps game state in statics, so it survives scene loads. On first
 * Awake it creates the VirtualTouch handler and the GUI camera prefab if either is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Controller : MonoBehaviour
{
	public static float ScreenSizeMultiplier;
	public static float ScreenHeight;

    public GameObject VirtualTouchHandler;
    public GameObject GUICamera;
	
	public static string SelectedCharacter = "Marsvin";
	/// <summary>
	/// GUI_Controller treats the game as finished when every value here is true.
	/// </summary>
	public static Dictionary<string, bool> HealedAnimal = new Dictionary<string, bool>(16);
	public static float WaitingRoomCameraSpot = 1.0f;
	/// <summary>
	/// Stays -1 until the first scene switch records the level being left.
	/// </summary>
	public static int curLevelIndex = -1;
	public static bool gameIsDone = false;
	public static bool characterWasSelected = false;
    public static bool newGameStarted = true;
	public static bool isLoading = false;

	public static Game_Controller GameController;

	void Awake()
	{
		if (GameController != null)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		GameController = this;
		DontDestroyOnLoad(gameObject);

		if (VirtualTouch.VTHandler == null)
			Instantiate(VirtualTouchHandler);

        if (GUI_Controller.GUIController == null)
            Instantiate(GUICamera);

        // Starting at a build index above 2 marks the session as not a new game.
        if (Application.loadedLevel > 2)
            newGameStarted = false;
	}
}
