/*
 * Wraps the IronSource SDK to show interstitial, rewarded video and banner ads, and lets outside
 * code plug in cross-promotion ads as delegates. Init starts the SDK and subscribes to purchase
 * events, and OnEnable and OnDisable attach and detach the SDK callbacks. Those callbacks drive
 * the shared state fields that hold pending completion actions, banner load progress and
 * rewarded-video outcome. Ads are gated by a no-ads purchase flag, a banner flag, a timed ad-free
 * window kept in epoch milliseconds, and per-location checks. Game audio is muted while an ad
 * plays and restored when it ends.
 */
#define EVRARIO

using Core.Audio;
using Core.Utils;
using System;
using System.Collections;
using UnityEngine;
using Core.Analytics;
using Core.Events;

namespace Core.Ads
{
public class AdsManager : MonoSingleton<AdsManager>
	{
		#region No Ads Config
		/// <summary>
		/// Hooks for cross-promotion ads, supplied from outside through the Set...Delegates methods
		/// below; the can-show and cooling-down checks return bool so they can veto or prefer a
		/// cross-promo ad.
		/// </summary>
		public delegate void ShowCrossPromotionInterisital(Action closeCallback, string location);
		public delegate bool CanShowCrossPromotionInterisital();
		public delegate bool CanShowIntersitialAtLocation(string location);
		public delegate void CrossPromotionInterstitialOtherAdsShown();

		public delegate void ShowCrossPromotionBanner(Action finishCallback, Action failCallback);
		public delegate bool CanShowCrossPromotionBanner();
		public delegate void DestroyCrossPromotionBanner();
		public delegate bool IsCrossPromoInterstitialCoolingDown();


		/// <summary>
		/// While this stays null, TryToShowInterstitial never shows an interstitial, so some caller
		/// must set it before any interstitial can appear.
		/// </summary>
		private CanShowIntersitialAtLocation m_canShowIntersitialAtLocation = null;

		private ShowCrossPromotionInterisital m_showCrossPromotionIntersitial = null;
		private CanShowCrossPromotionInterisital m_canShowCrossPromotionIntersitial = null;
		private CrossPromotionInterstitialOtherAdsShown m_crossPromotionIntersitialOtherAddShown = null;
		private IsCrossPromoInterstitialCoolingDown m_isCrossPromotionInterstittialCoolingDown = null;

		private ShowCrossPromotionBanner m_showCrossPromotionBanner = null;
		private CanShowCrossPromotionBanner m_canShowCrossPromotionBanner = null;
		private DestroyCrossPromotionBanner m_destroyCrossPromotionBanner = null;

		/// <summary>
		/// True from the moment a cross-promo interstitial is shown until its close callback
		/// reaches CrossPromotionFinished.
		/// </summary>
		private bool m_crossPromotionInterstitialActive = false;

		/// <summary>
		/// Completion action for an IronSource interstitial; it is invoked and cleared on close,
		/// show failure or load failure, so it runs at most once per stored value.
		/// </summary>
		private Action m_interstitialCallback;

		public void SetCanShowIntersitialAtLocationDelegate(CanShowIntersitialAtLocation canShowIntersitialAtLocationDelegate)
		{
			m_canShowIntersitialAtLocation = canShowIntersitialAtLocationDelegate;
		}

		/// <summary>
		/// The can-show and cooling-down delegates must not be null, because TryToShowInterstitial
		/// calls them without a null check once the location gate passes.
		/// </summary>
		public void SetCrossPromotionInterstialDelegates(ShowCrossPromotionInterisital showCrossPromotionDelegate, CanShowCrossPromotionInterisital canShowCrossPromotionInterstitial, CrossPromotionInterstitialOtherAdsShown otherAdShown, IsCrossPromoInterstitialCoolingDown isCrossPromotionInterstitialCoolingDown)
		{
			m_showCrossPromotionIntersitial = showCrossPromotionDelegate;
			m_canShowCrossPromotionIntersitial = canShowCrossPromotionInterstitial;
			m_crossPromotionIntersitialOtherAddShown = otherAdShown;
			m_isCrossPromotionInterstittialCoolingDown = isCrossPromotionInterstitialCoolingDown;
		}

