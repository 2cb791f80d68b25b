/*
 * Tests the bonus a player earns while the app is paused. Each case moves the saved pause time
 * back, resumes, and checks the popup raised on resume against the cash auto-fire would have made
 * in that time. TutorialDone and Away set up each case, Earned computes the expected amount, and
 * Shown reads the popup's private amount text by reflection. The collect, double and offline
 * double paths all add to one cash total, so the first test's steps must run in their order.
 */
using System.Reflection;
using Core.Utils;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AwayTests
{
	/// <summary>
	/// Ten minutes in milliseconds, the unit of the saved timestamp and Date.GetEpochTimeMills: 10
	/// × 60 × 1000 = 600000.
	/// </summary>
	private const long TEN_MINUTES = 10 * 60 * 1000;

	/// <summary>A player past the full tutorial (its saved step is the last one).</summary>
	private static GameScene TutorialDone()
	{
		StandIn.Reset();
		PlayerPrefs.SetInt("tutorial_level", 8);
		return Scenes.Relaunch();
	}

	/// <summary>Pauses, moves the saved pause time back by the given milliseconds, resumes.</summary>
	private static PopupWhileAway Away(long millis)
	{
		StandIn.Pause(true);
		StandIn.Step();
		// Rewritten while paused and before resume, so the resume measures the time away from this
		// shifted value.
		SaveDataManager.SetString("suspend_timestamp", (Date.GetEpochTimeMills() - millis).ToString());
		StandIn.Pause(false);
		StandIn.Steps(5);
		return Object.FindObjectOfType<PopupWhileAway>();
	}

	private static ulong Earned(GameScene scene, long millis)
	{
		// Whole shots in the period times ball power; for example a rate of 0.5 s and power 2 give
		// 600000 / 500 = 1200 shots, so 2400, with any partial shot dropped by the integer
		// division.
		return (ulong)(millis / (long)(scene.AutoFire.GetRate() * 1000)) * (ulong)BallPower.GetBallPower();
	}

	private static string Shown(PopupWhileAway popup)
	{
		return ((Text)typeof(PopupWhileAway).GetField("m_amountUI", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup)).text;
	}

	[Fact]
	public void TimeAwayIsShownThenCollectedOrDoubledIntoCash()
	{
		GameScene scene = TutorialDone();
		ulong earned = Earned(scene, TEN_MINUTES);
		Assert.True(earned > 0);

		PopupWhileAway popup = Away(TEN_MINUTES);
		Assert.Equal("$" + scene.Kitty.GetStringAmount(earned), Shown(popup));
		popup.OnCollectPressed();
		StandIn.Steps(60);
		Assert.Null(Object.FindObjectOfType<PopupWhileAway>());
		Assert.Equal(earned, scene.Kitty.GetCashAmount());

		Away(TEN_MINUTES).OnDoublePressed();
		StandIn.Steps(60);
		// The double pays twice the amount on top of the first collect: earned + 2 × earned = 3 ×
		// earned.
		Assert.Equal(3 * earned, scene.Kitty.GetCashAmount());

		// Offline the double fails with its popup, and the amount is still collected.
		StandIn.Online = false;
		Away(TEN_MINUTES).OnDoublePressed();
		StandIn.Steps(60);
		Assert.NotNull(Object.FindObjectOfType<PopupNoConnection>());
		Assert.Equal(4 * earned, scene.Kitty.GetCashAmount());
	}

	[Fact]
	public void NoBonusBeforeTheTutorialEndsOrUnderTheThreshold()
	{
		Scenes.Fresh();
		// Before the tutorial ends no popup appears, so Away returns null.
		Assert.Null(Away(TEN_MINUTES));

		GameScene scene = TutorialDone();
		long threshold = FalafelGameSettingsManager.Instance.GetGameSettings().gameplaySettings.timeBeforeAFKBonus;
		// The amount just under the threshold is checked to be non-zero first, so the missing
		// popup comes from the threshold and not from an empty bonus.
		Assert.True(Earned(scene, threshold - 1000) > 0);
		Assert.Null(Away(threshold - 1000));
	}

	[Fact]
	public void ASecondResumeAddsToTheOpenPopup()
	{
		GameScene scene = TutorialDone();
		PopupWhileAway popup = Away(TEN_MINUTES);
		Assert.Same(popup, Away(TEN_MINUTES));
		// The second resume reuses the open popup, and its amount sums both periods: 2 × earned.
		Assert.Equal("$" + scene.Kitty.GetStringAmount(2 * Earned(scene, TEN_MINUTES)), Shown(popup));
	}
}
