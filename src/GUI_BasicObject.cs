/*
 * Runs GUI_Element's setup, then clears both its position and depth touch tests.
 */
using UnityEngine;

public class GUI_BasicObject : GUI_Element
{
	protected override void Start()
	{
		base.Start();
		TouchPosTest = null;
		TouchDepthTest = null;
	}
}
