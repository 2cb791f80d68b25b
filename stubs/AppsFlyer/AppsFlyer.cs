// Stand-in for the AppsFlyer attribution SDK's Unity plugin. Started with the callback object's
// name, it answers the install's conversion data (organic unless a test sets a media source and
// campaign) to that object's didReceiveConversionData on a later frame.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class AppsFlyer
{
	/// <summary>The attributed media source; null means an organic install.</summary>
	public static string MediaSource;
	/// <summary>The attributed campaign (sent with a media source).</summary>
	public static string Campaign;

	/// <summary>
	/// Starts tracking; the conversion data goes to the GameObject named callbackObjectName.
	/// </summary>
	public static void init(string devKey, string callbackObjectName)
	{
		StandIn.Schedule(() => SendConversionData(callbackObjectName));
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}

	private static void SendConversionData(string callbackObjectName)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(MediaSource))
		{
			data["af_status"] = "Organic";
		}
		else
		{
			data["af_status"] = "Non-organic";
			data["media_source"] = MediaSource;
			data["campaign"] = Campaign;
		}
		string json = JsonSerializer.Serialize(data);

		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (behaviour.gameObject.name == callbackObjectName)
			{
				behaviour.gameObject.SendMessage("didReceiveConversionData", json);
				return;
			}
		}
	}

	internal static void ResetStandIn()
	{
		MediaSource = null;
		Campaign = null;
	}
}
