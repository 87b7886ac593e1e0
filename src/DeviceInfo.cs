using UnityEngine;

/// <summary>
/// What kind of device the game runs on, from Application.platform and the screen size in pixels.
/// iPhone and Android players are mobile devices; every other platform counts as a desktop.
/// </summary>
public static class DeviceInfo
{
	#region Constants
	/// <summary>
	/// A mobile screen whose shorter side has at least this many pixels…
	/// </summary>
	private const int TabletMinShortSide = 720;

	/// <summary>
	/// …and whose long side is less than this many times the short one (tablets are 4:3 to 16:10,
	/// phones 16:9 and longer) is a tablet.
	/// </summary>
	private const float TabletMaxAspect = 1.7f;
	#endregion Constants

	#region Properties
	/// <summary>
	/// Desktop, iOS or Android.
	/// </summary>
	public static Platform PlatformType
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return Platform.IOS;
				case RuntimePlatform.Android:
					return Platform.Android;
				default:
					return Platform.Desktop;
			}
		}
	}

	/// <summary>
	/// A desktop or web player, or the editor.
	/// </summary>
	public static bool IsDesktop
	{
		get { return PlatformType == Platform.Desktop; }
	}

	/// <summary>
	/// A mobile device with a large, not too elongated screen (iPad 1024x768, 1280x800 Android
	/// tablets). A desktop is never a tablet.
	/// </summary>
	public static bool IsTablet
	{
		get
		{
			if (IsDesktop)
			{
				return false;
			}
			var shortSide = Mathf.Min(Screen.width, Screen.height);
			var longSide = Mathf.Max(Screen.width, Screen.height);
			return shortSide >= TabletMinShortSide && longSide < shortSide * TabletMaxAspect;
		}
	}

	/// <summary>
	/// A phone: a mobile device that is not a tablet.
	/// </summary>
	public static bool IsSmallScreen
	{
		get { return !IsDesktop && !IsTablet; }
	}

	/// <summary>
	/// Fast enough for see-through blocks by default: desktops and tablets.
	/// </summary>
	public static bool IsPowerfulDevice
	{
		get { return IsDesktop || IsTablet; }
	}
	#endregion Properties
}
