using UnityEngine;

/// <summary>
/// Base for everything a finger can take. A new touch is taken when both the position test and
/// the depth test pass; a null test is skipped, so with both null every touch is taken.
/// </summary>
public abstract class Touchable_Abstract : MonoBehaviour
{
	protected delegate bool TouchTestDelegate(VirtualTouch.VTouch touch);

	protected TouchTestDelegate TouchPosTest;
	protected TouchTestDelegate TouchDepthTest;

	/// <summary>
	/// Screen point the position tests measure from, in pixels.
	/// </summary>
	protected Vector2 TestPos;
	/// <summary>
	/// World z; the smallest is nearest to the camera.
	/// </summary>
	protected float TestDepth;
	/// <summary>
	/// Squared pixel radius for DistTest.
	/// </summary>
	protected float TestDistSqr;
	/// <summary>
	/// Half extents in pixels for BoxTest.
	/// </summary>
	protected Vector2 TestSize;

	protected virtual void OnEnable()
	{
		VirtualTouch.AddTouchable(this);
	}

	protected virtual void OnDisable()
	{
		VirtualTouch.RemoveTouchable(this);
	}

	protected virtual void Start()
	{
		// GUI elements may start in a scene without a main camera; they set TestPos themselves.
		if (Camera.main != null)
			TestPos = Camera.main.WorldToScreenPoint(transform.position);
		TestDepth = transform.position.z;
		TouchPosTest = DistTest;
		TouchDepthTest = DepthTest;
	}

	protected bool DistTest(VirtualTouch.VTouch touch)
	{
		Vector2 pos = touch.position;
		return (pos - TestPos).sqrMagnitude <= TestDistSqr;
	}

	protected bool BoxTest(VirtualTouch.VTouch touch)
	{
		return Mathf.Abs(touch.position.x - TestPos.x) <= TestSize.x &&
			Mathf.Abs(touch.position.y - TestPos.y) <= TestSize.y;
	}

	/// <summary>
	/// Of the touchables using this test that pass for a new touch, only the one with the smallest
	/// TestDepth takes it. Passing makes this one the leader; a later nearer one displaces it
	/// before the touch begins.
	/// </summary>
	protected bool DepthTest(VirtualTouch.VTouch touch)
	{
		Touchable_Abstract leader = touch.nearest;
		if (leader != null)
		{
			if (!InFrontOf(leader, TestDepth < leader.TestDepth))
				return false;
			touch.owners.Remove(leader);
		}
		touch.nearest = this;
		return true;
	}

	/// <summary>
	/// Like DepthTest, but the nearest is the one lowest on screen.
	/// </summary>
	protected bool HeightTest(VirtualTouch.VTouch touch)
	{
		Touchable_Abstract leader = touch.lowest;
		if (leader != null)
		{
			if (!InFrontOf(leader, TestPos.y < leader.TestPos.y))
				return false;
			touch.owners.Remove(leader);
		}
		touch.lowest = this;
		return true;
	}

	/// <summary>
	/// GUI elements are in front of anything the main camera shows; between two of the same kind,
	/// nearer decides.
	/// </summary>
	private bool InFrontOf(Touchable_Abstract other, bool nearer)
	{
		bool onGUI = this is GUI_Element;
		if (onGUI != (other is GUI_Element))
			return onGUI;
		return nearer;
	}

	/// <summary>
	/// Takes a new touch when both tests pass. Overrides move TestPos first, or refuse by not
	/// calling this.
	/// </summary>
	protected virtual void MyTouchTest(VirtualTouch.VTouch touch)
	{
		if (TouchPosTest != null && !TouchPosTest(touch))
			return;
		if (TouchDepthTest != null && !TouchDepthTest(touch))
			return;
		touch.owners.Add(this);
	}

	protected virtual void OnTouchBegin(VirtualTouch.VTouch touch)
	{
	}

	protected virtual void OnTouchMove(VirtualTouch.VTouch touch)
	{
	}

	protected virtual void OnTouchHold(VirtualTouch.VTouch touch)
	{
	}

	protected virtual void OnTouchFinish(VirtualTouch.VTouch touch)
	{
	}

	internal void OfferTouch(VirtualTouch.VTouch touch)
	{
		MyTouchTest(touch);
	}

	/// <summary>
	/// Ended and Canceled both finish the touch.
	/// </summary>
	internal void HandleTouch(VirtualTouch.VTouch touch)
	{
		switch (touch.phase)
		{
			case TouchPhase.Began:
				OnTouchBegin(touch);
				break;
			case TouchPhase.Moved:
				OnTouchMove(touch);
				break;
			case TouchPhase.Stationary:
				OnTouchHold(touch);
				break;
			default:
				OnTouchFinish(touch);
				break;
		}
	}
}
