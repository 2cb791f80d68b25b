/*
 * Tests the core play loop: firing, hitting pins, clearing a board to level up, board layout,
 * screen scaling, shot cooldowns, damage boosts, prestige balls and pin removal. The helpers find
 * pins in the scene and read their power from the displayed label. Hits are made by sending the
 * collision-exit message by hand, which is how a hit deals damage and pays the kitty here.
 * Power-ups are switched on through GameplayEvents only around the checks that need them, and
 * switched off again afterwards.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	private static Pin[] Pins(GameScene s) { return s.Pins.GetComponentsInChildren<Pin>().Where(p => p != null).ToArray(); }
	/// <summary>
	/// Power is parsed from the pin's label, so these checks follow what the player sees.
	/// </summary>
	private static int Power(Pin pin) { return int.Parse(pin.GetComponentInChildren<Text>().text); }
	/// <summary>
	/// Half the RectTransform width, taking the pin's width as its diameter.
	/// </summary>
	private static float Radius(Pin pin) { return ((RectTransform)pin.transform).sizeDelta.x / 2f; }
	private static void Hit(Pin pin, GameObject ball) { pin.SendMessage("OnCollisionExit2D", new Collision2D(ball)); }

	private static GameObject PrestigeBall(int power)
	{
		BallPrestige ball = Object.Instantiate(Resources.Load<BallPrestige>("Prefabs/BallPrestige"));
		ball.Configure(power);
		return ball.gameObject;
	}

	/// <summary>Pins are apart, inside the board, with the power the level gives (min..max × level × scalar^level).</summary>
	private static void AssertBoard(GameScene s, int level)
	{
		Pin[] pins = Pins(s);
		Assert.InRange(pins.Length, 5, 8);
		// Level 1 gives 1.1, so power 11 to 22; level 2 gives 1.21, so 24.2 and 48.4, truncated to
		// 24 to 48.
		float scalar = Mathf.Pow(1.1f, level);
		foreach (Pin a in pins)
		{
			Assert.InRange(Power(a), (int)(10 * level * scalar), (int)(20 * level * scalar));
			// Each pair must keep at least 20 units between their edges: the centre distance minus
			// both radii.
			foreach (Pin b in pins.Where(b => b != a))
				Assert.True((a.transform.localPosition - b.transform.localPosition).magnitude >= Radius(a) + Radius(b) + 20);
		}
	}

	[Fact]
	public void TapFiresAndClearingTheBoardPaysTheKittyAndLevelsUp()
	{
		GameScene s = Scenes.Fresh();
		AssertBoard(s, 1);

		s.FireButton.onClick.Invoke();
		BallStandard ball = Assert.Single(s.Balls.GetComponentsInChildren<BallStandard>());
		Assert.Equal(0f, ball.GetRigidBody().velocity.x);
		// A straight-up launch, with no sideways speed and an upward speed from 500 to 700.
		Assert.InRange(ball.GetRigidBody().velocity.y, 500f, 700f);

		// The ball touching a pin shakes it.
		Pin first = Pins(s)[0];
		ball.SendMessage("OnCollisionEnter2D", new Collision2D(first.gameObject));
		StandIn.Steps(9);
		Assert.True(first.transform.localScale.x > 1.1f);

		// Bouncy balls: harder bounces while it runs, not compounding hit after hit.
		Vector2 speed = ball.GetRigidBody().velocity;
		GameplayEvents.SendPowerUpActivated(ScriptablePowerUp.Type.BOUNCY_BALLS, true);
		ball.SendMessage("OnCollisionEnter2D", new Collision2D(first.gameObject));
		ball.SendMessage("OnCollisionEnter2D", new Collision2D(first.gameObject));
		// Two bounces while the power-up runs give 1.5 times the speed once, not 1.5 × 1.5 = 2.25,
		// within a tolerance of 3.
		Assert.Equal(speed.y * 1.5f, ball.GetRigidBody().velocity.y, 3f);
		GameplayEvents.SendPowerUpActivated(ScriptablePowerUp.Type.BOUNCY_BALLS, false);

		int levelUps = 0;
		GameplayEvents.GenericEvent counter = () => levelUps++;
		// The handler is removed in finally, so it does not keep counting level-ups in later
		// tests.
		GameplayEvents.LevelUp += counter;
		try
		{
			// The total power is summed before any hit; clearing every pin must pay exactly that
			// into the kitty.
			ulong total = (ulong)Pins(s).Sum(Power);
			LevelUp banner = null;
			// The loop stops at the first level-up. The 1000 bound makes a level-up that never
			// comes fail the assert instead of looping forever.
			for (int i = 0; i < 1000 && levelUps == 0; i++)
			{
				Hit(Pins(s)[0], ball.gameObject);
				// The banner is captured right after each hit, before the next step runs.
				banner = s.LevelManager.GetComponentInChildren<LevelUp>();
				StandIn.Step();
			}
			Assert.Equal(1, levelUps);
			Assert.NotNull(banner);
			Assert.Equal(total, s.Kitty.GetKittyAmount());
			Assert.Equal(2, s.LevelManager.GetLevel());
			AssertBoard(s, 2);
		}
		finally
		{
			GameplayEvents.LevelUp -= counter;
		}
	}

	[Fact]
	public void APinMayStandNearTheBoardsCentre()
	{
		GameScene s = Scenes.Fresh();
		// A fixed seed makes the 20 boards the same on every run, so the result does not vary.
		Random.InitState(1);
		bool near = false;
		for (int i = 0; i < 20 && !near; i++)
		{
			s.LevelManager.NewLevel();
			// Near means the centre lies within two radii plus 20 of the board's origin.
			near = Pins(s).Any(p => p.transform.localPosition.magnitude < 2 * Radius(p) + 20);
		}
		Assert.True(near);
	}

	[Fact]
	public void BallForceIsScaledOnATabletShapedScreen()
	{
		float[] forces = new float[2];
		for (int i = 0; i < 2; i++)
		{
			StandIn.Reset();
			// The first pass uses 1080 × 1920, the second 1536 × 2048, a wider shape (0.5625
			// against 0.75).
			StandIn.SetScreen(1080 + 456 * i, 1920 + 128 * i);
			GameScene s = Scenes.Relaunch();
			// Reseeding before each shot keeps any random part of the launch equal, so only the
			// screen changes the force.
			Random.InitState(7);
			s.FireButton.onClick.Invoke();
			forces[i] = s.Balls.GetComponentInChildren<BallStandard>().GetRigidBody().velocity.y;
		}
		// The tablet-shaped screen launches 1.2 times faster, within 3.
		Assert.Equal(forces[0] * 1.2f, forces[1], 3f);
	}

	[Fact]
	public void ShotsWaitForTheCooldownThatActiveCannonsShorten()
	{
		GameScene s = Scenes.Fresh();
		s.FireButton.onClick.Invoke();
		s.FireButton.onClick.Invoke();
		Assert.Equal(1, s.Balls.childCount);
		StandIn.Steps(25);
		s.FireButton.onClick.Invoke();
		// The first shot was at frame 0, so a tap at frame 25 is refused while one at frame 31
		// fires; the cooldown lies between those.
		Assert.Equal(1, s.Balls.childCount);
		StandIn.Steps(6);
		s.FireButton.onClick.Invoke();
		Assert.Equal(2, s.Balls.childCount);

		// Two cannons: a quarter second between shots.
		GameplayEvents.SendUpgradePurchasedEvent(ScriptableUpgrade.Type.CANNON, new FalafelServerObjects.FalafelUpgrade.UpgradeLevel { parameters = new FalafelServerObjects.FalafelUpgrade.UpgradeParameters { amount = 2 } }, 2);
		StandIn.Steps(31);
		s.FireButton.onClick.Invoke();
		StandIn.Steps(16);
		s.FireButton.onClick.Invoke();
		// Each tap adds one ball, from 2 to 4, so a 16-frame gap now passes the cooldown that 25
		// frames did not before.
		Assert.Equal(4, s.Balls.childCount);
	}

	[Fact]
	public void HitsDealBoostedOrPrestigeDamageCappedAtThePinsPower()
	{
		GameScene s = Scenes.Fresh();
		s.FireButton.onClick.Invoke();
		GameObject ball = s.Balls.GetChild(0).gameObject;
		Pin[] pins = Pins(s);

		// Double damage and double profit: a power-1 ball takes 2 and pays 4.
		int power = Power(pins[0]);
		GameplayEvents.SendPowerUpActivated(ScriptablePowerUp.Type.DOUBLE_DAMAGE, true);
		GameplayEvents.SendPowerUpActivated(ScriptablePowerUp.Type.DOUBLE_PROFIT, true);
		Hit(pins[0], ball);
		Assert.Equal(power - 2, Power(pins[0]));
		Assert.Equal(4ul, s.Kitty.GetKittyAmount());
		// Both boosts are switched off before the prestige hits; otherwise the power-3 ball would
		// deal 6 instead of 3.
		GameplayEvents.SendPowerUpActivated(ScriptablePowerUp.Type.DOUBLE_DAMAGE, false);
		GameplayEvents.SendPowerUpActivated(ScriptablePowerUp.Type.DOUBLE_PROFIT, false);

		// A prestige ball hits with its own power, never more than the pin holds.
		Hit(pins[0], PrestigeBall(3));
		Assert.Equal(power - 5, Power(pins[0]));
		Hit(pins[0], PrestigeBall(1000));
		// The capped hit pays only what the pin had left. The kitty is 4 + 3 + (power − 5) = power
		// + 2.
		Assert.Equal(4ul + (ulong)power - 2, s.Kitty.GetKittyAmount());
		StandIn.Step();
		// The pin is destroyed at zero power, but Unity removes objects only after the frame,
		// hence the step before the null check.
		Assert.True(pins[0] == null);
		Assert.Equal(pins.Length - 1, Pins(s).Length);
	}

	[Fact]
	public void APinOutsideTheSafeAreaIsRemoved()
	{
		GameScene s = Scenes.Fresh();
		Pin[] pins = Pins(s);
		// A full board width right of centre lies outside the safe area.
		pins[0].transform.localPosition = new Vector3(s.Pins.rect.width, 0, 0);
		StandIn.Steps(70);
		Assert.True(pins[0] == null);
		Assert.Equal(pins.Length - 1, Pins(s).Length);
	}

	[Fact]
	public void EveryFifthLevelTriesTheSpecialOffer()
	{
		StandIn.Reset();
		// A special offer triggered by a boot count of 1 is added before the relaunch, so it is
		// available from boot.
		GameServer.Backend.SpecialOffers.Add(new GameServer.ProductSpecialOffer { objectID = "offer", productCode = "no_ads",
			triggers = new[] { new GameServer.ProductSpecialOffer.Trigger { conditionType = "boot_count", value = 1 } } });
		GameScene s = Scenes.Relaunch();
		// Starting at level 4 makes the next level 5.
		SaveDataManager.SetInt("player_level", 4);
		// A power of 100000 clears any pin in one hit.
		GameObject ball = PrestigeBall(100000);
		while (Pins(s).Length > 0 && s.LevelManager.GetLevel() == 4)
		{
			Hit(Pins(s)[0], ball);
			StandIn.Step();
		}
		Assert.Equal(5, s.LevelManager.GetLevel());
		Assert.True(PopupBase.IsTherePopupActive());
	}
}
