using System;
using UnityEngine;
using Core.Ads;
using Core.Utils;
using Evrario;

/// <summary>
/// Cross-promotion banner for another app, offered to AdsManager as the banner that goes before
/// the ad network's. It stays until AdsManager destroys it.
/// </summary>
public class CrossPromotionBanner : BaseBehaviour
{
	private static string s_location;
	private static CrossPromotionBanner s_banner;

	public static void ConfigureCrossPromotionBannerAds(string location)
	{
		s_location = location;
		AdsManager.Instance.SetCrossPromotionBannerDelegates(ShowBanner, CanShowBanner, DestroyBanner);
	}

	private static bool CanShowBanner()
	{
		return CrossPromotionManager.Instance.GetCampaign(s_location) != null;
	}

	private static void ShowBanner(Action finishCallback, Action failCallback)
	{
		CrossPromotionCampaign campaign = CrossPromotionManager.Instance.GetCampaign(s_location);
		if (campaign == null)
		{
			failCallback();
			return;
		}
		DestroyBanner();
		s_banner = new GameObject("CrossPromotionBanner").AddComponent<CrossPromotionBanner>();
	}

	private static void DestroyBanner()
	{
		if (s_banner != null)
		{
			Destroy(s_banner.gameObject);
		}
		s_banner = null;
	}
}
