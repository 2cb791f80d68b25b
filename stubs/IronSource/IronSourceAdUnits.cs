// Stand-in for the ad network SDK's ad unit names, passed to IronSource.Agent.init.

public class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
	public const string INTERSTITIAL = "interstitial";
	public const string BANNER = "banner";
}
