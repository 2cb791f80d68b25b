// Stand-in for the Facebook SDK (Facebook.Unity): initialisation always succeeds, on a later frame;
// app activations are counted.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		/// <summary>How many times ActivateApp was called (kept across StandIn.Restart, cleared by StandIn.Reset).</summary>
		public static int ActivateAppCount { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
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
				return;
			}
			ActivateAppCount++;
		}

		/// <summary>A new app launch: the SDK starts uninitialised.</summary>
		internal static void Relaunch() { IsInitialized = false; }

		internal static void ResetStandIn()
		{
			IsInitialized = false;
			ActivateAppCount = 0;
		}
	}
}