		public void SetCrossPromotionBannerDelegates(ShowCrossPromotionBanner showCrossPromoBanner, CanShowCrossPromotionBanner canShowCrossPromoBanner, DestroyCrossPromotionBanner destroyCrossPromoBanner)
		{
			m_showCrossPromotionBanner = showCrossPromoBanner;
			m_canShowCrossPromotionBanner = canShowCrossPromoBanner;
			m_destroyCrossPromotionBanner = destroyCrossPromoBanner;
		}

		#endregion

		/// <summary>
		/// A rewarded show failure carrying this error code is reported to the caller as
		/// FailedNoInternet instead of Failed.
		/// </summary>
		private const int ERROR_CODE_NO_INTERNET = 520;

		/// <summary>
		/// Outcome passed to the rewarded-video callback; Failed is 0 and the others follow as 1, 2
		/// and 3.
		/// </summary>
		public enum VideoResult
		{
			Failed = 0,
			FailedNoInternet,
			Skipped,
			Finished
		}

		/// <summary>
		/// Audio state saved by OnAdStarted and restored by OnAdFinished; m_adStarted pairs the two
		/// calls so a second start or finish is ignored.
		/// </summary>
		private bool m_wasAudioEnabled;
		private bool m_adStarted;
		private Action<VideoResult> m_userRequestedVideoCallback;

		private IronSourceBannerSize m_bannerSize = IronSourceBannerSize.BANNER;
		private IronSourceBannerPosition m_bannerPosition = IronSourceBannerPosition.TOP;

		// Locations
		private string m_currentInterstitialLocation;
		/// <summary>
		/// Location of the last rewarded request, reused by every later rewarded event for
		/// analytics.
		/// </summary>
		private string m_currentAdRewardLocation;

		// Ads
		private bool m_rewardAdRewarded;
		/// <summary>
		/// m_rewardAdRewarded and m_rewardAdClosed record which of the reward and close events
		/// arrived first, since the SDK may send them in either order.
		/// </summary>
		private bool m_rewardAdClosed;
		private const float REWARD_FAILED_WAIT = 2f;

		private ScreenOrientation m_lastOrientation = ScreenOrientation.Portrait;

		// Banner
		private bool m_bannerAdsEnabled = true;
		/// <summary>
		/// True while a banner request or a shown banner is in progress; LoadBanner does nothing
		/// while it is set, and failure, dismissal or DestroyBanner clears it.
		/// </summary>
		private bool m_bannerLoadingOrShowing;
		private bool m_bannerLoaded;
		/// <summary>
		/// Current banner retry delay in seconds; it doubles after each failed retry and goes back
		/// to AD_RELOAD_WAIT_TIME when a banner loads.
		/// </summary>
		private float m_adReloadTime = 5f;
		private IEnumerator m_bannerWait;
		private const float AD_RELOAD_WAIT_TIME = 5f;

		private bool m_adsEnabled = true;

        // No Ads
        private long m_freeNoAdsEndTime;

		public bool IsCrossPromotionInterstitialActive()
		{
			return m_crossPromotionInterstitialActive;
		}

		protected override void Init()
		{
			// Defaults that return false so the can-show checks are callable before any
			// cross-promotion delegates are set.
			m_canShowCrossPromotionIntersitial = new CanShowCrossPromotionInterisital(DefaultCrossPromotionCall);
			m_isCrossPromotionInterstittialCoolingDown = new IsCrossPromoInterstitialCoolingDown(DefaultCrossPromotionCall);
			m_canShowCrossPromotionBanner = new CanShowCrossPromotionBanner(DefaultCrossPromotionCall);
			gameObject.AddComponent<IronSourceEvents>();

			// Starts the SDK for rewarded video, interstitial and banner units; the
			// IronSourceEvents component added just above receives its callbacks on this
			// GameObject.
			IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);

			// Both purchase events re-check the no-ads purchase, since it may have been made on
			// another device.
			MarketEvents.ProductsFetched += HandleProductsFetched;
			// This gets called when the Inventory is checked (Restored from the Cloud)
			InventoryEvents.InventoryFetched += HandleInventoryFetched;
		}

		private bool DefaultCrossPromotionCall()
		{
			return false;
		}

