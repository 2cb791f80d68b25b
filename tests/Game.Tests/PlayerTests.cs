/*
 * Tests the player record kept on the backend: one player created and reloaded, install
 * attribution applied once per distinct value, the country taken from the current culture, and
 * server settings replacing the local defaults. Each test relaunches the scene, so what one launch
 * saves is what the next one reads. Backend.Players holds the server-side copy that the asserts
 * inspect.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Core.Utils;
using GameServer;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	private static string Md5(string s)
	{
		// Lower-case hexadecimal MD5 of the UTF-8 text, the form the hash fields are compared in.
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	}

	private static int AttributionEventsSent()
	{
		StandIn.Pause(true);
		StandIn.Steps(3);
		StandIn.Pause(false);
		StandIn.Steps(3);
		// Counts every adAttribution event received so far, across all calls, so a second
		// attribution shows as 2.
		return Backend.AnalyticsEvents.Count(e => e.name == "adAttribution");
	}

	[Fact]
	public void ASecondStartLoadsTheCreatedPlayer()
	{
		Scenes.Fresh();
		string id = PlayerHandler.Instance.GetPlayer().objectID;

		Scenes.Relaunch();

		Assert.Single(Backend.Players);
		Assert.Equal(id, PlayerHandler.Instance.GetPlayer().objectID);
	}

	[Fact]
	public void AConversionBeforeThePlayerIsAppliedOnceItArrivesAndOnlyOnce()
	{
		StandIn.Reset();
		// The conversion data is set before the first launch, while no player exists yet.
		AppsFlyer.MediaSource = "adnet";
		AppsFlyer.Campaign = "spring";
		Scenes.Relaunch();

		GameServer.Acquisition acquisition = Assert.Single(Backend.Players[0].acquisition);
		Assert.Equal("Non-organic", acquisition.status);
		Assert.Equal("adnet", acquisition.source);
		Assert.Equal("spring", acquisition.campaign);
		Assert.Equal(Md5("adnet"), acquisition.sourceHash);
		Assert.Equal(Md5("spring"), acquisition.campaignHash);
		Assert.Equal(1, AttributionEventsSent());
		// The event carries the campaign's hash, not its text.
		Assert.Equal(Md5("spring"), Backend.AnalyticsEvents.First(e => e.name == "adAttribution").parameters["campaign_hash"]);

		// The same data on the next start changes nothing.
		Scenes.Relaunch();

		Assert.Single(Backend.Players[0].acquisition);
		Assert.Equal(1, AttributionEventsSent());

		// Organic data later adds the organic acquisition beside it.
		AppsFlyer.MediaSource = null;
		Scenes.Relaunch();
		// The organic entry is appended at index 1, beside the first.
		Assert.Equal("Organic", Backend.Players[0].acquisition[1].status);
		Assert.Equal(2, AttributionEventsSent());
	}

	[Fact]
	public void TheCountryCodeUpdatesThePlayerOnce()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-GB");
			// Clears cached culture data so the new region is what the launch reads.
			CultureInfo.CurrentCulture.ClearCachedData();
			Scenes.Fresh();
			Assert.Equal("GB", Backend.Players[0].country);
			Assert.Equal("GB", PlayerHandler.Instance.GetPlayer().country);

			// A later answer in the same run is not sent.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			CultureInfo.CurrentCulture.ClearCachedData();
			DeviceSettingsManager.Instance.Settings.RequestProductLocale("no_ads");
			StandIn.Steps(5);
			Assert.Equal("GB", Backend.Players[0].country);

			// A push token, then the next run's country update: each keeps the other.
			AppDelegateLoudspeaker.SendRegisteredForRemoteNotifications("token1");
			StandIn.Steps(3);
			Assert.Equal("GB", Backend.Players[0].country);
			Scenes.Relaunch();
			Assert.Equal("FR", Backend.Players[0].country);
			Assert.Equal("token1", Backend.Players[0].pushNotificationToken);
		}
		finally
		{
			// The culture is process-wide, so it is restored even when an assert fails.
			CultureInfo.CurrentCulture = culture;
			CultureInfo.CurrentCulture.ClearCachedData();
		}
	}

	[Fact]
	public void SettingsFromTheServerReplaceTheDefaultsAndAreAnnounced()
	{
		StandIn.Reset();
		// Changed on the backend before the relaunch, so the value 1234 can only come from boot
		// downloading it.
		Backend.Settings["gameplaySettings"]["timeBeforeAFKBonus"] = 1234;
		int updates = 0;
		Action counter = () => updates++;
		Evrario.Utils.EvrarioEvents.GameSettingsUpdated += counter;
		try
		{
			Scenes.Relaunch();
		}
		finally
		{
			// Removed in finally so the static event does not keep counting in later tests.
			Evrario.Utils.EvrarioEvents.GameSettingsUpdated -= counter;
		}

		// One announcement for the launch.
		Assert.Equal(1, updates);
		Assert.Equal(1234L, FalafelGameSettingsManager.Instance.GetGameSettings().gameplaySettings.timeBeforeAFKBonus);
	}
}
