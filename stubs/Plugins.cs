// Stand-ins of the phone-side native plug-ins the scripts call. Each does no native work: it tells
// the host what was asked of it, and the parental lock and the settings page wait for the host's
// answer (the `lock` and `setting` commands).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Stand-in of the native parental lock (a grown-up's check before leaving the game).</summary>
public static class ParentalLock
{
	public delegate void ParentalLockDelegate(bool success);
	public static bool visible;
	static ParentalLockDelegate pending;

	public static void Show(ParentalLockDelegate callback)
	{
		visible = true;
		pending = callback;
		Engine.Report("parental lock shown");
	}

	/// <summary>The host's `lock yes|no`: hides the lock and hands the answer on. No lock shown, no call.</summary>
	public static bool Answer(bool success)
	{
		if (!visible) return false;
		visible = false;
		ParentalLockDelegate callback = pending;
		pending = null;
		if (callback != null) callback(success);
		return true;
	}
}

/// <summary>Stand-in of the phone's settings page for the app's switches, stored in PlayerPrefs as 1/0.</summary>
public static class AndroidSettings
{
	public class ToggleSetting
	{
		public string key;
		public bool defaultValue;
		public ToggleSetting(string key, bool defaultValue) { this.key = key; this.defaultValue = defaultValue; }
	}

	static readonly List<string> registered = new List<string>();
	public static bool pageOpen;

	public static void RegisterSetting(ToggleSetting setting)
	{
		if (!registered.Contains(setting.key)) registered.Add(setting.key);
		if (!PlayerPrefs.HasKey(setting.key)) PlayerPrefs.SetInt(setting.key, setting.defaultValue ? 1 : 0);
	}

	public static void ShowSettings()
	{
		pageOpen = true;
		Engine.Report("settings page shown");
	}

	/// <summary>The host's `setting KEY on|off` while the page is open; an unregistered key is refused.</summary>
	public static bool Set(string key, bool on)
	{
		if (!pageOpen || !registered.Contains(key))
		{
			Engine.Report("setting refused: " + key);
			return false;
		}
		PlayerPrefs.SetInt(key, on ? 1 : 0);
		Engine.Report("setting " + key + " " + (on ? "on" : "off"));
		return true;
	}
}

/// <summary>Stand-in of the phone's browser: tells the host the address.</summary>
public static class AndroidBrowser
{
	public static void OpenURL(string url) { Engine.Report("page opened " + url); }
}

/// <summary>Stand-in of the device's configuration answer; the host may set it false.</summary>
public static class AndroidConfiguration
{
	public static bool showForParents = true;
	public static bool ShouldShowForParents() { return showForParents; }
}

/// <summary>Stand-in of the app-store rating prompt: tells the host it was asked for, shows nothing.</summary>
public static class AppRater
{
	public static void ShowAfterDelay(float delay, int a, int b) { Engine.Report(string.Format("rating prompt asked after {0} s", delay)); }
}

/// <summary>Stand-in of the studio's native views; no rating request is ever presented here.</summary>
public static class TBNativeBinding
{
	public enum ButtonColor { Pink }
	public static void LoadViewsWithHomeButtonColor(ButtonColor color) { Engine.Report("native views loaded " + color); }
	public static void ShowTelvelixNews() { Engine.Report("news shown"); }
	public static bool CanPresentRatingRequestToUser() { Engine.Report("rating request asked: no"); return false; }
}

/// <summary>Stand-in of an analytics service: tells the host it was started, sends nothing.</summary>
public static class TBGrowTool
{
	public static void Init(string appKey, string deviceId, string appName) { Engine.Report("analytics started"); }
}
