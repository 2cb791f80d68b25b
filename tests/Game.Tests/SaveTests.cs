/*
 * Checks that what the game writes on pause is enough to restore a run. A prestige ball, cash,
 * kitty, a higher level and an upgrade are built up. The app is then paused and ended as the
 * system would end it, and the relaunch must show the same state. EndPausedApp carries only the
 * saved bucket strings across the restart, so anything not written at pause time is lost.
 */
using System.Linq;
using UI.Popups;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SaveTests
{
	[Fact]
	public void PlayedStateWrittenOnPauseStartsTheNextLaunch()
	{
		GameScene scene = Scenes.Fresh();
		scene.PrestigeBalls.GetComponentInChildren<PrestigeCell>().OnPressed();
		StandIn.Steps(2);
		Object.FindObjectOfType<PopupPrestige>().OnYes();
		StandIn.Steps(2);

		scene.FireButton.onClick.Invoke();
		StandIn.Steps(40);
		// Hits until the level changes, however many hits that takes.
		for (int level = scene.LevelManager.GetLevel(); scene.LevelManager.GetLevel() == level; )
			HitPin(scene);
		scene.CollectButton.onClick.Invoke();
		StandIn.Steps(120);
		UpgradeCell ballPower = scene.Upgrades.GetComponentsInChildren<UpgradeCell>().First(c => c.GetUpgradeType() == ScriptableUpgrade.Type.BALL_POWER);
		ballPower.BuyUpgrade();
		StandIn.Steps(120);
		HitPin(scene);
		StandIn.Steps(120);
		ulong cash = scene.Kitty.GetCashAmount(), kitty = scene.Kitty.GetKittyAmount();
		int playerLevel = scene.LevelManager.GetLevel();
		// Cash, kitty and level are all required to have moved, so a restore that drops any of
		// them fails.
		Assert.True(cash > 0 && kitty > 0 && playerLevel > 1);

		StandIn.Pause(true);
		EndPausedApp();
		scene = Scenes.Relaunch();

		Assert.Equal(cash, scene.Kitty.GetCashAmount());
		Assert.Equal(kitty, scene.Kitty.GetKittyAmount());
		Assert.Equal(playerLevel, scene.LevelManager.GetLevel());
		Assert.Equal(1, scene.Upgrades.GetTotalLevels());
		Assert.NotNull(scene.Balls.GetComponentInChildren<BallPrestige>());
		Assert.Contains(scene.PrestigeBalls.GetComponentInChildren<PrestigeCell>().GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Owned");
	}

	private static void HitPin(GameScene scene)
	{
		scene.Pins.GetComponentInChildren<Pin>().SendMessage("OnCollisionExit2D", new Collision2D(scene.Balls.GetChild(0).gameObject));
		StandIn.Step();
	}

	/// <summary>The system ends the paused app (no quit message): only what the pause wrote is kept.</summary>
	private static void EndPausedApp()
	{
		// The keys come from new bucket objects, so the test uses the same keys the game writes
		// under.
		string[] buckets = { new BucketGameplay().GetBucketKey(), new BucketStats().GetBucketKey(), new Evrario.Utils.BucketGeneral().GetBucketKey() };
		string[] written = buckets.Select(key => PlayerPrefs.GetString(key)).ToArray();
		// Restart drops everything; only the buckets' strings are put back afterwards.
		StandIn.Restart();
		for (int i = 0; i < buckets.Length; i++)
			PlayerPrefs.SetString(buckets[i], written[i]);
	}
}
