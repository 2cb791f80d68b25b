using UnityEngine;
using Xunit;

// The game keeps its state in statics and singletons, as a Unity game does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene on a clean engine and lets it boot.</summary>
public static class Scenes
{
	/// <summary>A new install: empty PlayerPrefs and stand-ins, then the scene and its first frames.</summary>
	public static GameScene Fresh()
	{
		StandIn.Reset();
		return Launch();
	}

	/// <summary>The same install launched again: PlayerPrefs and the server are kept.</summary>
	public static GameScene Relaunch()
	{
		StandIn.Restart();
		return Launch();
	}

	private static GameScene Launch()
	{
		GameScene scene = GameScene.Build();
		StandIn.Steps(10);
		return scene;
	}
}
