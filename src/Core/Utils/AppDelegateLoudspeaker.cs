using System;

namespace Core.Utils
{
	/// <summary>
	/// Relays the app delegate's native events (memory warnings, the push token) to whoever listens.
	/// </summary>
	public static class AppDelegateLoudspeaker
	{
		public static event Action ReceivedMemoryWarning;
		public static event Action<string> RegisteredForRemoteNotifications;

		/// <summary>
		/// Called by the native side when the system warns about memory.
		/// </summary>
		public static void SendReceivedMemoryWarning()
		{
			if (ReceivedMemoryWarning != null)
				ReceivedMemoryWarning();
		}

		/// <summary>
		/// Called by the native side with the token after registering for remote notifications.
		/// </summary>
		public static void SendRegisteredForRemoteNotifications(string token)
		{
			if (RegisteredForRemoteNotifications != null)
				RegisteredForRemoteNotifications(token);
		}
	}
}