		/// <summary>
		/// Turns ads off when No Ads is owned, then LoadBanner either requests a banner or, with
		/// ads off, destroys it.
		/// </summary>
		void HandleProductsFetched()
		{
			// Checks if you've purchased the NoAds product, because you might have purchased it on another device
			SetAdsEnabled(!Evrario.Market.ProductManager.Instance.HasPurchasedNoAds());
			LoadBanner();
		}

		void HandleInventoryFetched()
		{
			// Checks if you've purchased the NoAds product, because you might have purchased it on another device
			SetAdsEnabled(!Evrario.Market.ProductManager.Instance.HasPurchasedNoAds());
			LoadBanner();
		}

		protected override void Start()
		{
			base.Start();

			// Only sets the ads flag here; the first banner request waits for a purchase event, a
			// banner toggle or a free-time change.
			SetAdsEnabled(!Evrario.Market.ProductManager.Instance.HasPurchasedNoAds());
		}

		public void EnableBannerAds(bool enabled)
		{
			// Acts only on a real change, so repeated calls with the same value do not reload or
			// destroy the banner.
			if (enabled != m_bannerAdsEnabled) {
				m_bannerAdsEnabled = enabled;
				LoadBanner();
			}
		}

		public bool AreBannerAdsEnabled()
		{
			return m_bannerAdsEnabled;
		}

		protected override void OnEnable()
		{
			// The unsubscribe list in OnDisable must match this one, or a disabled manager keeps
			// receiving SDK callbacks.
			IronSourceEvents.onInterstitialAdReadyEvent += InterstitialReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialShowSuccessEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialShowFailEvent;
			IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

			IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

			IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoStartEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoEndEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
			IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoClickedEvent;
		}

		protected override void OnDisable()
		{
			IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialShowSuccessEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialShowFailEvent;
			IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;

			IronSourceEvents.onBannerAdLoadedEvent -= BannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent -= BannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent -= BannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent -= BannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent -= BannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent -= BannerAdLeftApplicationEvent;

			IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
			IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
			IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
			IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoStartEvent;
			IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoEndEvent;
			IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
			IronSourceEvents.onRewardedVideoAdClickedEvent -= RewardedVideoClickedEvent;
		}

		protected override void Awake()
		{
			base.Awake();
			// Restores the saved orientation, Portrait at first, and disables landscape
			// autorotation before anything else runs.
			LockScreen();
		}

		public void LoadInterstitial()
		{
			// Skips the request when one is already loaded, so repeated calls do not reload a
			// ready interstitial.
			if (!IronSource.Agent.isInterstitialReady())
			{
				IronSource.Agent.loadInterstitial();
			}
		}

		public bool IsInterstitialReady()
		{
			return IronSource.Agent.isInterstitialReady();
		}

