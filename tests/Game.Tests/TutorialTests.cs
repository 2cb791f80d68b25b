/*
 * Walks the first-time tutorial step by step. Each test reads the current step number and the
 * string Shown builds from the active panels and the pointing hand. Launch applies saved prefs and
 * served tutorial settings before the scene is built, helpers fake pin hits, purchases and
 * power-up taps, and relaunches check which step a paused game resumes at. Played pauses the game
 * so the tutorial_played report can be counted.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
	private static GameScene Launch(Action setup)
	{
		// The setup runs after the reset and before Build, so its PlayerPrefs and served settings
		// are in place when the tutorial starts.
		StandIn.Reset();
		setup();
		GameScene s = GameScene.Build();
		StandIn.Steps(10);
		return s;
	}

	/// <summary>
	/// Ftue children 0 to 5 are the step panels and child 6 carries the hand animator.
	/// </summary>
	private static GameObject Tut(GameScene s, int i) { return s.Ftue.transform.GetChild(i).gameObject; }
	private static UI.UIAnimator Hand(GameScene s) { return s.Ftue.transform.GetChild(6).GetComponent<UI.UIAnimator>(); }
	/// <summary>
	/// Panel indices and the hand become one string: panel 2 and the hand active give "2h", the
	/// hand alone gives "h", nothing active gives "".
	/// </summary>
	private static string Shown(GameScene s) { return string.Concat(Enumerable.Range(0, 6).Select(i => Tut(s, i).activeSelf ? i.ToString() : "")) + (Hand(s).gameObject.activeSelf ? "h" : ""); }

	private static void Hit(GameScene s)
	{
		// Sends the pin the same collision-exit message a ball would send, using the first ball
		// under Balls, so a ball must already have been fired.
		s.Pins.GetComponentInChildren<Pin>().SendMessage("OnCollisionExit2D", new Collision2D(s.Balls.GetChild(0).gameObject));
		StandIn.Step();
	}

	private static void ClearBoards(GameScene s, int toLevel)
	{
		// Calls Hit until the level reaches toLevel. It never ends if hits stop levelling up.
		while (s.LevelManager.GetLevel() < toLevel)
			Hit(s);
		StandIn.Step();
	}

	/// <summary>Presses the cell's buy button, whose listener the prefab would carry.</summary>
	private static void Buy(GameScene s, ScriptableUpgrade.Type type)
	{
		// First throws if no cell of that type exists.
		s.Upgrades.GetComponentsInChildren<UpgradeCell>().First(c => c.GetUpgradeType() == type).BuyUpgrade();
		StandIn.Steps(2);
	}

	private static void TakePowerUp(GameScene s, ScriptablePowerUp.Type type)
	{
		PowerUpCell cell = s.PowerUps.GetComponentsInChildren<PowerUpCell>().First(c => c.GetPowerUpType() == type);
		cell.GetComponentInChildren<Button>().onClick.Invoke();
		StandIn.Steps(10);
	}

	private static AnalyticsEvent[] Played()
	{
		// The game is paused so the tutorial report goes out, then resumed so the test can go on.
		// All tutorial_played events so far are returned, which lets callers check that it was
		// reported only once.
		StandIn.Pause(true);
		StandIn.Steps(3);
		StandIn.Pause(false);
		return Backend.AnalyticsEvents.Where(e => e.name == "tutorial_played").ToArray();
	}

	private static void Served(string field, System.Text.Json.Nodes.JsonNode value)
	{
		// Changes the served tutorial settings. It only affects a scene built after the call,
		// which is why tests use it inside Launch's setup.
		Backend.Settings["gameplaySettings"]["tutorialSettings"][field] = value;
	}

	[Fact]
	public void FullTutorialWalksTapCollectBuyPowerUpAndUpgradesThenReportsOnce()
	{
		GameScene s = Launch(() => { });
		// Fixed, distinct positions let the hand-position checks tell each target apart.
		s.Kitty.transform.localPosition = new Vector3(0, 800, 0);
		s.UpgradesButton.transform.localPosition = new Vector3(-300, -900, 0);
		s.PowerUpsButton.transform.localPosition = new Vector3(0, -900, 0);
		s.Upgrades.GetComponent<ScrollRect>().content.localPosition = new Vector3(-100, -500, 0);
		s.PowerUps.GetComponent<ScrollRect>().content.localPosition = new Vector3(100, -500, 0);
		// Step order: 0 fire, 1 hit pins, 2 collect, 3 buy ball power, 4 wait for level 3, 5 open
		// power-ups, 6 take Make It Rain, 7 back to upgrades, 8 done.
		Assert.Equal(0, s.Ftue.CurrentTutorial());
		Assert.Equal("0h", Shown(s));

		s.FireButton.onClick.Invoke();
		StandIn.Step();
		Assert.Equal(1, s.Ftue.CurrentTutorial());
		Assert.Equal("", Shown(s));

		// Step 1 advances on its own after enough hits; the loop stops as soon as the step
		// changes.
		while (s.Ftue.CurrentTutorial() == 1)
			Hit(s);
		Assert.Equal(2, s.Ftue.CurrentTutorial());
		Assert.Equal("1h", Shown(s));
		Assert.Equal(s.Kitty.transform.position, Hand(s).transform.position);

		// Collecting opens the upgrades tab, locks the other tabs and points at an affordable cell.
		s.CollectButton.onClick.Invoke();
		StandIn.Steps(2);
		Assert.Equal(3, s.Ftue.CurrentTutorial());
		Assert.Equal("2h", Shown(s));
		Assert.True(s.Upgrades.gameObject.activeSelf);
		Assert.False(s.PowerUps.gameObject.activeSelf);
		Assert.False(s.PowerUpsButton.interactable);
		Assert.False(s.PrestigeButton.interactable);
		Assert.Equal(s.Upgrades.GetPosition(ScriptableUpgrade.Type.BALL_POWER), Hand(s).transform.position);
		Assert.NotEqual(Vector3.zero, Hand(s).transform.position);

		Buy(s, ScriptableUpgrade.Type.BALL_POWER);
		Assert.Equal(4, s.Ftue.CurrentTutorial());
		Assert.Equal("", Shown(s));
		Assert.True(s.PowerUpsButton.interactable);
		Assert.True(s.PrestigeButton.interactable);

		// Level 2 leaves step 4 in place. Only level 3 moves it to 5 and locks the other tabs.
		ClearBoards(s, 2);
		Assert.Equal(4, s.Ftue.CurrentTutorial());
		ClearBoards(s, 3);
		Assert.Equal(5, s.Ftue.CurrentTutorial());
		Assert.Equal("3h", Shown(s));
		Assert.Equal(s.PowerUpsButton.transform.position, Hand(s).transform.position);
		Assert.False(s.UpgradesButton.interactable);
		Assert.False(s.PrestigeButton.interactable);

		s.PowerUpsButton.onClick.Invoke();
		StandIn.Steps(2);
		Assert.Equal(6, s.Ftue.CurrentTutorial());
		Assert.Equal("4h", Shown(s));
		Assert.Equal(s.PowerUps.GetPosition(ScriptablePowerUp.Type.MAKE_IT_RAIN), Hand(s).transform.position);
		Assert.False(s.UpgradesButton.interactable);
		Assert.False(s.PrestigeButton.interactable);

		TakePowerUp(s, ScriptablePowerUp.Type.MAKE_IT_RAIN);
		Assert.Equal(7, s.Ftue.CurrentTutorial());
		Assert.Equal("5h", Shown(s));
		Assert.Equal(s.UpgradesButton.transform.position, Hand(s).transform.position);
		Assert.True(s.UpgradesButton.interactable);

		s.UpgradesButton.onClick.Invoke();
		StandIn.Step();
		Assert.Equal(8, s.Ftue.CurrentTutorial());
		Assert.Equal("", Shown(s));
		Assert.True(s.PrestigeButton.interactable);
		Assert.True(s.Ftue.HasCompletedFTUE());

		// Tab presses after completion must not add a second report.
		s.PowerUpsButton.onClick.Invoke();
		s.UpgradesButton.onClick.Invoke();
		AnalyticsEvent played = Assert.Single(Played());
		Assert.Equal("True", played.parameters["full_tutorial"]);
		Assert.True(long.Parse(played.parameters["time_spent"]) >= 0);
	}

	[Fact]
	public void ResumeRewindsTheKittyStepAndThePowerUpSteps()
	{
		GameScene s = Launch(() => { });
		s.FireButton.onClick.Invoke();
		while (s.Ftue.CurrentTutorial() == 1)
			Hit(s);
		Assert.Equal(2, s.Ftue.CurrentTutorial());

		// Step 2 resumes as 1, whose Update shows the kitty hand again.
		StandIn.Pause(true);
		// After the relaunch the step number is still 2, while panel 1 and the hand show.
		s = Scenes.Relaunch();
		Assert.Equal(2, s.Ftue.CurrentTutorial());
		Assert.Equal("1h", Shown(s));

		s.CollectButton.onClick.Invoke();
		StandIn.Steps(2);
		Buy(s, ScriptableUpgrade.Type.BALL_POWER);
		// Fire is pressed again so balls keep coming for ClearBoards after the relaunch.
		s.FireButton.onClick.Invoke();
		ClearBoards(s, 3);
		Assert.Equal(5, s.Ftue.CurrentTutorial());

		// Step 5 resumes as 4: nothing shown or locked until the next level-up starts it again,
		// here with the power-ups panel already open, so straight to Make It Rain.
		StandIn.Pause(true);
		s = Scenes.Relaunch();
		Assert.Equal(4, s.Ftue.CurrentTutorial());
		Assert.Equal("", Shown(s));
		Assert.True(s.UpgradesButton.interactable);
		s.PowerUpsButton.onClick.Invoke();
		s.FireButton.onClick.Invoke();
		ClearBoards(s, 4);
		Assert.Equal(6, s.Ftue.CurrentTutorial());
		Assert.Equal("4h", Shown(s));
		Assert.False(s.UpgradesButton.interactable);
	}

	[Fact]
	public void PowerUpStepsAreSkippedWhenAPowerUpWasAlreadyUsed()
	{
		// A long idle time keeps the passive hint out of the way.
		GameScene s = Launch(() => { PlayerPrefs.SetInt("tutorial_level", 4); Served("idleTime", 60000); });
		Assert.Equal(4, s.Ftue.CurrentTutorial());
		s.PowerUpsButton.onClick.Invoke();
		// DOUBLE_FIRE is used before level 3, so reaching level 3 jumps from 4 to 7 with nothing
		// shown, skipping steps 5 and 6.
		TakePowerUp(s, ScriptablePowerUp.Type.DOUBLE_FIRE);
		s.UpgradesButton.onClick.Invoke();
		s.FireButton.onClick.Invoke();
		ClearBoards(s, 3);
		Assert.Equal(7, s.Ftue.CurrentTutorial());
		Assert.Equal("", Shown(s));

		s.PowerUpsButton.onClick.Invoke();
		s.UpgradesButton.onClick.Invoke();
		Assert.Equal(8, s.Ftue.CurrentTutorial());
		Assert.Single(Played());
	}

	[Fact]
	public void PassiveHintShowsAfterIdleTimeUntilEnoughUpgradesAreBought()
	{
		// With fullTutorial false no step panels appear. With idleTime 1000, the hand appears
		// alone after 60 steps with the HandTap animation.
		GameScene s = Launch(() => { Served("fullTutorial", false); Served("idleTime", 1000); });
		Assert.Equal("", Shown(s));
		StandIn.Steps(60);
		Assert.Equal("h", Shown(s));
		Assert.Equal("HandTap", Hand(s).GetCurrentAnim());

		s.FireButton.onClick.Invoke();
		// Collecting at least 500 hides the hint. After idling again it comes back with
		// HandTapCenteredRotated.
		while (s.Kitty.GetKittyAmount() < 500)
			Hit(s);
		s.CollectButton.onClick.Invoke();
		StandIn.Steps(10);
		Assert.Equal("", Shown(s));
		StandIn.Steps(60);
		Assert.Equal("h", Shown(s));
		Assert.Equal("HandTapCenteredRotated", Hand(s).GetCurrentAnim());

		// Four purchases, with BALL_POWER bought twice. After them the hint stops for good,
		// TUTORIAL_DONE_KEY is 1 and one report says full_tutorial False.
		foreach (ScriptableUpgrade.Type type in new[] { ScriptableUpgrade.Type.BALL_POWER, ScriptableUpgrade.Type.CANNON, ScriptableUpgrade.Type.AUTO_FIRE, ScriptableUpgrade.Type.BALL_POWER })
			Buy(s, type);
		StandIn.Steps(120);
		Assert.Equal("", Shown(s));
		Assert.Equal(1, PlayerPrefs.GetInt(FTUE.TUTORIAL_DONE_KEY, 0));
		Assert.Equal("False", Assert.Single(Played()).parameters["full_tutorial"]);

		s = Scenes.Relaunch();
		// Once the tutorial is done, the next launch keeps the Ftue object inactive.
		Assert.False(s.Ftue.gameObject.activeSelf);
	}
}
