// Stand-in for the ad network SDK's event component: the static events through which the SDK
// reports loads, shows, rewards and failures. The stand-in agent (AdNetworkAgent) raises them
// through the internal Raise* methods; clicks and banner screens never happen here.

using System;
using UnityEngine;

#pragma warning disable CS0067 // clicks and banner screens never happen in the stand-in
/// <summary>
/// Unlike the SDK, where native code sends messages to this component on its GameObject and those
/// messages raise the events, this stub raises the events directly from the static Raise methods,
/// so no instance needs to be in a scene.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
	// Interstitial
	public static event Action onInterstitialAdReadyEvent;
	public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
	public static event Action onInterstitialAdShowSucceededEvent;
	public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
	public static event Action onInterstitialAdClickedEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;

	// Banner
	public static event Action onBannerAdLoadedEvent;
	public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
	public static event Action onBannerAdClickedEvent;
	public static event Action onBannerAdScreenPresentedEvent;
	public static event Action onBannerAdScreenDismissedEvent;
	public static event Action onBannerAdLeftApplicationEvent;

	// Rewarded video
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

	internal static void RaiseInterstitialAdReady()
	{
		if (onInterstitialAdReadyEvent != null) onInterstitialAdReadyEvent();
	}

	internal static void RaiseInterstitialAdLoadFailed(IronSourceError error)
	{
		if (onInterstitialAdLoadFailedEvent != null) onInterstitialAdLoadFailedEvent(error);
	}

	internal static void RaiseInterstitialAdShowSucceeded()
	{
		if (onInterstitialAdShowSucceededEvent != null) onInterstitialAdShowSucceededEvent();
	}

	internal static void RaiseInterstitialAdShowFailed(IronSourceError error)
	{
		if (onInterstitialAdShowFailedEvent != null) onInterstitialAdShowFailedEvent(error);
	}

	internal static void RaiseInterstitialAdOpened()
	{
		if (onInterstitialAdOpenedEvent != null) onInterstitialAdOpenedEvent();
	}

	internal static void RaiseInterstitialAdClosed()
	{
		if (onInterstitialAdClosedEvent != null) onInterstitialAdClosedEvent();
	}

	internal static void RaiseBannerAdLoaded()
	{
		if (onBannerAdLoadedEvent != null) onBannerAdLoadedEvent();
	}

	internal static void RaiseBannerAdLoadFailed(IronSourceError error)
	{
		if (onBannerAdLoadFailedEvent != null) onBannerAdLoadFailedEvent(error);
	}

	internal static void RaiseRewardedVideoAdOpened()
	{
		if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
	}

	internal static void RaiseRewardedVideoAdClosed()
	{
		if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
	}

	internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
	{
		if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available);
	}

	internal static void RaiseRewardedVideoAdStarted()
	{
		if (onRewardedVideoAdStartedEvent != null) onRewardedVideoAdStartedEvent();
	}

	internal static void RaiseRewardedVideoAdEnded()
	{
		if (onRewardedVideoAdEndedEvent != null) onRewardedVideoAdEndedEvent();
	}

	internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement placement)
	{
		if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
	}

	internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error)
	{
		if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(error);
	}
}
