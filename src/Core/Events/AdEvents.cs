namespace Core.Events
{
	/// <summary>
	/// Static event hub for ads. Each Send method checks for null so that raising an event with no
	/// subscribers does nothing. The Send methods for news nobody subscribes to have no event and
	/// do nothing.
	/// </summary>
	public static class AdEvents
	{
		public delegate void AdEvent();
		public delegate void AdAvailabilityEvent(bool available);

		/// <summary>
		/// An interstitial or rewarded ad is about to show.
		/// </summary>
		public static event AdEvent AdStartedShow;
		public static void SendAdStartedShowEvent()
		{
			if (AdStartedShow != null)
			{
				AdStartedShow();
			}
		}

		/// <summary>
		/// An interstitial or rewarded ad was closed.
		/// </summary>
		public static event AdEvent AdShown;
		public static void SendAdShownEvent()
		{
			if (AdShown != null)
			{
				AdShown();
			}
		}

		public static event AdEvent CrossPromotionAdStartedShow;
		public static void SendCrossPromotionAdStartedShowEvent()
		{
			if (CrossPromotionAdStartedShow != null)
			{
				CrossPromotionAdStartedShow();
			}
		}

		public static event AdEvent CrossPromotionAdShown;
		public static void SendCrossPromotionAdShownEvent()
		{
			if (CrossPromotionAdShown != null)
			{
				CrossPromotionAdShown();
			}
		}

		/// <summary>
		/// Ads as a whole were turned on or off (off after the no-ads purchase).
		/// </summary>
		public static void SendAdsAvailableEvent(bool available)
		{
		}

		public static void SendInterstitialAdAvailabilityEvent(bool available)
		{
		}

		public static void SendInterstitialAdShownEvent()
		{
		}

		public static void SendRewardAdShownEvent()
		{
		}

		public static event AdAvailabilityEvent RewardAdAvailability;
		public static void SendRewardAdAvailabilityEvent(bool available)
		{
			if (RewardAdAvailability != null)
			{
				RewardAdAvailability(available);
			}
		}
	}
}
