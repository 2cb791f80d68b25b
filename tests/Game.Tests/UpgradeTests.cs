/*
 * Checks the upgrade cells against cash, prices and the effects they have on cannons, pins,
 * auto-fire, spawn count, bumpers and ball size, and that those effects come back after a
 * relaunch. Launch marks the tutorial done and relaunches so saved values are read at start. Earn
 * fills the cash with a heavy ball, Buy reports how much cash a purchase took, and Tap fires after
 * the cooldown and returns the new balls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = ScriptableUpgrade.Type;

public class UpgradeTests
{
	/// <summary>The tutorial marked done, then the install launched again with what the setup saved.</summary>
	private static GameScene Launch(System.Action save = null)
	{
		// The setup writes after a fresh start and before the relaunch, so the relaunched scene
		// starts from those saved values. The upgrades tab is then opened.
		Scenes.Fresh();
		PlayerPrefs.SetInt("tutorial_done", 1);
		save?.Invoke();
		GameScene s = Scenes.Relaunch();
		s.UpgradesButton.onClick.Invoke();
		StandIn.Steps(3);
		return s;
	}

	private static UpgradeCell Cell(GameScene s, T type)
	{
		// Inactive cells are included. The result is null when no cell of that type exists, as for
		// BUMPER_WIDTH before any bumper is bought.
		return s.Upgrades.GetComponentsInChildren<UpgradeCell>(true).FirstOrDefault(c => c != null && c.GetUpgradeType() == type);
	}

	/// <summary>
	/// Level is 0 when nothing is saved under upgrade_level_ plus the type name.
	/// </summary>
	private static int Level(T type) { return SaveDataManager.GetInt("upgrade_level_", type.ToString(), 0); }
	/// <summary>
	/// The pin's text holds its remaining power as an integer.
	/// </summary>
	private static int Power(Pin pin) { return int.Parse(pin.GetComponentInChildren<Text>().text); }
	private static float Width(Bumper b) { return b.GetWidth(); }

	/// <summary>A heavy ball clears boards until the kitty holds the amount, then the kitty is collected.</summary>
	private static void Earn(GameScene s, ulong amount)
	{
		// A prestige ball configured with 1000000 is used for every simulated hit until the kitty
		// holds the amount.
		BallPrestige heavy = Object.Instantiate(Resources.Load<BallPrestige>("Prefabs/BallPrestige"));
		heavy.Configure(1000000);
		while (s.Kitty.GetKittyAmount() < amount)
		{
			s.Pins.GetComponentInChildren<Pin>().SendMessage("OnCollisionExit2D", new Collision2D(heavy.gameObject));
			StandIn.Step();
		}
		ulong kitty = s.Kitty.GetKittyAmount();
		s.CollectButton.onClick.Invoke();
		StandIn.Steps(3);
		// Cash must equal the collected kitty, so Earn expects zero cash beforehand.
		Assert.Equal(kitty, s.Kitty.GetCashAmount());
	}

	/// <summary>Buys at the cell and returns the cash it took.</summary>
	private static ulong Buy(GameScene s, T type)
	{
		ulong cash = s.Kitty.GetCashAmount();
		Cell(s, type).BuyUpgrade();
		StandIn.Steps(3);
		// The result is 0 when the purchase is refused.
		return cash - s.Kitty.GetCashAmount();
	}

	/// <summary>Taps after the cooldown and returns the balls the tap fired.</summary>
	private static BallStandard[] Tap(GameScene s)
	{
		// 31 steps wait out the fire cooldown. Balls beyond the earlier child count are the ones
		// this tap fired.
		StandIn.Steps(31);
		int before = s.Balls.childCount;
		s.FireButton.onClick.Invoke();
		return s.Balls.GetComponentsInChildren<BallStandard>().Skip(before).ToArray();
	}

	[Fact]
	public void CollectedCashBuysEachUpgradeAndItsEffectStaysAfterARestart()
	{
		GameScene s = Launch();
		// 3500 covers every purchase below: 200 + 100 + 20 + 150 + 300 + 1500 + 500 + 400 + 250 =
		// 3420.
		Earn(s, 3500);

		Assert.Equal(200ul, Buy(s, T.CANNON_MOVEMENT));
		Assert.NotEqual(0f, s.Cannons[0].GetDirection().x);
		Assert.Equal(100ul, Buy(s, T.CANNON));
		Assert.Equal(1, Level(T.CANNON));
		Assert.True(s.Cannons[1].gameObject.activeSelf);
		Assert.False(s.Cannons[2].gameObject.activeSelf);
		// Over 30 taps, at least one ball must leave from the second cannon's spout.
		Assert.Contains(Enumerable.Range(0, 30).Select(i => Tap(s)[0].transform.position), p => p == s.Cannons[1].GetSpoutPosition());

		Assert.Equal(20ul, Buy(s, T.BALL_POWER));
		Pin pin = s.Pins.GetComponentInChildren<Pin>();
		int power = Power(pin);
		pin.SendMessage("OnCollisionExit2D", new Collision2D(Tap(s)[0].gameObject));
		// After one BALL_POWER level, a single hit takes 2 off the pin's power.
		Assert.Equal(power - 2, Power(pin));

		Assert.Equal(150ul, Buy(s, T.AUTO_FIRE));
		Assert.Equal(3f, s.AutoFire.GetRate());
		int balls = s.Balls.childCount;
		StandIn.Steps(200);
		Assert.True(s.Balls.childCount > balls);
		Assert.InRange(s.AutoFire.GetComponentInChildren<FillBar>().GetComponentInChildren<Image>().fillAmount, 0.01f, 0.99f);

		Assert.Equal(300ul, Buy(s, T.NUM_BALLS_SPAWN));
		Assert.Equal(1500ul, Buy(s, T.NUM_BALLS_SPAWN));
		// After two NUM_BALLS_SPAWN levels, costing 300 and then 1500, one tap fires three balls.
		Assert.Equal(3, Tap(s).Length);

		Assert.Null(Cell(s, T.BUMPER_WIDTH));
		Assert.False(s.Bumpers[0].gameObject.activeSelf);
		Assert.Equal(500ul, Buy(s, T.BUMPER));
		Assert.True(s.Bumpers[0].gameObject.activeSelf);
		Assert.False(s.Bumpers[1].gameObject.activeSelf);
		Assert.Equal(400ul, Buy(s, T.BUMPER_WIDTH));
		// One width level sets every bumper, including the hidden one, to 250.
		Assert.All(s.Bumpers, b => Assert.Equal(250f, Width(b)));

		Assert.Equal(250ul, Buy(s, T.BALL_SIZE));
		Assert.All(Tap(s), b => Assert.Equal(1.1f, b.transform.localScale.x, 3));

		ulong cash = s.Kitty.GetCashAmount();
		// Everything checked below must come back from saved data after the relaunch.
		s = Scenes.Relaunch();
		Assert.Equal(cash, s.Kitty.GetCashAmount());
		Assert.True(s.Cannons[1].gameObject.activeSelf);
		Assert.True(s.Bumpers[0].gameObject.activeSelf);
		Assert.Equal(250f, Width(s.Bumpers[1]));
		Assert.Equal(3f, s.AutoFire.GetRate());
		BallStandard[] shot = Tap(s);
		Assert.Equal(3, shot.Length);
		Assert.Equal(1.1f, shot[0].transform.localScale.x, 3);
		pin = s.Pins.GetComponentInChildren<Pin>();
		power = Power(pin);
		pin.SendMessage("OnCollisionExit2D", new Collision2D(shot[0].gameObject));
		Assert.Equal(power - 2, Power(pin));
	}

	[Fact]
	public void PricesFollowPrestigeAndCashAndSavedLevelsStartTheCells()
	{
		GameScene s = Launch(() =>
		{
			SaveDataManager.SetInt("prestige_level", 2);
			SaveDataManager.SetInt("upgrade_level_", T.BUMPER.ToString(), 1);
			SaveDataManager.SetInt("upgrade_level_", T.BUMPER_WIDTH.ToString(), 3);
			SaveDataManager.SetInt("upgrade_level_", T.CANNON.ToString(), 5);
		});

		// Saved levels reach the effects at start.
		Assert.True(s.Bumpers[0].gameObject.activeSelf);
		Assert.False(s.Bumpers[1].gameObject.activeSelf);
		// Bumper level 1 shows only the first bumper, and width level 3 gives 350.
		Assert.All(s.Bumpers, b => Assert.Equal(350f, Width(b)));
		// A cannon level past the list's end: the last level's four cannons fire.
		Assert.All(s.Cannons, c => Assert.True(c.gameObject.activeSelf));
		Assert.All(Enumerable.Range(0, 30).Select(i => Tap(s)[0].transform.position), p => Assert.Contains(p, s.Cannons.Select(c => c.GetSpoutPosition())));

		// 25 × 3 = 75, rounded down to 70.
		Earn(s, 30100);
		// Earn leaves at least 30100, so the purchase leaves at least 30030 for the steps below.
		Assert.Equal(70ul, Buy(s, T.BALL_POWER));
		Assert.Equal(1, Level(T.BALL_POWER));

		// 25600 × 3 is more than the cash: only the feedback shows.
		UI.UIAnimator feedback = s.Kitty.GetComponentsInChildren<UI.UIAnimator>(true).First(a => a.name == "m_purchaseFeedback");
		Assert.False(feedback.gameObject.activeSelf);
		// Nothing is spent, the level stays at 3 and the width stays at 350.
		Assert.Equal(0ul, Buy(s, T.BUMPER_WIDTH));
		Assert.True(feedback.gameObject.activeSelf);
		Assert.Equal("PurchaseFeedback", feedback.GetCurrentAnim());
		Assert.Equal(3, Level(T.BUMPER_WIDTH));
		Assert.Equal(350f, Width(s.Bumpers[0]));

		// The last bumper level, pressed again before its animation ends: bought once, both bumpers
		// show and the cell hides.
		s.Kitty.SpendAmount(s.Kitty.GetCashAmount() - 30000);
		for (int i = 0; i < 2; i++)
		{
			Button buy = Cell(s, T.BUMPER).GetComponentInChildren<Button>();
			// The interactable check skips the second press while the first purchase is still
			// animating, so 30000 − 15000 = 15000 shows a single charge.
			if (buy.interactable)
				buy.onClick.Invoke();
		}
		StandIn.Steps(3);
		Assert.Equal(15000ul, s.Kitty.GetCashAmount());
		Assert.Equal(2, Level(T.BUMPER));
		Assert.True(s.Bumpers[1].gameObject.activeSelf);
		Assert.False(Cell(s, T.BUMPER).gameObject.activeSelf);

		// An upgrade bought with exactly its price leaves no cash.
		s.Kitty.SpendAmount(s.Kitty.GetCashAmount() - 300);
		Assert.Equal(300ul, Buy(s, T.BALL_POWER));
		Assert.Equal(0ul, s.Kitty.GetCashAmount());
	}
}
