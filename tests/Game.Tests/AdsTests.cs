using System;
using System.Collections.Generic;
using Core.Ads;
using Core.Audio;
using GameServer;
using UnityEngine;
using Xunit;

public class AdsTests
{
	// A new install, tutorial off on the server; setup edits the server before boot.
	internal static GameScene Boot(Action setup = null)
	{
		StandIn.Reset();
		Backend.Settings["gameplaySettings"]["tutorialSettings"]["fullTutorial"] = false;
		if (setup != null)
			setup();
		GameScene scene = GameScene.Build();
		StandIn.Steps(10);
		return scene;
	}

	[Fact]
	public void CollectShowsTheInterstitialMutedThenCollectsAndLoadsTheNext()
	{
		GameScene scene = Boot();
		scene.Kitty.AddToKitty(500);
		Assert.True(AdsManager.Instance.IsInterstitialReady());
		Assert.True(AudioManager.Instance.AudioEnabled);

		// The press only starts the ad. After one frame the show is counted, audio is off while
		// the ad plays and the cash is still uncollected; only when the ad closes, within five
		// more frames, do audio and the 500 come back and the next interstitial get loaded.
		scene.CollectButton.onClick.Invoke();
		StandIn.Step();
		Assert.Equal(1, IronSourceStandIn.GetInterstitialShows("interstitial_collect_kitty"));
		Assert.False(AudioManager.Instance.AudioEnabled);
		Assert.Equal(0UL, scene.Kitty.GetCashAmount());

		StandIn.Steps(5);
		Assert.True(AudioManager.Instance.AudioEnabled);
		Assert.Equal(500UL, scene.Kitty.GetCashAmount());
		Assert.True(AdsManager.Instance.IsInterstitialReady());

		int calls = 0;
		// The callback runs once, after the ad closes, and the placement's show count goes from 1
		// to 2.
		Assert.True(AdsManager.Instance.TryToShowInterstitial("interstitial_collect_kitty", () => calls++));
		StandIn.Steps(5);
		Assert.Equal(1, calls);
		Assert.Equal(2, IronSourceStandIn.GetInterstitialShows("interstitial_collect_kitty"));
	}

	[Fact]
	public void InterstitialIsSkippedWithACallbackWhereRefusedWithAdsOffOrAdFree()
	{
		Boot();
		AdsManager ads = AdsManager.Instance;
		int calls = 0;

		// A refused placement still runs the callback, so a caller waiting on it always continues.
		Assert.False(ads.TryToShowInterstitial("interstitial_nowhere", () => calls++));
		Assert.Equal(1, calls);

		// 60 * 60 * 1000 ms is one hour of ad-free time: interstitials are refused, but the
		// callback still runs, and the banner is hidden.
		ads.GiveFreeNoAdsTime(60 * 60 * 1000);
		Assert.False(ads.TryToShowInterstitial("interstitial_collect_kitty", () => calls++));
		Assert.Equal(2, calls);
		Assert.False(IronSourceStandIn.BannerShowing);

		// The ad-free time has run out: ads and the banner come back.
		ads.SetFreeNoAdsTime(Core.Utils.Date.GetEpochTimeMills() - 1);
		Assert.False(ads.DoesUserHaveFreeAdTime());
		StandIn.Steps(2);
		Assert.True(IronSourceStandIn.BannerShowing);
		Assert.True(ads.TryToShowInterstitial("interstitial_collect_kitty", () => calls++));
		StandIn.Steps(5);

		ads.OnPurchasedNoAds();
		StandIn.Steps(5);
		Assert.False(IronSourceStandIn.BannerShowing);
		Assert.False(ads.TryToShowInterstitial("interstitial_collect_kitty", () => calls++));
		// Four calls: three refusals (the unknown placement, the ad-free hour, after buying
		// no-ads) plus the one ad shown after the free time ran out, which is also the only
		// counted show.
		Assert.Equal(4, calls);
		Assert.Equal(1, IronSourceStandIn.GetInterstitialShows("interstitial_collect_kitty"));

		// Time given after an end that has passed, but that no query has cleared, counts from now.
		ads.SetFreeNoAdsTime(Core.Utils.Date.GetEpochTimeMills() - 2 * 60 * 60 * 1000);
		ads.GiveFreeNoAdsTime(60 * 60 * 1000);
		Assert.True(ads.DoesUserHaveFreeAdTime());
	}