		/// <summary>
		/// Returns true only when an ad was actually started; otherwise onFinish runs immediately
		/// so the caller continues either way. Gates in order: ads enabled, the location delegate
		/// allows it, no ad-free time is running, and the placement is not capped, where a null or
		/// empty location skips the cap check.
		/// </summary>
		public bool TryToShowInterstitial(string location, Action onFinish = null)
		{
			// Returns true if it showed an ad.
			if (m_adsEnabled && m_canShowIntersitialAtLocation != null && m_canShowIntersitialAtLocation(location))
			{
				if (DoesUserHaveFreeAdTime() == false)
				{
					if (string.IsNullOrEmpty(location) || !IronSource.Agent.isInterstitialPlacementCapped(location))
					{
						m_currentInterstitialLocation = location;
						// A ready cross-promo ad that is not cooling down wins over IronSource;
						// otherwise the IronSource path is taken.
						bool isCPInterstitialReady = m_canShowCrossPromotionIntersitial();
						bool isIronSourceReady = IronSource.Agent.isInterstitialReady();

						if (isCPInterstitialReady || isIronSourceReady)
						{
							if (isCPInterstitialReady && !m_isCrossPromotionInterstittialCoolingDown())
							{
								m_crossPromotionInterstitialActive = true;
								AdEvents.SendCrossPromotionAdStartedShowEvent();
								// onFinish is wrapped so the active flag is cleared and the shown
								// event sent before the caller's action runs.
								m_showCrossPromotionIntersitial.Invoke(() => CrossPromotionFinished(onFinish), location);
							}
							else
							{
								// Stored before showing so the SDK close or failure callbacks can
								// run it later.
								m_interstitialCallback = onFinish;
								IronSource.Agent.showInterstitial(location);
								AnalyticUAEvents.TryToSendEventYAdsWatchedInXHours();
								AnalyticUAEvents.TryToSendEventYInterAdsWatchedInXHours();
								if (m_crossPromotionIntersitialOtherAddShown != null)
								{
									m_crossPromotionIntersitialOtherAddShown();
								}
							}
							// Sent on both branches, once per interstitial that was started.
							AdEvents.SendAdStartedShowEvent();
							return true;
						}
					}
				}
			}

			// Reports a missed chance: every gate except the cap check passed but IronSource had
			// nothing loaded, for example when the location is allowed, ads are on, and no
			// interstitial is ready.
			if (m_canShowIntersitialAtLocation != null && m_canShowIntersitialAtLocation(location) && m_adsEnabled && !DoesUserHaveFreeAdTime() && !IronSource.Agent.isInterstitialReady()) {
				Dispatcher.SendEvent("ad_interstitial_not_loaded", "location", location);
			}

			// Reached only when nothing was shown, so the caller is never left waiting for a close
			// event.
			if (onFinish != null) {
				onFinish();
			}
			return false;
		}

		/// <summary>
		/// Close callback for the cross-promo interstitial; clears the active flag first so
		/// IsCrossPromotionInterstitialActive is false when the caller's action runs.
		/// </summary>
		void CrossPromotionFinished(Action action)
		{
			m_crossPromotionInterstitialActive = false;
			AdEvents.SendCrossPromotionAdShownEvent();

			if (action != null)
			{
				action();
			}
		}

		#region RewardedVideo

		public bool CanShowUserRequestedAd(string location)
		{
			// True only when a rewarded video is available and the placement is not capped; a null
			// or empty location skips the cap check.
			return (string.IsNullOrEmpty(location) || !IronSource.Agent.isRewardedVideoPlacementCapped(location)) && IronSource.Agent.isRewardedVideoAvailable();
		}

		/// <summary>
		/// Mutes audio and stores the callback before calling the SDK, so a failure or close
		/// reported during the show call still finds the callback; the later opened event calls
		/// OnAdStarted again, which is then a no-op.
		/// </summary>
		public void ShowUserRequestedAd(Action<VideoResult> onFinish, string location)
		{
			m_currentAdRewardLocation = location;
			Dispatcher.SendEvent("ad_reward_displayed", "location", m_currentAdRewardLocation);
			OnAdStarted();
			m_userRequestedVideoCallback = onFinish;
			AdEvents.SendAdStartedShowEvent();
			IronSource.Agent.showRewardedVideo(location);
			AnalyticUAEvents.TryToSendEventYAdsWatchedInXHours();
			AnalyticUAEvents.TryToSendEventYRewardAdsWatchedInXHours();
		}
		#endregion

		void OnApplicationPause(bool isPaused)
		{
			IronSource.Agent.onApplicationPause(isPaused);
		}

		public bool GetAdsEnabled()
		{
			return m_adsEnabled;
		}

		void SetAdsEnabled(bool enabled)
		{
			// Turning ads off removes any banner at once, but turning them on does not load one by
			// itself.
			m_adsEnabled = enabled;
			AdEvents.SendAdsAvailableEvent(m_adsEnabled);
			if (!m_adsEnabled)
			{
				DestroyBanner();
			}
		}

		#region OnFinished Methods
		public void OnPurchasedNoAds()
		{
			SetAdsEnabled(false);
		}

		public void OnAdStarted()
		{
			// Guard so the opened event after ShowUserRequestedAd does not overwrite the saved
			// audio state with the already-muted value.
			if (m_adStarted)
			{
				return;
			}
			m_adStarted = true;
			m_wasAudioEnabled = AudioManager.Instance.AudioEnabled;
			AudioManager.Instance.SetAudioEnable(false, false, false);
		}

