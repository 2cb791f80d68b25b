// Stand-in for the ad network SDK's agent (the object behind IronSource.Agent). Loads succeed a
// frame later; a shown ad raises opened, (rewarded,) closed on following frames; while
// StandIn.Online is false a show fails with error 520 and loads fail. The rewarded video loads
// itself after init and after each show, retrying while offline. Results go out through the
// static events of IronSourceEvents; IronSourceStandIn holds what tests set and read.

using System;
using UnityEngine;

public class AdNetworkAgent
{
	internal const int ERROR_NO_ADS = 509;
	internal const int ERROR_NO_INTERNET = 520;
	private const float REWARDED_RETRY_WAIT = 5f;

	// A new init is a new app launch: work scheduled before it is dropped.
	private int m_session;
	private bool m_interstitialReady;
	private bool m_rewardedAvailable;
	private bool m_rewardedLoading;
	private int m_bannerRequest;
	private bool m_bannerShowing;

	internal bool BannerShowing { get { return m_bannerShowing; } }

	public void init(string appKey, params string[] adUnits)
	{
		m_session++;
		m_interstitialReady = false;
		m_rewardedAvailable = false;
		m_rewardedLoading = false;
		m_bannerShowing = false;
		m_bannerRequest++;
		if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0)
		{
			LoadRewardedVideo();
		}
	}

	public void onApplicationPause(bool isPaused)
	{
	}

	#region Interstitial
	public bool isInterstitialReady()
	{
		return m_interstitialReady;
	}

	public void loadInterstitial()
	{
		Later(() =>
		{
			if (StandIn.Online)
			{
				m_interstitialReady = true;
				IronSourceEvents.RaiseInterstitialAdReady();
			}
			else
			{
				IronSourceEvents.RaiseInterstitialAdLoadFailed(NoInternet());
			}
		});
	}

	public bool isInterstitialPlacementCapped(string placement)
	{
		return false;
	}

	public void showInterstitial(string placement)
	{
		IronSourceError error = ShowError(m_interstitialReady);
		if (error != null)
		{
			Later(() => IronSourceEvents.RaiseInterstitialAdShowFailed(error));
			return;
		}
		m_interstitialReady = false;
		IronSourceStandIn.Count(IronSourceStandIn.InterstitialShows, placement);
		Later(() =>
		{
			IronSourceEvents.RaiseInterstitialAdOpened();
			IronSourceEvents.RaiseInterstitialAdShowSucceeded();
			Later(IronSourceEvents.RaiseInterstitialAdClosed);
		});
	}
	#endregion

	#region Rewarded video
	public bool isRewardedVideoAvailable()
	{
		return m_rewardedAvailable;
	}

	public bool isRewardedVideoPlacementCapped(string placement)
	{
		return false;
	}

	public void showRewardedVideo(string placement)
	{
		IronSourceError error = ShowError(m_rewardedAvailable);
		if (error != null)
		{
			Later(() => IronSourceEvents.RaiseRewardedVideoAdShowFailed(error));
			return;
		}
		m_rewardedAvailable = false;
		IronSourcePlacement rewardPlacement = new IronSourcePlacement();
		IronSourceStandIn.RewardDelivery delivery = IronSourceStandIn.Reward;
		Later(() => PlayRewardedVideo(rewardPlacement, delivery));
	}

	private void PlayRewardedVideo(IronSourcePlacement placement, IronSourceStandIn.RewardDelivery delivery)
	{
		IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(false);
		IronSourceEvents.RaiseRewardedVideoAdOpened();
		IronSourceEvents.RaiseRewardedVideoAdStarted();
		if (delivery == IronSourceStandIn.RewardDelivery.BeforeClose)
		{
			Later(() =>
			{
				IronSourceEvents.RaiseRewardedVideoAdEnded();
				IronSourceEvents.RaiseRewardedVideoAdRewarded(placement);
				Later(CloseRewardedVideo);
			});
		}
		else
		{
			// Skipped: closed without reaching the end, so no reward ever comes.
			bool watched = delivery == IronSourceStandIn.RewardDelivery.AfterClose;
			Later(() =>
			{
				if (watched)
				{
					IronSourceEvents.RaiseRewardedVideoAdEnded();
				}
				CloseRewardedVideo();
				if (watched)
				{
					Later(() => IronSourceEvents.RaiseRewardedVideoAdRewarded(placement));
				}
			});
		}
	}

	private void CloseRewardedVideo()
	{
		IronSourceEvents.RaiseRewardedVideoAdClosed();
		LoadRewardedVideo();
	}

	private void LoadRewardedVideo()
	{
		if (m_rewardedLoading)
		{
			return;
		}
		m_rewardedLoading = true;
		Later(() =>
		{
			m_rewardedLoading = false;
			if (StandIn.Online)
			{
				m_rewardedAvailable = true;
				IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true);
			}
			else
			{
				Later(LoadRewardedVideo, REWARDED_RETRY_WAIT);
			}
		});
	}
	#endregion

	#region Banner
	public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
	{
		IronSourceStandIn.BannerLoadTimes.Add(StandIn.Time);
		int request = ++m_bannerRequest;
		Later(() =>
		{
			// A destroy or a newer load since this request drops it.
			if (request != m_bannerRequest)
			{
				return;
			}
			if (!StandIn.Online)
			{
				IronSourceEvents.RaiseBannerAdLoadFailed(NoInternet());
			}
			else if (IronSourceStandIn.FailBannerLoads)
			{
				IronSourceEvents.RaiseBannerAdLoadFailed(new IronSourceError(ERROR_NO_ADS, "No ads to show"));
			}
			else
			{
				m_bannerShowing = true;
				IronSourceEvents.RaiseBannerAdLoaded();
			}
		});
	}

	public void destroyBanner()
	{
		m_bannerRequest++;
		m_bannerShowing = false;
	}
	#endregion

	/// <summary>
	/// Why a show cannot happen, or null when it can: offline first, then nothing loaded.
	/// </summary>
	private IronSourceError ShowError(bool loaded)
	{
		if (!StandIn.Online)
		{
			return NoInternet();
		}
		if (!loaded)
		{
			return new IronSourceError(ERROR_NO_ADS, "No ads to show");
		}
		return null;
	}

	private static IronSourceError NoInternet()
	{
		return new IronSourceError(ERROR_NO_INTERNET, "No internet connection");
	}

	/// <summary>
	/// Runs the action on a later frame unless the agent was replaced or re-initialised meanwhile.
	/// </summary>
	private void Later(Action action, float delaySeconds = 0f)
	{
		int session = m_session;
		StandIn.Schedule(() =>
		{
			if (IronSource.Agent == this && m_session == session)
			{
				action();
			}
		}, delaySeconds);
	}
}
