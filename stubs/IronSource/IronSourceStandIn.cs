// Controls and records of the ad network stand-in (AdNetworkAgent), for the example and tests:
// how a rewarded video ends, whether banner loads fail, which placements are capped, and what
// was loaded and shown.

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
	/// Placements (interstitial or rewarded) that are capped; none by default.
	/// </summary>
	public static readonly HashSet<string> CappedPlacements = new HashSet<string>();

	/// <summary>
	/// Shows that played, by placement.
	/// </summary>
	public static readonly Dictionary<string, int> InterstitialShows = new Dictionary<string, int>();
	public static readonly Dictionary<string, int> RewardedShows = new Dictionary<string, int>();

	public static int InterstitialLoads;
	public static int RewardedLoads;

	/// <summary>
	/// The game time (StandIn.Time) of each banner load request.
	/// </summary>
	public static readonly List<float> BannerLoadTimes = new List<float>();

	public static bool BannerShowing
	{
		get { return IronSource.Agent.BannerShowing; }
	}

	public static IronSourceBannerPosition BannerPosition
	{
		get { return IronSource.Agent.BannerPosition; }
	}

	public static bool Paused
	{
		get { return IronSource.Agent.Paused; }
	}

	public static int GetInterstitialShows(string placement)
	{
		int count;
		return InterstitialShows.TryGetValue(placement ?? "", out count) ? count : 0;
	}

	public static int GetRewardedShows(string placement)
	{
		int count;
		return RewardedShows.TryGetValue(placement ?? "", out count) ? count : 0;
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
		CappedPlacements.Clear();
		InterstitialShows.Clear();
		RewardedShows.Clear();
		InterstitialLoads = 0;
		RewardedLoads = 0;
		BannerLoadTimes.Clear();
	}
}