		public void OnAdFinished()
		{
			if (!m_adStarted)
			{
				return;
			}
			m_adStarted = false;
			// Restores the audio setting saved at start and resumes the music channel.
			AudioManager.Instance.SetAudioEnable(m_wasAudioEnabled, false, false);
			AudioManager.Instance.UnpauseChannel(AudioManager.Channel.MUSIC, 0f);
		}
		#endregion

		public void UnlockScreen()
		{
			// Saves the current orientation so LockScreen can return to it after landscape is
			// allowed.
			m_lastOrientation = Screen.orientation;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToLandscapeLeft = true;
		}

		public void LockScreen()
		{
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToLandscapeLeft = false;
			Screen.orientation = m_lastOrientation;
		}

		private void LoadBanner()
		{
			if (m_adsEnabled && m_bannerAdsEnabled)
			{
				if (DoesUserHaveFreeAdTime() == false)
				{
					// Prevents a second request while one is pending or a banner is on screen.
					if (!m_bannerLoadingOrShowing)
					{
						// A previously loaded banner is removed before requesting a new one, so
						// only one banner exists at a time.
						if (m_bannerLoaded)
						{
							DestroyBanner();
						}

						// A cross-promo banner is preferred when its delegate allows it; its
						// success and fail callbacks both clear the busy flag and call LoadBanner
						// again.
						bool canDisplayCrossPromoBanner = m_canShowCrossPromotionBanner();
						if (canDisplayCrossPromoBanner)
						{
							m_showCrossPromotionBanner(BannerDisplayedSuccess, FailedLoadCrossPromoBanner);
						}
						else
						{
							IronSource.Agent.loadBanner(m_bannerSize, m_bannerPosition);
						}
						// Set after both branches, so the busy flag covers cross-promo and
						// IronSource requests alike.
						m_bannerLoadingOrShowing = true;
					}
				}
				else {
					DestroyBanner();
				}
			}
			else
			{
				DestroyBanner();
			}
		}

		public void SetBannerPosition(IronSourceBannerPosition pos)
		{
			m_bannerPosition = pos;
		}

		/// <summary>
		/// Removes banners from both sources and clears both flags, which lets the next LoadBanner
		/// start a fresh request.
		/// </summary>
		private void DestroyBanner()
		{
			IronSource.Agent.destroyBanner();
			m_bannerLoaded = false;
			if (m_destroyCrossPromotionBanner != null)
			{
				m_destroyCrossPromotionBanner();
			}
			m_bannerLoadingOrShowing = false;
		}

		/// <summary>
		/// Clears the busy flag so LoadBanner can replace the banner just shown or dismissed.
		/// </summary>
		private void BannerDisplayedSuccess()
		{
			m_bannerLoadingOrShowing = false;
			LoadBanner();
		}

		private void FailedLoadCrossPromoBanner()
		{
			m_bannerLoadingOrShowing = false;
			LoadBanner();
		}

		private void FailedLoadBanner()
		{
			m_bannerLoadingOrShowing = false;
			// Stops any pending retry first so at most one WaitLoadBanner coroutine runs, and
			// keeps the new one in m_bannerWait.
			if (m_bannerWait != null) StopCoroutine(m_bannerWait);
			StartCoroutine(m_bannerWait = WaitLoadBanner());
		}

		#region Coroutines
		/// <summary>
		/// Retry after an interstitial load failure, five seconds later.
		/// </summary>
		private IEnumerator WaitLoadInterstitial()
		{
			yield return new WaitForSeconds(5f);
			LoadInterstitial();
		}

		private IEnumerator WaitLoadBanner()
		{
			yield return new WaitForSeconds(m_adReloadTime);
			// Delay doubles after each retry: waits run 5, 10, 20 seconds until
			// BannerAdLoadedEvent resets it to 5.
			m_adReloadTime *= 2f;
			LoadBanner();
		}

		private IEnumerator WaitRewardAdSkipped()
		{
			yield return new WaitForSeconds(REWARD_FAILED_WAIT);
			// Reports Skipped only if the reward never arrived during the wait; if it did,
			// RewardedVideoAdRewardedEvent already reported Finished and cleared the flag, so this
			// does nothing.
			if (m_rewardAdClosed && m_userRequestedVideoCallback != null)
			{
				m_userRequestedVideoCallback(VideoResult.Skipped);
				m_userRequestedVideoCallback = null;
				m_rewardAdRewarded = false;
				m_rewardAdClosed = false;
				Dispatcher.SendEvent("ad_reward_skipped", "location", m_currentAdRewardLocation);
			}
		}
		#endregion

