using UnityEngine;
using System.Collections;

/// <summary>
/// Pans the waiting room camera along x. GUI_Controller runs Pan at the end of the game and after
/// a reset.
/// </summary>
public class CharacterSelect_Camera : MonoBehaviour
{
	// x is the left-most and y the right-most camera x.
	public Vector2 WaitingRoomLimits;

	Transform MyTransform;

	void Awake()
	{
		MyTransform = transform;
	}

	public IEnumerator Pan(float fromX, float toX, float time, float delay, bool lockInput = true)
	{
		yield return new WaitForSeconds(delay);

		Vector3 pos = MyTransform.position;
		float t = 0.0f;
		while (t < time)
		{
			// Set every frame so nothing else frees input during the pan.
			if (lockInput)
				VirtualTouch.inputBusy = true;

			t = Mathf.Min(t + Time.deltaTime, time);
			pos.x = (float)Cubic.EaseInOut(t, fromX, toX - fromX, time);
			MyTransform.position = pos;
			yield return null;
		}

		pos.x = toX;
		MyTransform.position = pos;

		if (lockInput)
			VirtualTouch.inputBusy = false;
	}
}
