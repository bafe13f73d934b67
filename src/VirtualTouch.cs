using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent touch handler. Each frame it copies the engine's touches into VTouches, offers every
/// new touch to the enabled touchables and sends the rest of each touch to those that took it.
/// Only the first instance survives; later copies destroy themselves in Awake.
/// </summary>
public class VirtualTouch : MonoBehaviour
{
	public static VirtualTouch VTHandler;
	/// <summary>
	/// While true no touch is offered and no touch event is sent; touches are still tracked, and
	/// one that began meanwhile is never offered.
	/// </summary>
	public static bool inputBusy;
	/// <summary>
	/// Setting this to null drops every touch down now: a finger still held gets no finish and is
	/// never offered again.
	/// </summary>
	public static VTouch[] VTouches;

	private static List<Touchable_Abstract> touchables = new List<Touchable_Abstract>();

	public class VTouch
	{
		public int fingerId;
		/// <summary>
		/// Screen pixels, z 0.
		/// </summary>
		public Vector3 position;
		/// <summary>
		/// Movement since the last frame, in screen pixels.
		/// </summary>
		public Vector3 deltaPosition;
		public TouchPhase phase;

		// The touchables that took this touch, and the leaders of the depth and height tests while
		// it is being offered.
		internal List<Touchable_Abstract> owners = new List<Touchable_Abstract>();
		internal Touchable_Abstract nearest;
		internal Touchable_Abstract lowest;
	}

	void Awake()
	{
		if (VTHandler != null)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		VTHandler = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		Touch[] touches = Input.touches;
		VTouch[] lastTouches = VTouches;
		VTouch[] nowTouches = new VTouch[touches.Length];

		for (int i = 0; i < touches.Length; i++)
		{
			Vector3 pos = touches[i].position;
			VTouch vTouch = null;
			if (touches[i].phase != TouchPhase.Began)
				vTouch = FindTouch(lastTouches, touches[i].fingerId);

			// A finger not known from the last frame gets a touch nobody owns, so a dropped finger
			// starts nothing.
			if (vTouch == null)
			{
				vTouch = new VTouch();
				vTouch.fingerId = touches[i].fingerId;
				vTouch.position = pos;
			}

			vTouch.deltaPosition = pos - vTouch.position;
			vTouch.position = pos;
			vTouch.phase = touches[i].phase;
			nowTouches[i] = vTouch;
		}

		VTouches = nowTouches;

		if (inputBusy)
			return;

		for (int i = 0; i < nowTouches.Length; i++)
		{
			if (nowTouches[i].phase == TouchPhase.Began)
				OfferTouch(nowTouches[i]);

			SendTouch(nowTouches[i]);
		}
	}

	private static VTouch FindTouch(VTouch[] vTouches, int fingerId)
	{
		if (vTouches == null)
			return null;

		for (int i = 0; i < vTouches.Length; i++)
		{
			if (vTouches[i].fingerId == fingerId)
				return vTouches[i];
		}
		return null;
	}

	/// <summary>
	/// Every touchable tests the touch before any of them begins it, so the depth and height tests
	/// can hand it on to a nearer touchable.
	/// </summary>
	private static void OfferTouch(VTouch vTouch)
	{
		Touchable_Abstract[] candidates = touchables.ToArray();
		for (int i = 0; i < candidates.Length; i++)
		{
			candidates[i].OfferTouch(vTouch);
		}
	}

	private static void SendTouch(VTouch vTouch)
	{
		// A copy, since an owner may disable another one while handling the touch.
		Touchable_Abstract[] owners = vTouch.owners.ToArray();
		for (int i = 0; i < owners.Length; i++)
		{
			if (vTouch.owners.Contains(owners[i]))
				owners[i].HandleTouch(vTouch);
		}
	}

	internal static void AddTouchable(Touchable_Abstract touchable)
	{
		touchables.Add(touchable);
	}

	/// <summary>
	/// A touchable that leaves also lets go of the touches it holds.
	/// </summary>
	internal static void RemoveTouchable(Touchable_Abstract touchable)
	{
		touchables.Remove(touchable);

		if (VTouches == null)
			return;

		for (int i = 0; i < VTouches.Length; i++)
		{
			VTouches[i].owners.Remove(touchable);
		}
	}
}