		#region No Ads

		/// <summary>
		/// If ad-free time is still running, the added time extends it. Otherwise the count starts
		/// from now: for example, now 1,000,000 ms plus 3,600,000 gives an end of 4,600,000.
		/// </summary>
		public void GiveFreeNoAdsTime(long timeToAdd)
		{
			if (DoesUserHaveFreeAdTime())
			{
				m_freeNoAdsEndTime += timeToAdd;
			}
			else {
				m_freeNoAdsEndTime = timeToAdd + m_freeNoAdsEndTime + Date.GetEpochTimeMills();
			}
			// For a positive timeToAdd the window is now open, so LoadBanner takes its destroy
			// branch and removes any banner.
			LoadBanner();
		}

		/// <summary>
		/// Stores the end time as given, in epoch milliseconds, without refreshing the banner.
		/// </summary>
		public void SetFreeNoAdsTime(long time)
		{
			m_freeNoAdsEndTime = time;
		}

		public long GetFreeNoAdsTime()
		{
			return m_freeNoAdsEndTime;
		}

		public bool DoesUserHaveFreeAdTime()
		{
			// Zero or a negative value means no ad-free window.
			if (m_freeNoAdsEndTime <= 0)
				return false;

			if (Date.GetEpochTimeMills() <= m_freeNoAdsEndTime) //good time!
				return true;

			//bad time :/ 
			m_freeNoAdsEndTime = 0;
			// The field is reset before LoadBanner, so the nested DoesUserHaveFreeAdTime call
			// returns false at once instead of recursing; the banner then comes back now that the
			// window has ended.
			LoadBanner();
			return false;
		}

		#endregion

		#region INTERSTITIAL ADS

		private void InterstitialReadyEvent()
		{
			AdEvents.SendInterstitialAdAvailabilityEvent(true);
		}

		private void InterstitialLoadFailedEvent(IronSourceError error)
		{
			// Runs a pending interstitial callback so a caller waiting on a show is released, then
			// retries loading after five seconds.
			if (m_interstitialCallback != null)
			{
				m_interstitialCallback();
				m_interstitialCallback = null;
			}
			StartCoroutine(WaitLoadInterstitial());
		}

		private void InterstitialShowSuccessEvent()
		{
			Dispatcher.SendEvent("ad_interstitial_displayed", "location", m_currentInterstitialLocation);
		}

		private void InterstitialShowFailEvent(IronSourceError error)
		{
			// Counted as an ad shown even though it failed; the caller's callback runs and a new
			// interstitial is requested.
			AdEvents.SendAdShownEvent();
			if (m_interstitialCallback != null)
			{
				m_interstitialCallback();
				m_interstitialCallback = null;
			}
			LoadInterstitial();
			// Reports the location together with the SDK error code and description joined by " :
			// ".
			Dispatcher.SendEvent("ad_interstitial_show_failed", new Dispatcher.Param[] {
				new Dispatcher.Param() { name="location", value = m_currentInterstitialLocation},
				new Dispatcher.Param() { name="ads_provider_error", value =  error.getErrorCode() + " : " + error.getDescription()},
			});
		}

		private void InterstitialAdClickedEvent()
		{
			Dispatcher.SendEvent("ad_interstitial_clicked", "location", m_currentInterstitialLocation);
			AnalyticUAEvents.TryToSendEventYAdsClickedInXHours();
		}

		private void InterstitialAdOpenedEvent()
		{
			OnAdStarted();
		}

		private void InterstitialAdClosedEvent()
		{
			// Restores audio before running the caller's callback, then requests the next
			// interstitial.
			OnAdFinished();
			if (m_interstitialCallback != null)
			{
				m_interstitialCallback();
				m_interstitialCallback = null;
			}

			Dispatcher.SendEvent("ad_interstitial_closed", "location", m_currentInterstitialLocation);
			AdEvents.SendInterstitialAdShownEvent();
			AdEvents.SendAdShownEvent();
			LoadInterstitial();
		}
		#endregion

