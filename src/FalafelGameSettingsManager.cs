using System;
using System.IO;
using Core.Utils;
using EvrarioServer;
using FalafelServerObjects;
using UnityEngine;

/// <summary>
/// Holds the game settings: the ones last received from the server, else the defaults shipped in
/// Resources/Settings/DefaultGameSettings.json. Fresh settings are asked for at start and raise
/// GameSettingsUpdated when they arrive.
/// </summary>
public class FalafelGameSettingsManager : MonoSingleton<FalafelGameSettingsManager>
{
	private const string SETTINGS_ENDPOINT = "settings/get";
	private const string DEFAULT_SETTINGS_PATH = "Settings/DefaultGameSettings.json";

	private FalafelGameSettings m_defaultSettings;
	private FalafelGameSettings m_serverSettings;

	protected override void Init()
	{
		// The project's Resources folder is copied next to the program.
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", DEFAULT_SETTINGS_PATH);
		m_defaultSettings = JsonUtility.FromJson<FalafelGameSettings>(File.ReadAllText(path));

		FalafelServer.Instance.SendRequest(SETTINGS_ENDPOINT, "{}", HandleSettings, null);
	}

	private void HandleSettings(string reply)
	{
		FalafelGameSettings settings = new ResponseObjectHandler(reply).GetHitFromIndex<FalafelGameSettings>(0);
		if (settings != null)
		{
			m_serverSettings = settings;
			Evrario.Utils.EvrarioEvents.SendGameSettingsUpdatedEvent();
		}
	}

	public FalafelGameSettings GetGameSettings()
	{
		return m_serverSettings != null ? m_serverSettings : m_defaultSettings;
	}

	/// <summary>
	/// What the auto-fire earns in timeAway milliseconds: one shot every AutoFire.GetRate()
	/// seconds, each worth the ball power. 0 when there is no auto-fire.
	/// </summary>
	public ulong GetValueWhileAway(long timeAway)
	{
		AutoFire autoFire = FindObjectOfType<AutoFire>();
		float rate = autoFire != null ? autoFire.GetRate() : 0f;
		if (rate <= 0f || timeAway <= 0)
			return 0;

		ulong shots = (ulong)(timeAway / (rate * 1000.0));
		return shots * (ulong)BallPower.GetBallPower();
	}

	public static bool CanShowInterstitialAtLocation(string location)
	{
		FalafelGameSettings settings = Instance.GetGameSettings();
		return settings.interstitialLocations != null && Array.IndexOf(settings.interstitialLocations, location) >= 0;
	}
}
