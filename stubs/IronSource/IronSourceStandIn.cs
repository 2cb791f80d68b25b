// Stand-in for the ad network SDK: the controls and records of its agent (AdNetworkAgent), for
// the tests: how a rewarded video ends, whether banner loads fail, and what was loaded and shown.

using System.Collections.Generic;

public static class IronSourceStandIn
{
	public enum RewardDelivery
	{
		BeforeClose,
		AfterClose,
		Skipped
	}

	/// <summary>
	/// How the next rewarded video shown ends: rewarded before its close, after it, or skipped (no reward).
	/// </summary>
	public static RewardDelivery Reward = RewardDelivery.BeforeClose;

	/// <summary>
	/// While true, banner loads fail (error 509) even online.
	/// </summary>
	public static bool FailBannerLoads;

	/// <summary>
	/// Interstitial shows that played, by placement.
	/// </summary>
	public static readonly Dictionary<string, int> InterstitialShows = new Dictionary<string, int>();

	/// <summary>
	/// The game time (StandIn.Time) of each banner load request.
	/// </summary>
	public static readonly List<float> BannerLoadTimes = new List<float>();

	public static bool BannerShowing
	{
		get { return IronSource.Agent.BannerShowing; }
	}

	public static int GetInterstitialShows(string placement)
	{
		int count;
		return InterstitialShows.TryGetValue(placement ?? "", out count) ? count : 0;
	}

	internal static void Count(Dictionary<string, int> counts, string placement)
	{
		string key = placement ?? "";
		int count;
		counts.TryGetValue(key, out count);
		counts[key] = count + 1;
	}

	internal static void ResetStandIn()
	{
		IronSource.ResetAgent();
		Reward = RewardDelivery.BeforeClose;
		FailBannerLoads = false;
		InterstitialShows.Clear();
		BannerLoadTimes.Clear();
	}
}
