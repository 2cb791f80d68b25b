using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Ads;
using Evrario;

/// <summary>
/// Full-screen cross-promotion for another app. It is offered to AdsManager as the interstitial
/// that goes before the ad network's, and shown at boot when a campaign names the boot slot.
/// Open goes to the app's page; both buttons close it.
/// </summary>
public class CrossPromotionInterstitialPopup : PopupBase
{
	public new const string PREFAB_NAME = "Prefabs/Popups/CrossPromotionInterstitialPopup";

	private static string s_interstitialLocation;
	private static string s_bootLocation;

	[SerializeField] private Text m_appName;
	private CrossPromotionCampaign m_campaign;

	public static void ConfigureCrossPromotionAds(string interstitialLocation, string bootLocation)
	{
		s_interstitialLocation = interstitialLocation;
		s_bootLocation = bootLocation;
		AdsManager.Instance.SetCrossPromotionInterstialDelegates(ShowInterstitial, CanShowInterstitial, OtherAdShown, IsCoolingDown);
	}

	public static void TryShowBootPromotionInterstitial()
	{
		CrossPromotionCampaign campaign = CrossPromotionManager.Instance.GetCampaign(s_bootLocation);
		if (campaign != null)
		{
			Show(campaign, null);
		}
	}

	/// <summary>
	/// location is the game's interstitial location; the campaign is the one for the
	/// cross-promotion interstitial slot.
	/// </summary>
	private static void ShowInterstitial(Action closeCallback, string location)
	{
		CrossPromotionManager.Instance.SetInterstitialCoolingDown(true);
		Show(CrossPromotionManager.Instance.GetCampaign(s_interstitialLocation), closeCallback);
	}

	private static bool CanShowInterstitial()
	{
		return CrossPromotionManager.Instance.GetCampaign(s_interstitialLocation) != null;
	}

	private static void OtherAdShown()
	{
		CrossPromotionManager.Instance.SetInterstitialCoolingDown(false);
	}

	private static bool IsCoolingDown()
	{
		return CrossPromotionManager.Instance.IsInterstitialCoolingDown();
	}

	private static void Show(CrossPromotionCampaign campaign, Action closeCallback)
	{
		CrossPromotionInterstitialPopup popup = ShowPopup<CrossPromotionInterstitialPopup>(PREFAB_NAME, (result) =>
		{
			if (closeCallback != null)
			{
				closeCallback();
			}
		});
		popup.m_campaign = campaign;
		popup.m_appName.text = campaign.appName;
	}

	public void OnOpenPressed()
	{
		Application.OpenURL(m_campaign.targetURL);
		Close();
	}

	public void OnClosePressed()
	{
		Close();
	}
}
