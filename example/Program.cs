using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: builds the scene, steps frames, taps the fire button,
/// delivers the ball–pin collisions the physics would, collects the kitty, pauses and resumes,
/// then prints what the game shows and the analytics events the server received.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameScene scene = GameScene.Build();
		StandIn.Steps(30);

		for (int tap = 0; tap < 3; tap++)
		{
			scene.FireButton.onClick.Invoke();
			StandIn.Steps(40);
		}
		Console.WriteLine("balls fired: " + scene.Balls.childCount + ", pins: " + scene.Pins.childCount);

		// Every ball hits pins until the board clears once.
		int startLevel = scene.LevelManager.GetLevel();
		for (int hit = 0; hit < 1000 && scene.LevelManager.GetLevel() == startLevel; hit++)
		{
			Pin pin = scene.Pins.GetComponentInChildren<Pin>();
			GameObject ball = scene.Balls.GetChild(0).gameObject;
			if (pin != null)
			{
				ball.SendMessage("OnCollisionEnter2D", new Collision2D(pin.gameObject));
				pin.SendMessage("OnCollisionExit2D", new Collision2D(ball));
			}
			StandIn.Step();
		}
		StandIn.Steps(10);
		Console.WriteLine("level: " + scene.LevelManager.GetLevel() + ", kitty: " + scene.Kitty.GetKittyAmount() + ", cash: " + scene.Kitty.GetCashAmount());

		scene.CollectButton.onClick.Invoke();
		StandIn.Steps(120);
		Console.WriteLine("collected: kitty " + scene.Kitty.GetKittyAmount() + ", cash " + scene.Kitty.GetCashAmount());

		// The session is reported only past a second after launch.
		System.Threading.Thread.Sleep(1100);
		// Buys the first upgrade the cash affords, through its cell's button.
		foreach (UpgradeCell cell in scene.Upgrades.GetComponentsInChildren<UpgradeCell>())
		{
			if (cell.GetComponentInChildren<UnityEngine.UI.Button>().interactable)
			{
				cell.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				Console.WriteLine("bought " + cell.GetUpgradeType() + ", cash " + scene.Kitty.GetCashAmount());
				break;
			}
		}
		StandIn.Steps(10);

		StandIn.Pause(true);
		StandIn.Steps(5);
		StandIn.Pause(false);
		StandIn.Steps(30);

		Console.WriteLine("level " + scene.LevelManager.GetLevel() + ", kitty " + scene.Kitty.GetKittyAmount() + ", cash " + scene.Kitty.GetCashAmount());
		Console.WriteLine("analytics events received by the server:");
		foreach (var e in GameServer.Backend.AnalyticsEvents)
			Console.WriteLine("  " + e.name + " " + string.Join(", ", e.parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