		#region BANNER ADS

		private void BannerAdLoadedEvent()
		{
			// A successful load resets the retry delay, so the next failure waits 5 seconds again.
			m_bannerLoaded = true;
			m_adReloadTime = AD_RELOAD_WAIT_TIME;

			// If banners were turned off while the request was pending, the loaded banner is
			// removed straight away.
			if (!m_bannerAdsEnabled)
			{
				IronSource.Agent.destroyBanner();
				m_bannerLoaded = false;
			}
		}

		private void BannerAdLoadFailedEvent(IronSourceError error)
		{
			FailedLoadBanner();
		}

		private void BannerAdClickedEvent()
		{
			Dispatcher.SendEvent("ad_banner_clicked");
		}

		private void BannerAdScreenPresentedEvent()
		{
		}

		private void BannerAdScreenDismissedEvent()
		{
			// A dismissed banner screen is treated like a finished display, which replaces the
			// banner with a new one.
			BannerDisplayedSuccess();
		}

		private void BannerAdLeftApplicationEvent()
		{
		}

		private void RewardedVideoAdOpenedEvent()
		{
			OnAdStarted();
		}

		private void RewardedVideoAdClosedEvent()
		{
			OnAdFinished();
			Dispatcher.SendEvent("ad_reward_closed", "location", m_currentAdRewardLocation);
			// The reward and close events can come in either order; the result is Finished if the
			// reward already arrived, otherwise the close is noted and WaitRewardAdSkipped gives
			// the reward REWARD_FAILED_WAIT seconds to arrive.
			if (m_userRequestedVideoCallback != null)
			{
				if (m_rewardAdRewarded)
				{
					m_userRequestedVideoCallback(VideoResult.Finished);
					m_userRequestedVideoCallback = null;
					m_rewardAdRewarded = false;
				}
				else {
					m_rewardAdClosed = true;
					StartCoroutine(WaitRewardAdSkipped());
				}
			}
			AdEvents.SendRewardAdShownEvent();
			AdEvents.SendAdShownEvent();
		}

		private void RewardedVideoStartEvent()
		{
		}

		private void RewardedVideoEndEvent()
		{
		}

		private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
		{
			Dispatcher.SendEvent("ad_reward_rewarded", "location", m_currentAdRewardLocation);
			// Mirrors the close handler: if the close already arrived, Finished is reported now;
			// otherwise the reward is noted for the close handler to report.
			if (m_userRequestedVideoCallback != null)
			{
				if (m_rewardAdClosed)
				{
					m_userRequestedVideoCallback(VideoResult.Finished);
					m_userRequestedVideoCallback = null;
					m_rewardAdClosed = false;
				}
				else {
					m_rewardAdRewarded = true;
				}
			}
		}

		private void RewardedVideoAdShowFailedEvent(IronSourceError error)
		{
			Dispatcher.SendEvent("ad_reward_failed", new Dispatcher.Param("location", m_currentAdRewardLocation), new Dispatcher.Param("message", error.getErrorCode() + error.getDescription()));
			OnAdFinished();
			AdEvents.SendAdShownEvent();
			if (m_userRequestedVideoCallback != null)
			{
				// Only the no-internet error code gets its own result; every other failure code
				// maps to Failed, and the callback is cleared after either.
				if(error.getErrorCode() == ERROR_CODE_NO_INTERNET)
				{
					m_userRequestedVideoCallback(VideoResult.FailedNoInternet);
				}
				else
				{
					m_userRequestedVideoCallback(VideoResult.Failed);
				}
				m_userRequestedVideoCallback = null;
			}
		}

		/// <summary>
		/// Forwards SDK availability changes unchanged to listeners of the ad events.
		/// </summary>
		private void RewardedVideoAvailabilityChangedEvent(bool available)
		{
			AdEvents.SendRewardAdAvailabilityEvent(available);
		}

		private void RewardedVideoClickedEvent(IronSourcePlacement placement)
		{
			AnalyticUAEvents.TryToSendEventYAdsClickedInXHours();
		}
		#endregion
	}
}
