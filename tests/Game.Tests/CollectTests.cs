/*
 * Tests moving the kitty into cash: a collect doubled by a rewarded ad, the collect button's glow,
 * and how amounts are abbreviated. PastTutorialWithOffer prepares a player who always gets the
 * double offer. The main test runs a failed offline attempt before a successful one, so the kitty
 * must survive the first attempt and be paid exactly once by the second.
 */
using System.Linq;
using GameServer;
using UI.Popups;
using UnityEngine;
using Xunit;

public class CollectTests
{
	/// <summary>A new install with the tutorial done, the double offer always drawn and its cooldown passed.</summary>
	private static GameScene PastTutorialWithOffer()
	{
		StandIn.Reset();
		PlayerPrefs.SetInt("tutorial_done", 1);
		PlayerPrefs.SetInt("tutorial_level", 8);
		GameScene scene = GameScene.Build();
		StandIn.Steps(10);
		// A chance of 1 makes the double offer come up on every collect.
		FalafelGameSettingsManager.Instance.GetGameSettings().gameplaySettings.collectDoubleChance = 1f;
		// Advances 61 seconds in one-second frames.
		StandIn.Steps(61, 1f);
		return scene;
	}

	[Fact]
	public void CollectDoubledByARewardedAdAfterANoConnectionRetry()
	{
		GameScene scene = PastTutorialWithOffer();
		scene.FireButton.onClick.Invoke();
		// The collision-exit message is sent by hand, so one ball-pin hit pays into the kitty.
		scene.Pins.GetChild(0).gameObject.SendMessage("OnCollisionExit2D", new Collision2D(scene.Balls.GetChild(0).gameObject));
		ulong kitty = scene.Kitty.GetKittyAmount();
		Assert.True(kitty > 0);

		scene.CollectButton.onClick.Invoke();
		StandIn.Online = false;
		Object.FindObjectOfType<PopupDoubleRevenue>().OnYes();
		StandIn.Steps(5);
		Assert.Null(Object.FindObjectOfType<PopupDoubleRevenue>());
		Object.FindObjectOfType<PopupNoConnection>().OnOkPressed();
		StandIn.Steps(2);
		// After the failed attempt cash is still zero, because nothing is collected until the ad
		// succeeds.
		Assert.Equal(0UL, scene.Kitty.GetCashAmount());

		StandIn.Online = true;
		Object.FindObjectOfType<PopupDoubleRevenue>().OnYes();
		StandIn.Steps(120);
		Assert.Equal(2 * kitty, scene.Kitty.GetCashAmount());
		Assert.Equal(0UL, scene.Kitty.GetKittyAmount());
		// The saved values are checked as well as the live ones, so a relaunch would see the
		// doubled cash and an empty kitty.
		Assert.Equal((long)(2 * kitty), SaveDataManager.GetLong("cash"));
		Assert.Equal(0L, SaveDataManager.GetLong("kitty_money"));
		// The session is flushed and two frames run before the analytics events are looked for.
		Core.Analytics.Handler.FlushSession();
		StandIn.Steps(2);
		Assert.Contains(Backend.AnalyticsEvents, e => e.name == "collect_double_offered" && e.parameters["accepted"] == "True");
		Assert.Contains(Backend.AnalyticsEvents, e => e.name == "collect_kitty");
	}

	[Fact]
	public void TheCollectGlowIsFullTwoSecondsAfterALaunch()
	{
		GameScene scene = Scenes.Fresh();
		StandIn.Steps(120);
		Assert.Equal("CollectCrazy", scene.Kitty.GetComponentsInChildren<UI.UIAnimator>().First(a => a.name == "m_animator").GetCurrentAnim());
	}

	[Fact]
	public void AmountsShowOneDecimalOfTheirBand()
	{
		Kitty kitty = Scenes.Fresh().Kitty;
		Assert.Equal("999", kitty.GetStringAmount(999));
		Assert.Equal("1.0K", kitty.GetStringAmount(1000));
		Assert.Equal("12.3K", kitty.GetStringAmount(12345));
		// 999999 shows 999.9K and not 1000.0K, so the decimal is cut and not rounded; 12345 gives
		// 12.3K the same way, and each suffix K, M, B, T, q, Q covers a band 1000 times the last.
		Assert.Equal("999.9K", kitty.GetStringAmount(999999));
		Assert.Equal("2.3M", kitty.GetStringAmount(2345678));
		Assert.Equal("1.2B", kitty.GetStringAmount(1234567890));
		Assert.Equal("1.2T", kitty.GetStringAmount(1234567890123));
		Assert.Equal("1.2q", kitty.GetStringAmount(1234567890123456));
		Assert.Equal("1.2Q", kitty.GetStringAmount(1234567890123456789));
	}
}
