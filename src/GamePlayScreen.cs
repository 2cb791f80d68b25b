/*
 * Keeps the gameplay screen's no-ads button in step with ownership of the no-ads product, and
 * starts the purchase when it is pressed. The button's visibility comes from ProductManager at
 * Start and again whenever MarketEvents.ProductsFetched fires. When offline, a press shows the
 * no-connection popup. Otherwise it sends an analytics event and starts the purchase; only a
 * SUCCESS result informs AdsManager and hides the button.
 */
using Core.Analytics;
using Core.Audio;
using UI;
using UnityEngine;
using Core.Utils;
using Evrario.Market;

public class GameplayScreen : global::UI.Screen {
	[SerializeField]
	private GameObject m_noAds;

    protected override void Start()
    {
		base.Start();
		m_noAds.SetActive(!ProductManager.Instance.HasPurchasedNoAds());
		// This subscribes to a static event, so it is removed again in OnDestroy to stop callbacks
		// into a destroyed screen.
		Core.Events.MarketEvents.ProductsFetched += HandleProductsFetched;
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Core.Events.MarketEvents.ProductsFetched -= HandleProductsFetched;
	}

	public void OnNoAdsPressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
		}
		else
		{
			Dispatcher.SendEvent("no_ads_pressed");
			ProductManager.Instance.BuyNoAds(NoAdsFinished);
		}
	}

	private void NoAdsFinished(EvrarioObjects.Product product, ProductManager.PurchaseResult result)
	{
		// Any result other than SUCCESS leaves the button visible so the player can try again.
		if(result != ProductManager.PurchaseResult.SUCCESS)
			return;
		
		MonoSingleton<Core.Ads.AdsManager>.Instance.OnPurchasedNoAds();	

		m_noAds.SetActive(false);
	}

	public void SwitchTab()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.SWITCH_TAB, 1, 1.0f);
	}

	private void HandleProductsFetched () 
	{
		m_noAds.SetActive(!ProductManager.Instance.HasPurchasedNoAds());
	}
}