	[Fact]
	public void RewardedVideoReportsFinishedInEitherOrderSkippedAndNoInternet()
	{
		Boot();
		var results = new List<AdsManager.VideoResult>();
		// The same placement is tried with the reward arriving before the close, after it, and not
		// at all. Each attempt gets 200 frames to finish and must leave audio back on.
		foreach (IronSourceStandIn.RewardDelivery delivery in new[] { IronSourceStandIn.RewardDelivery.BeforeClose, IronSourceStandIn.RewardDelivery.AfterClose, IronSourceStandIn.RewardDelivery.Skipped })
		{
			IronSourceStandIn.Reward = delivery;
			Assert.True(AdsManager.Instance.CanShowUserRequestedAd("reward_double_kitty"));
			AdsManager.Instance.ShowUserRequestedAd(results.Add, "reward_double_kitty");
			StandIn.Steps(200);
			Assert.True(AudioManager.Instance.AudioEnabled);
		}
		// Offline, the request fails with FailedNoInternet within five frames, and the results
		// arrive in request order.
		StandIn.Online = false;
		AdsManager.Instance.ShowUserRequestedAd(results.Add, "reward_double_kitty");
		StandIn.Steps(5);

		Assert.Equal(new[] { AdsManager.VideoResult.Finished, AdsManager.VideoResult.Finished, AdsManager.VideoResult.Skipped, AdsManager.VideoResult.FailedNoInternet }, results);
		Assert.True(AudioManager.Instance.AudioEnabled);
	}

	[Fact]
	public void FailedBannerIsRetriedAfterFiveThenTenSeconds()
	{
		// Banner loads fail from boot on, so every load after boot is a retry.
		Boot(() => IronSourceStandIn.FailBannerLoads = true);
		List<float> loads = IronSourceStandIn.BannerLoadTimes;
		int bootLoads = loads.Count;
		Assert.True(bootLoads >= 1);
		float lastBootLoad = loads[bootLoads - 1];

		// Over these frames there are exactly two more loads: the first 5 s after the last boot
		// load, the second 10 s after that. Each bound allows 0.1 s for frame rounding.
		StandIn.Steps(20 * 60);
		Assert.Equal(bootLoads + 2, loads.Count);
		Assert.InRange(loads[bootLoads] - lastBootLoad, 5f, 5.1f);
		Assert.InRange(loads[bootLoads + 1] - loads[bootLoads], 10f, 10.1f);
	}

	[Fact]
	public void ServerCrossPromotionIsShownBeforeTheNetworkInterstitial()
	{
		// A server campaign placed at "Interstitial" is shown as a popup in place of the network's
		// ad, so the network's count stays 0. The callback runs only once the popup's open button
		// is pressed, and its URL is recorded.
		Boot(() => Backend.CrossPromotions.Add(new CrossPromotionCampaign { objectID = "cp1", locations = new[] { "Interstitial" }, appName = "Other Game", targetURL = "https://example.com/other" }));
		int calls = 0;

		Assert.True(AdsManager.Instance.TryToShowInterstitial("interstitial_collect_kitty", () => calls++));
		StandIn.Steps(3);
		Assert.True(AdsManager.Instance.IsCrossPromotionInterstitialActive());
		Assert.True(PopupBase.IsTherePopupActive());
		Assert.Equal(0, IronSourceStandIn.GetInterstitialShows("interstitial_collect_kitty"));
		UnityEngine.Object.FindObjectOfType<CrossPromotionInterstitialPopup>().OnOpenPressed();
		StandIn.Steps(3);
		Assert.Equal(1, calls);
		Assert.Contains("https://example.com/other", StandIn.OpenedURLs);

		// Then the two take turns: the network's interstitial is next.
		Assert.True(AdsManager.Instance.TryToShowInterstitial("interstitial_collect_kitty", () => calls++));
		StandIn.Steps(5);
		Assert.Equal(2, calls);
		Assert.Equal(1, IronSourceStandIn.GetInterstitialShows("interstitial_collect_kitty"));
	}

	[Fact]
	public void PressingTheCrossPromotionBannerOrSettingsSlotOpensTheCampaign()
	{
		GameScene scene = Boot(() => Backend.CrossPromotions.Add(new CrossPromotionCampaign { objectID = "cp2", locations = new[] { "Banner", "Settings Popup" }, appName = "Other Game", targetURL = "https://example.com/other" }));
		CrossPromotionBanner banner = UnityEngine.Object.FindObjectOfType<CrossPromotionBanner>();
		banner.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		StandIn.Step();
		// The press opens the campaign once. The pressed banner is destroyed, so it compares equal
		// to null, and a new banner takes its place.
		Assert.Equal("https://example.com/other", Assert.Single(StandIn.OpenedURLs));
		Assert.True(banner == null);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CrossPromotionBanner>());

		scene.SettingsButton.onClick.Invoke();
		// The settings popup's cross-promotion slot opens the same campaign again, giving two
		// recorded URLs.
		UnityEngine.Object.FindObjectOfType<CrossPromotionAmbient>().GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.Equal(2, StandIn.OpenedURLs.Count);
	}
}
