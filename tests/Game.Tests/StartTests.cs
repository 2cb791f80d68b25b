/*
 * Checks two start-up behaviours through the running game scene. Pausing after more than a second
 * of play records one session_length analytics event for the player, resuming starts the next
 * session's timing, and a pause that comes well under a second after launch records nothing. With
 * two popups open, the Escape key closes only the one opened last.
 */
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
		Assert.Equal(1, SaveDataManager.GetInt("session_count", 0));
		// Sleeping 1100 ms puts the session over the 1000 ms limit that the later assertion
		// checks.
		Thread.Sleep(1100);
		StandIn.Pause(true);
		StandIn.Steps(2);

		AnalyticsEvent session = Assert.Single(Backend.AnalyticsEvents, e => e.name == "session_length");
		long start = long.Parse(session.parameters["start_time"]);
		long end = long.Parse(session.parameters["end_time"]);
		long length = long.Parse(session.parameters["session_length"]);
		// The length must equal end minus start, so a start of 5000 and an end of 6150 have to
		// report 1150.
		Assert.Equal(end - start, length);
		Assert.True(length > 1000);
		Assert.Equal(FalafelServer.Instance.AuthDetails.authPlayerId, session.playerID);

		// A resume starts the next session's time.
		StandIn.Pause(false);
		Thread.Sleep(1100);
		StandIn.Pause(true);
		StandIn.Steps(2);
		AnalyticsEvent second = Backend.AnalyticsEvents.Last(e => e.name == "session_length");
		// The second session must not begin before the first one ended. With one 1100 ms sleep,
		// its length falls between 1001 and 2000.
		Assert.True(long.Parse(second.parameters["start_time"]) >= end);
		Assert.InRange(long.Parse(second.parameters["session_length"]), 1001, 2000);

		// A new launch paused at once (well under a second) reports no session.
		Scenes.Relaunch();
		StandIn.Pause(true);
		StandIn.Steps(2);
		// The count stays at two because the launch that pauses at once adds no event.
		Assert.Equal(2, Backend.AnalyticsEvents.Count(e => e.name == "session_length"));
	}

	[Fact]
	public void BackKeyClosesOnlyTheTopPopup()
	{
		GameScene scene = Scenes.Fresh();
		scene.SettingsButton.onClick.Invoke();
		scene.PrestigeBalls.GetComponentInChildren<PrestigeCell>().OnPressed();
		StandIn.Steps(2);
		Assert.NotNull(Object.FindObjectOfType<PopupPrestige>());

		// Escape is pressed while the settings popup and the prestige popup above it are both
		// open.
		StandIn.PressKey(KeyCode.Escape);
		StandIn.Steps(2);

		Assert.Null(Object.FindObjectOfType<PopupPrestige>());
		Assert.NotNull(Object.FindObjectOfType<PopupSettings>());
	}
}
