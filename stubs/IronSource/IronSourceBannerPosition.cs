// Stand-in for the ad network SDK's banner position.

public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}
