using UnityEngine;

/// <summary>
/// Local notifications, scheduled on the device through the notifications plugin.
/// </summary>
public static class LocalPushNotification
{
	private const string PLUGIN_CLASS = "com.plugins.notifications.LocalNotification";

	public static void CancelAllLocalNotifications()
	{
		new AndroidJavaClass(PLUGIN_CLASS).CallStatic("CancelAll");
	}
}
