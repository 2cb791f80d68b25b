/*
 * Shows money earned while away and offers to collect it through an interstitial or to watch a
 * rewarded video. The double button is enabled only while the ads manager can show that video, and
 * this is rechecked on each availability event. Both payout paths add m_amount to the Kitty and
 * call CollectVidFinished with whether the video was watched.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Localisation;
using Core.Analytics;
using Core.Events;

namespace UI.Popups
{
	public class PopupWhileAway : PopupBase
	{
		public new const string PREFAB_NAME = "Prefabs/Popups/PopupWhileAway";
		[SerializeField] private Text m_amountUI;
		[SerializeField] private Button m_buttonDouble;
		private ulong m_amount;

		protected override void Awake()
		{
			base.Awake();
			AdEvents.RewardAdAvailability += HandleRewardAdAvailability;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			AdEvents.RewardAdAvailability -= HandleRewardAdAvailability;
		}

		private void HandleRewardAdAvailability(bool available)
		{
			// The event's flag is ignored, and availability is asked of the ads manager directly.
			m_buttonDouble.interactable = MonoSingleton<Core.Ads.AdsManager>.Instance.CanShowUserRequestedAd ("reward_double_while_away");
		}

		protected override void Start()
		{
			base.Start ();
			// Checked once at start, since no availability event may arrive while the popup is
			// open.
			HandleRewardAdAvailability (false);
		}

		public void Configure(ulong amount)
		{
			m_amountUI.text = "$" + Kitty.Instance.GetStringAmount(amount);
			m_amount = amount;
		}

		public void AddAmount(ulong amount)
		{
			m_amount += amount;
			m_amountUI.text = "$" + Kitty.Instance.GetStringAmount(m_amount);
		}

		protected override void Update()
		{
			base.Update();
			// Every frame the label shows m_amount plus the Kitty's current amount, overriding the
			// text set by Configure and AddAmount.
			m_amountUI.text = "$" + Kitty.Instance.GetStringAmount(m_amount + Kitty.Instance.GetKittyAmount());
		}

		public void OnDoublePressed()
		{
			Close();
			MonoSingleton<Core.Ads.AdsManager>.Instance.ShowUserRequestedAd(VideoFinished, "reward_double_while_away");
		}

		private void VideoFinished(Core.Ads.AdsManager.VideoResult result)
		{
			switch(result)
			{
				case Core.Ads.AdsManager.VideoResult.Finished:
				Kitty.Instance.AddToKitty(m_amount);
				Kitty.Instance.CollectVidFinished(true);
				break;
				case Core.Ads.AdsManager.VideoResult.FailedNoInternet:
				ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
				OnCollectPressed();
				break;
				default:
				// Any other result, such as a skipped ad, falls back to the ordinary collect path, as
				// no internet does after its popup.
				OnCollectPressed();
				break;
			}
		}

		public void OnCollectPressed()
		{
			// The popup closes and pays out only in OnInterstitalFinished, the interstitial's
			// callback.
			Core.Utils.MonoSingleton<Core.Ads.AdsManager>.Instance.TryToShowInterstitial ("interstitial_while_away", OnInterstitalFinished);
		}

		private void OnInterstitalFinished()
		{
			Close ();
			Kitty.Instance.AddToKitty(m_amount);
			Kitty.Instance.CollectVidFinished(false);
		}

		protected override void OnBackPressed()
		{
			OnCollectPressed();
		}
	}
}
