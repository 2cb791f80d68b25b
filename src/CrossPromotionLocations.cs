/// <summary>
/// Names cross-promotion placements as reassignable static strings; Bootstrap passes Interstitial,
/// Boot and Banner to setup.
/// </summary>
public static class CrossPromotionLocations
{
	public static string AMBIENT = "Ambient";
	public static string INTERSTITIAL = "Interstitial";
	public static string BANNER = "Banner";
	public static string BOOT_INTERS = "Boot";
	public static string FEATURED = "Feature";
	public static string SETTINGS = "Settings Popup";
}
