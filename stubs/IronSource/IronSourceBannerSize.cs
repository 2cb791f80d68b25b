// Stand-in for the ad network SDK's banner size; the game only asks for the standard banner.

public class IronSourceBannerSize
{
	public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();

	private IronSourceBannerSize()
	{
	}
}
