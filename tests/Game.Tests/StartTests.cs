using System.Linq;
using System.Threading;
using GameServer;
using UI.Popups;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void PausePastOneSecondSendsTheSessionLengthAndUnderOneSecondNone()
	{
		Scenes.Fresh();
		Thread.Sleep(1100);
		StandIn.Pause(true);
		StandIn.Steps(2);

		AnalyticsEvent session = Assert.Single(Backend.AnalyticsEvents, e => e.name == "session_length");
		long start = long.Parse(session.parameters["start_time"]);
		long end = long.Parse(session.parameters["end_time"]);
		long length = long.Parse(session.parameters["session_length"]);
		Assert.Equal(end - start, length);
		Assert.True(length > 1000);
		Assert.Equal(FalafelServer.Instance.AuthDetails.authPlayerId, session.playerID);

		// A new launch paused at once (well under a second) reports no session.
		Scenes.Relaunch();
		StandIn.Pause(true);
		StandIn.Steps(2);
		Assert.Single(Backend.AnalyticsEvents, e => e.name == "session_length");
	}

	[Fact]
	public void BackKeyClosesOnlyTheTopPopup()
	{
		GameScene scene = Scenes.Fresh();
		scene.SettingsButton.onClick.Invoke();
		scene.PrestigeBalls.GetComponentInChildren<PrestigeCell>().OnPressed();
		StandIn.Steps(2);
		Assert.NotNull(Object.FindObjectOfType<PopupPrestige>());

		StandIn.PressKey(KeyCode.Escape);
		StandIn.Steps(2);

		Assert.Null(Object.FindObjectOfType<PopupPrestige>());
		Assert.NotNull(Object.FindObjectOfType<PopupSettings>());
	}
}
