/*
 * Tests timed power-ups. A cell press plays a rewarded ad, grants the boost and starts a bar whose
 * time counts down. The bar stops counting while an ad shows and carries its time over a pause and
 * a relaunch. Launch switches the full tutorial off on the server first; Press, Bar, Fire and Hit
 * then drive the scene. Fire waits out the shot cooldown, and Hit measures one collision's pay
 * into the kitty.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowerUpTests
{
	[Fact]
	public void APowerUpCellPressGrantsItsBoostUntilItsBarRunsOut()
	{
		GameScene s = Launch();
		s.PowerUpsButton.onClick.Invoke();
		Assert.Equal(1, Fire(s));
		Assert.Equal(1UL, Hit(s));

		Press(s, ScriptablePowerUp.Type.DOUBLE_PROFIT);
		Assert.Equal(1, s.PowerUps.GetNumActive());
		// With double profit one hit pays 2 instead of 1.
		Assert.Equal(2UL, Hit(s));
		Assert.Equal("2", Field<Text>(s.Kitty, "m_multiplierAmount").text);
		Assert.True(Field<GameObject>(s.Kitty, "m_cashMultiplierActive").activeSelf);

		// The bar starts at about 120 seconds, so 121 one-second frames run it out; the boost then
		// ends and a hit pays 1 again.
		StandIn.Steps(121, 1f);
		Assert.Equal(0, s.PowerUps.GetNumActive());
		Assert.Equal(1UL, Hit(s));
		Assert.False(Field<GameObject>(s.Kitty, "m_cashMultiplierActive").activeSelf);

		Press(s, ScriptablePowerUp.Type.DOUBLE_FIRE);
		Assert.Equal(2, Fire(s));
	}

	[Fact]
	public void GrantingARunningPowerUpAgainAddsTimeToItsOneBar()
	{
		GameScene s = Launch();
		Press(s, ScriptablePowerUp.Type.DOUBLE_PROFIT);
		StandIn.Steps(20, 1f);
		// 20 one-second frames leave 99 of the bar's time.
		Assert.Equal(99, Bar(s).GetRemainingTime());

		Press(s, ScriptablePowerUp.Type.DOUBLE_PROFIT);
		Assert.Equal(1, s.PowerUps.GetNumActive());
		// The second grant adds its full 120 to what remains: 99 + 120 = 219. The start time is
		// set to that sum, so the bar counts from full.
		Assert.Equal(219, Bar(s).GetRemainingTime());
		Assert.Equal(219, Bar(s).GetStartTime());
	}

	[Fact]
	public void BarsStopCountingWhileAnAdShows()
	{
		GameScene s = Launch();
		Press(s, ScriptablePowerUp.Type.DOUBLE_PROFIT);
		PowerUpBar bar = Bar(s);
		int before = bar.GetRemainingTime();

		// Another power-up's ad, in frames of ten seconds, until it is granted.
		Cell(s, ScriptablePowerUp.Type.DOUBLE_DAMAGE).GetComponentInChildren<Button>().onClick.Invoke();
		int frames = 0;
		// Runs at most 10 frames of ten seconds; the second power-up must be granted after 2 to 9
		// of them.
		while (s.PowerUps.GetNumActive() < 2 && frames < 10)
		{
			StandIn.Step(10f);
			frames++;
		}
		Assert.InRange(frames, 2, 9);
		// Only the frame in which the ad closed counts.
		Assert.InRange(bar.GetRemainingTime(), before - 10, before);

		// An interstitial whose show fails ends the pause.
		before = bar.GetRemainingTime();
		// Offline the interstitial cannot show.
		StandIn.Online = false;
		Core.Ads.AdsManager.Instance.TryToShowInterstitial("interstitial_collect_kitty");
		StandIn.Steps(3, 10f);
		// Three ten-second frames must take 20 to 31 seconds off: the failed show may hold at most
		// one frame, plus one second of rounding.
		Assert.InRange(bar.GetRemainingTime(), before - 31, before - 20);
	}

	[Fact]
	public void BarsKeepTheirTimeLessTheTimeAwayOverAPauseAndARelaunch()
	{
		GameScene s = Launch();
		Press(s, ScriptablePowerUp.Type.DOUBLE_PROFIT);
		int before = Bar(s).GetRemainingTime();

		StandIn.Pause(true);
		// Written during the pause and set 30000 ms back, so the resume subtracts 30 seconds.
		SaveDataManager.SetLong(BucketGameplay.SUSPEND_TIMESTAMP_POWER, Core.Utils.Date.GetEpochTimeMills() - 30000);
		StandIn.Pause(false);
		StandIn.Step();
		// 30 or 31 less; the extra second comes from the frame after the resume.
		Assert.InRange(Bar(s).GetRemainingTime(), before - 31, before - 30);
		int left = Bar(s).GetRemainingTime();

		s = Scenes.Relaunch();
		Assert.Equal(1, s.PowerUps.GetNumActive());
		Assert.Equal(ScriptablePowerUp.Type.DOUBLE_PROFIT, Bar(s).GetPowerUpType());
		// After the relaunch the bar has lost at most a second, and its boost shows on the kitty
		// again.
		Assert.InRange(Bar(s).GetRemainingTime(), left - 1, left);
		Assert.Equal("2", Field<Text>(s.Kitty, "m_multiplierAmount").text);
	}

	/// <summary>A new install with the full tutorial, which takes over the tabs, switched off on the server.</summary>
	private static GameScene Launch()
	{
		StandIn.Reset();
		GameServer.Backend.Settings["gameplaySettings"]["tutorialSettings"]["fullTutorial"] = false;
		GameScene s = GameScene.Build();
		StandIn.Steps(10);
		return s;
	}

	private static PowerUpCell Cell(GameScene s, ScriptablePowerUp.Type type)
	{
		return s.PowerUps.GetComponentsInChildren<PowerUpCell>().First(c => c.GetPowerUpType() == type);
	}

	/// <summary>Presses the cell and lets its rewarded ad play to the end.</summary>
	private static void Press(GameScene s, ScriptablePowerUp.Type type)
	{
		Cell(s, type).GetComponentInChildren<Button>().onClick.Invoke();
		StandIn.Steps(5);
	}

	private static PowerUpBar Bar(GameScene s)
	{
		// Bars sit under the gameplay object's parent; Single() throws if there is none or more
		// than one, so this also checks that a repeated grant made no second bar.
		return s.Gameplay.transform.parent.GetComponentsInChildren<PowerUpBar>().Single();
	}

	/// <summary>Fires once, past the cooldown; returns the balls it spawned.</summary>
	private static int Fire(GameScene s)
	{
		StandIn.Steps(60);
		int balls = s.Balls.childCount;
		s.FireButton.onClick.Invoke();
		return s.Balls.childCount - balls;
	}

	/// <summary>One ball-pin collision; returns what it paid into the kitty.</summary>
	private static ulong Hit(GameScene s)
	{
		ulong kitty = s.Kitty.GetKittyAmount();
		// GetChild(0) needs a ball already fired.
		s.Pins.GetComponentInChildren<Pin>().SendMessage("OnCollisionExit2D", new Collision2D(s.Balls.GetChild(0).gameObject));
		return s.Kitty.GetKittyAmount() - kitty;
	}

	private static T Field<T>(object target, string name)
	{
		// Reads a private instance field by name; a wrong name makes GetField return null, and the
		// call then throws.
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
