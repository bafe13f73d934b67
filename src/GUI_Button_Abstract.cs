using UnityEngine;

/// <summary>
/// Base for the GUI buttons: NotifyTouchBegin on press, NotifyTouchFinish when the finger lifts
/// still on the button. A finger slid off before lifting does not press it.
/// </summary>
public abstract class GUI_Button_Abstract : GUI_Element
{
	/// <summary>
	/// Read by buttons that also answer the Android back key.
	/// </summary>
	public bool availableForBackInput = true;

	/// <summary>
	/// The button's own AudioSource, or else a child's.
	/// </summary>
	protected AudioSource MyAudio;

	protected override void Start()
	{
		base.Start();
		MyAudio = audio;
		if (MyAudio == null)
			MyAudio = GetComponentInChildren<AudioSource>();
	}

	protected override void OnTouchBegin(VirtualTouch.VTouch touch)
	{
		NotifyTouchBegin();
	}

	protected override void OnTouchFinish(VirtualTouch.VTouch touch)
	{
		// A canceled touch was not lifted, so it does not press the button.
		if (touch.phase != TouchPhase.Ended)
			return;

		if (TouchPosTest == null || TouchPosTest(touch))
			NotifyTouchFinish();
	}

	protected virtual void NotifyTouchBegin()
	{
	}

	protected virtual void NotifyTouchFinish()
	{
	}
}
