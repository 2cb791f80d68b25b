using System;

namespace Core.Utils
{
	/// <summary>
	/// The app delegate's native events (memory warnings, the push token). No native side raises
	/// them here.
	/// </summary>
	public static class AppDelegateLoudspeaker
	{
		public static event Action ReceivedMemoryWarning;
		public static event Action<string> RegisteredForRemoteNotifications;
	}
}
