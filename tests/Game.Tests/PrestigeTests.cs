/*
 * Tests prestige. Buying a prestige ball resets the run to level 1 with no cash, kitty or
 * upgrades, keeps the ball in play and doubles upgrade prices. A declined popup changes nothing.
 * Launch starts without the full tutorial, and ClearBoardsTo empties pins one by one until the
 * wanted level. Press follows the cell's button and reports whether a press was possible, so the
 * tests can see when a cell is locked or already owned.
 */
using System.Linq;
using System.Reflection;
using GameServer;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrestigeTests
{
	[Fact]
	public void PrestigeRestartsTheGameWithTheBallInPlayAndDoubledPrices()
	{
		GameScene s = Launch();
		s.FireButton.onClick.Invoke();
		// Level 10 is where the fire cell unlocks; before that its button reads Level 10.
		ClearBoardsTo(s, 10);
		StandIn.Steps(60);
		s.CollectButton.onClick.Invoke();
		StandIn.Steps(120);
		UpgradeCell ballPower = Upgrade(s, ScriptableUpgrade.Type.BALL_POWER);
		ballPower.BuyUpgrade();
		StandIn.Steps(5);
		// One purchase raises ball power from 1 to 2.
		Assert.Equal(2, BallPower.GetBallPower());
		Assert.Equal("$100", Field<Text>(Upgrade(s, ScriptableUpgrade.Type.CANNON), "m_costUI").text);
		Hit(s, s.Balls.GetChild(0).gameObject);
		StandIn.Steps(60);
		// A hit by the power-2 ball pays 2 into the kitty.
		Assert.Equal("$2", Field<Text>(s.Kitty, "m_kittyAmountUI").text);
		ulong cash = s.Kitty.GetCashAmount();

		s.PrestigeButton.onClick.Invoke();
		PrestigeCell fire = Cell(s, ScriptablePrestigeBall.Type.FIRE);
		Assert.True(Press(fire));
		Popup(s).OnNo();
		StandIn.Step();
		Assert.False(PopupBase.IsTherePopupActive());
		Assert.Equal(10, s.LevelManager.GetLevel());
		// Declining leaves the level, cash and balls as they were.
		Assert.Equal(cash, s.Kitty.GetCashAmount());
		Assert.Null(s.Balls.GetComponentInChildren<BallPrestige>());

		// The old board is kept so the test can check that every one of its pins is destroyed by
		// the restart.
		Pin[] board = s.Pins.GetComponentsInChildren<Pin>();
		Assert.True(Press(fire));
		Popup(s).OnYes();
		StandIn.Steps(60);

		BallPrestige ball = s.Balls.GetComponentInChildren<BallPrestige>();
		Assert.NotNull(ball);
		// An owned cell is no longer interactable and reads Owned.
		Assert.False(Press(fire));
		Assert.Equal("Owned", Field<Text>(fire, "m_buttonText").text);
		Assert.Equal(1, s.LevelManager.GetLevel());
		Assert.Equal(0UL, s.Kitty.GetCashAmount());
		Assert.Equal(0UL, s.Kitty.GetKittyAmount());
		Assert.Equal("$0", Field<Text>(s.Kitty, "m_kittyAmountUI").text);
		Assert.Equal(0, s.Upgrades.GetTotalLevels());
		Assert.Equal(1, BallPower.GetBallPower());
		// Comparing with null uses Unity's check, which is true for destroyed objects.
		Assert.All(board, pin => Assert.True(pin == null));
		Assert.InRange(s.Pins.GetComponentsInChildren<Pin>().Length, 5, 8);
		Assert.Equal(1, Prestige.Instance.GetLevel());
		s.UpgradesButton.onClick.Invoke();
		StandIn.Step();
		// After one prestige the cannon's price is doubled: $100 becomes $200.
		Assert.Equal("$200", Field<Text>(Upgrade(s, ScriptableUpgrade.Type.CANNON), "m_costUI").text);

		Hit(s, ball.gameObject);
		// The kept prestige ball pays 2 into the emptied kitty even though ball power is back at
		// 1.
		Assert.Equal(2UL, s.Kitty.GetKittyAmount());

		StandIn.Pause(true);
		StandIn.Step();
		// Two presses are recorded at level 10, the declined one and the accepted one, but there
		// is only one acceptance.
		Assert.Equal(new[] { "10", "10" }, Backend.AnalyticsEvents.Where(e => e.name == "prestige_pressed").Select(e => e.parameters["level_number"]));
		Assert.Equal("10", Backend.AnalyticsEvents.Single(e => e.name == "prestige_accepted").parameters["level_number"]);
	}

	[Fact]
	public void APrestigeCellUnlocksAtItsBallsLevel()
	{
		GameScene s = Launch();
		PrestigeCell fire = Cell(s, ScriptablePrestigeBall.Type.FIRE);
		Assert.False(Press(fire));
		Assert.Equal("Level 10", Field<Text>(fire, "m_buttonText").text);

		s.LevelManager.SetLevel(8);
		// SetLevel(8) leaves the player at level 9, one past its argument, and NewLevel then
		// reaches 10.
		Assert.Equal(9, s.LevelManager.GetLevel());
		Assert.False(Press(fire));
		s.LevelManager.NewLevel();
		Assert.True(Press(fire));
		// The energy cell is still locked at level 10.
		Assert.False(Press(Cell(s, ScriptablePrestigeBall.Type.ENERGY)));
	}

	/// <summary>A new install with the full tutorial switched off on the server.</summary>
	private static GameScene Launch()
	{
		StandIn.Reset();
		Backend.Settings["gameplaySettings"]["tutorialSettings"]["fullTutorial"] = false;
		GameScene s = GameScene.Build();
		StandIn.Steps(10);
		return s;
	}

	/// <summary>The ball hits pin after pin until the player reaches the level.</summary>
	private static void ClearBoardsTo(GameScene s, int level)
	{
		GameObject ball = s.Balls.GetChild(0).gameObject;
		while (s.LevelManager.GetLevel() < level)
		{
			Pin pin = s.Pins.GetComponentInChildren<Pin>();
			Text power = Field<Text>(pin, "m_powerUI");
			// Hits repeat until the label reads 0, however much each one deals.
			while (power.text != "0")
				pin.SendMessage("OnCollisionExit2D", new Collision2D(ball));
			// The step lets the level change and the board refill before the level is checked
			// again.
			StandIn.Step();
		}
	}

	private static void Hit(GameScene s, GameObject ball)
	{
		s.Pins.GetComponentInChildren<Pin>().SendMessage("OnCollisionExit2D", new Collision2D(ball));
	}

	private static PrestigeCell Cell(GameScene s, ScriptablePrestigeBall.Type type)
	{
		// Passing true includes inactive cells, so a closed prestige tab does not hide them.
		return s.PrestigeBalls.GetComponentsInChildren<PrestigeCell>(true).First(c => c.GetBallType() == type);
	}

	private static UpgradeCell Upgrade(GameScene s, ScriptableUpgrade.Type type)
	{
		return s.Upgrades.GetComponentsInChildren<UpgradeCell>(true).First(c => c.GetUpgradeType() == type);
	}

	/// <summary>The cell's button, as its prefab wires it: a press calls OnPressed when interactable.
	/// Returns whether it could be pressed; a press runs until the popup shows.</summary>
	private static bool Press(PrestigeCell cell)
	{
		// An unpressable cell returns false without OnPressed being called, as the button would
		// do.
		if (!Field<Button>(cell, "m_button").interactable)
			return false;
		cell.OnPressed();
		StandIn.Steps(2);
		return true;
	}

	private static PopupPrestige Popup(GameScene s)
	{
		return s.Canvas.GetComponentInChildren<PopupPrestige>();
	}

	private static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
