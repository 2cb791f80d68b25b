// Stand-in for the Facebook SDK (Facebook.Unity): initialisation always succeeds, on a later frame.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			StandIn.Schedule(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		public static void ActivateApp()
		{
			if (!IsInitialized)
			{
				Debug.LogError("FB.ActivateApp called before FB.Init completed");
			}
		}

		/// <summary>A new app launch: the SDK starts uninitialised.</summary>
		internal static void Relaunch() { IsInitialized = false; }
	}
}
