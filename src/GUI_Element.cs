using UnityEngine;

/// <summary>
/// A touchable drawn by the GUI camera. Its screen rect comes from its renderer's bounds on that
/// camera, and in the depth and height tests it counts as nearer than anything the main camera
/// shows.
/// </summary>
public class GUI_Element : Touchable_Abstract
{
	protected Camera GUIcam;
	/// <summary>
	/// Screen centre of the renderer on GUIcam, in pixels.
	/// </summary>
	protected Vector2 onScreenPos;
	/// <summary>
	/// Half the renderer's screen size on GUIcam, in pixels.
	/// </summary>
	protected Vector2 onScreenSize;

	protected override void Start()
	{
		base.Start();
		UpdateScreenPosFromWorld();
	}

	/// <summary>
	/// Recomputes the screen rect, TestPos and the touch radius (the larger half extent) from
	/// where the element stands now. Call it after the element has moved.
	/// </summary>
	public void UpdateScreenPosFromWorld()
	{
		GUIcam = GUI_Controller.GUICamera;

		Bounds bounds = GetComponentInChildren<Renderer>().bounds;
		Vector2 min = GUIcam.WorldToScreenPoint(bounds.min);
		Vector2 max = GUIcam.WorldToScreenPoint(bounds.max);

		onScreenPos = (min + max) * 0.5f;
		onScreenSize = new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y)) * 0.5f;

		TestPos = onScreenPos;
		float radius = Mathf.Max(onScreenSize.x, onScreenSize.y);
		TestDistSqr = radius * radius;
	}
}
