/*
 * Drives purchases from the no-ads button, the store manager and the settings restore button, then
 * checks them against the recorded backend purchases and the ads state. New installs wipe
 * PlayerPrefs, but the backend's Players and Purchases lists grow across launches, so index 1
 * always means the second install's records. Special-offer checks level the scene to multiples of
 * five and see whether the offer popup opens, depending on boot count, connection, cooldowns and
 * purchases.
 */
using System.Linq;
using System.Collections.Generic;
using Core.Ads;
using Evrario.Market;
using GameServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
	/// <summary>The same device as a new install: the app's saved data is gone, the store and server keep theirs.</summary>
	private static GameScene NewInstall()
	{
		// PlayerPrefs is cleared after the restart and before Build, so the new scene starts with
		// no saved purchase or settings.
		StandIn.Restart();
		PlayerPrefs.DeleteAll();
		GameScene scene = GameScene.Build();
		StandIn.Steps(10);
		return scene;
	}

	[Fact]
	public void NoAdsButtonNeedsAConnectionThenPaymentAndRestoresOnANewInstall()
	{
		GameScene scene = AdsTests.Boot();
		// Offline, a tap only opens the no-connection popup.
		StandIn.Online = false;
		scene.NoAdsButton.onClick.Invoke();
		StandIn.Steps(2);
		Assert.NotNull(Object.FindObjectOfType<PopupNoConnection>());
		StandIn.Online = true;

		// Online but with StoreStandIn.Pays unset, nothing reaches the backend, and the button and
		// ads both stay on.
		scene.NoAdsButton.onClick.Invoke();
		StandIn.Steps(5);
		Assert.Empty(Backend.Purchases);
		Assert.True(scene.NoAdsButton.gameObject.activeSelf);
		Assert.True(AdsManager.Instance.GetAdsEnabled());

		// Once the store pays, there is exactly one no_ads purchase. The button hides, ads turn
		// off and the banner goes away.
		StoreStandIn.Pays = true;
		scene.NoAdsButton.onClick.Invoke();
		StandIn.Steps(5);
		Purchase purchase = Assert.Single(Backend.Purchases);
		Assert.Equal("no_ads", purchase.productCode);
		Assert.True(ProductManager.Instance.HasPurchasedNoAds());
		Assert.False(scene.NoAdsButton.gameObject.activeSelf);
		Assert.False(AdsManager.Instance.GetAdsEnabled());
		Assert.False(IronSourceStandIn.BannerShowing);

		scene = NewInstall();
		// A new install has no saved purchase, so ads are on again until the restore.
		Assert.True(AdsManager.Instance.GetAdsEnabled());
		scene.SettingsButton.onClick.Invoke();
		StandIn.Steps(2);
		Button restore = Object.FindObjectOfType<PopupSettings>().GetComponentsInChildren<Button>().Single(b => b.name == "Restore");
		restore.onClick.Invoke();
		StandIn.Steps(5);
		// The restore is the second backend purchase, flagged restore and tied to the new
		// install's player. The restore button then hides.
		Assert.True(Backend.Purchases[1].restore);
		Assert.Equal(Backend.Players[1].objectID, Backend.Purchases[1].playerID);
		Assert.False(AdsManager.Instance.GetAdsEnabled());
		Assert.False(restore.gameObject.activeSelf);
	}

	[Fact]
	public void ReceiptWithNoPlayerIsSavedAndReplayedOnceAPlayerExists()
	{
		AdsTests.Boot();
		StoreStandIn.Pays = true;
		// A null callback is accepted here and later in RestorePurchases.
		ProductManager.Instance.BuyNoAds(null);
		StandIn.Steps(5);

		// A new install that cannot reach the server has no player: the restored receipt is kept.
		StandIn.Online = false;
		// Offline, the new install has no player. The restored receipt stays in PlayerPrefs under
		// products_restore, the backend still holds one purchase and ads stay on.
		NewInstall();
		ProductManager.Instance.RestorePurchases(null);
		StandIn.Steps(5);
		Assert.Single(Backend.Purchases);
		Assert.True(PlayerPrefs.HasKey("products_restore"));
		Assert.True(AdsManager.Instance.GetAdsEnabled());

		StandIn.Online = true;
		// Relaunching online replays the saved receipt once. It becomes the second purchase for
		// the second player, the key is removed and ads turn off.
		Scenes.Relaunch();
		Assert.Equal(2, Backend.Purchases.Count);
		Assert.Equal(Backend.Players[1].objectID, Backend.Purchases[1].playerID);
		Assert.False(PlayerPrefs.HasKey("products_restore"));
		Assert.False(AdsManager.Instance.GetAdsEnabled());
	}

	[Fact]
	public void SecondPurchaseIsRefusedWhileOneRuns()
	{
		AdsTests.Boot();
		StoreStandIn.Pays = true;
		var results = new List<string>();
		ProductManager.Instance.BuyNoAds((p, r) => results.Add("first " + r));
		// Requested while the no-ads purchase is still running. Its callback never fires, because
		// the results end up holding only the first and next entries.
		ProductManager.Instance.BuyProduct("double_revenue", (p, r) => results.Add("refused " + r));
		StandIn.Steps(5);
		Purchase purchase = Assert.Single(Backend.Purchases);
		Assert.Equal("no_ads", purchase.productCode);

		// Once it has finished, the next one goes through.
		ProductManager.Instance.BuyProduct("double_revenue", (p, r) => results.Add("next " + r));
		StandIn.Steps(5);
		Assert.Equal("double_revenue", Backend.Purchases[1].productCode);
		Assert.Equal(new[] { "first SUCCESS", "next SUCCESS" }, results);
	}

	[Fact]
	public void SpecialOfferShowsAtTheLevelMultipleOnceTriggersAndCooldownsAllow()
	{
		// The cooldown timer is 60 × 60 × 1000 = 3,600,000 ms, one hour, and cooldownBoots is 1.
		// The trigger below asks for boot_count 2.
		ProductSpecialOffer offer = new ProductSpecialOffer { objectID = "offer1", imageURL = "offer1.png", productCode = "double_revenue", locations = new[] { "location_home_screen" }, cooldownTimer = 60 * 60 * 1000, cooldownBoots = 1 };
		offer.triggers = new[] { new ProductSpecialOffer.Trigger { conditionType = "boot_count", value = 2 } };
		GameScene scene = AdsTests.Boot(() => Backend.SpecialOffers.Add(offer));
		// Level 5 is a multiple of five, but this is only the first boot.
		Assert.False(ShowsAtLevel(scene, 5));   // first boot: the trigger wants two

		scene = Scenes.Relaunch();
		Assert.False(ShowsAtLevel(scene, 6));   // not a multiple of 5
		StandIn.Online = false;
		// Even at a multiple of five, the offer does not show while offline.
		Assert.False(ShowsAtLevel(scene, 10));
		StandIn.Online = true;
		Assert.True(SpecialOfferManager.Instance.CanShowSpecialOfferAtLocation("location_home_screen"));
		Assert.True(ShowsAtLevel(scene, 10));

		// Shown once: it waits for a boot since, then for an hour since.
		Assert.False(ShowsAtLevel(scene, 15));
		scene = Scenes.Relaunch();
		// The last-shown time is set two hours back (7,200,000 ms), past the one-hour cooldown.
		// The relaunch above already satisfied the one-boot wait.
		SaveDataManager.SetLong("repeat_cooldown_last_shown_time", "offer1", Core.Utils.Date.GetEpochTimeMills() - 2 * 60 * 60 * 1000);
		Assert.True(ShowsAtLevel(scene, 15));
		// Shown again in this boot, so the boot cooldown blocks level 20 and the location check.
		Assert.False(ShowsAtLevel(scene, 20));
		Assert.False(SpecialOfferManager.Instance.CanShowSpecialOfferAtLocation("location_home_screen"));

		StoreStandIn.Pays = true;
		ProductManager.Instance.BuyProduct("double_revenue", null);
		StandIn.Steps(5);
		// After double_revenue is bought, the offer stays hidden even with its shown count reset
		// to 0.
		SaveDataManager.SetInt("repeat_shown_count", "offer1", 0);
		Assert.False(ShowsAtLevel(scene, 25));
	}

	// SetLevel(n) levels up to n + 1. Closes the offer popup if it came up.
	private static bool ShowsAtLevel(GameScene scene, int level)
	{
		// ShowsAtLevel(scene, 10) calls SetLevel(9), which lands on level 10.
		scene.LevelManager.SetLevel(level - 1);
		StandIn.Step();
		SpecialOfferPopup popup = Object.FindObjectOfType<SpecialOfferPopup>();
		if (popup == null)
			return false;
		// The popup is closed so that the next call's FindObjectOfType can find only a newly
		// opened popup.
		popup.OnClosePressed();
		StandIn.Steps(2);
		return true;
	}
}
