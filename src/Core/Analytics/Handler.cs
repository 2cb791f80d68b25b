using System;
using System.Collections.Generic;
using System.Globalization;
using Core.Utils;
using UnityEngine;

namespace Core.Analytics
{
	/// <summary>
	/// Queues analytics events tagged with the player id and sends the queue to the server when the
	/// session is flushed. Events are dropped while the player has analytics recording off.
	/// </summary>
	public static class Handler
	{
		private const string EVENTS_ENDPOINT = "analytics/events";

		[Serializable]
		private class EventParam
		{
			public string name;
			public string value;
		}

		[Serializable]
		private class EventData
		{
			public string name;
			public string playerID;
			public long timestamp;
			public EventParam[] parameters;
		}

		[Serializable]
		private class EventsRequest
		{
			public List<EventData> events = new List<EventData>();
		}

		private static List<EventData> s_queue = new List<EventData>();
		private static string s_playerId;
		private static bool s_recordAnalytics = true;

		/// <summary>
		/// Starts a session for the player (null when none exists yet). A player created later is
		/// picked up from the new-player event.
		/// </summary>
		public static void Initialize(string playerId)
		{
			s_playerId = playerId;
			s_recordAnalytics = true;
			s_queue.Clear();

			Evrario.Utils.EvrarioEvents.NewPlayer -= HandleNewPlayer;
			Evrario.Utils.EvrarioEvents.NewPlayer += HandleNewPlayer;
		}

		private static void HandleNewPlayer(EvrarioObjects.Player player)
		{
			if (player != null)
			{
				s_playerId = player.objectID;
			}
		}

		public static void SetPlayerRecordEvrarioAnalytics(bool record)
		{
			s_recordAnalytics = record;
		}

		internal static void QueueEvent(string eventName, Dispatcher.Param[] parameters)
		{
			if (!s_recordAnalytics)
				return;

			EventData data = new EventData();
			data.name = eventName;
			data.playerID = s_playerId;
			data.timestamp = Date.GetEpochTimeMills();
			int count = parameters != null ? parameters.Length : 0;
			data.parameters = new EventParam[count];
			for (int i = 0; i < count; i++)
			{
				EventParam param = new EventParam();
				param.name = parameters[i].name;
				param.value = parameters[i].value != null ? Convert.ToString(parameters[i].value, CultureInfo.InvariantCulture) : null;
				data.parameters[i] = param;
			}
			s_queue.Add(data);
		}

		/// <summary>
		/// Sends every queued event to the server; events queued before the player existed get its
		/// id now. If the send fails they go back to the front of the queue for the next flush.
		/// </summary>
		public static void FlushSession()
		{
			if (s_queue.Count == 0)
				return;

			EventsRequest request = new EventsRequest();
			foreach (EventData data in s_queue)
			{
				if (string.IsNullOrEmpty(data.playerID))
					data.playerID = s_playerId;
				request.events.Add(data);
			}
			s_queue.Clear();

			EvrarioServer.Server.Instance.SendRequest(EVENTS_ENDPOINT, JsonUtility.ToJson(request), reply => { }, () =>
			{
				s_queue.InsertRange(0, request.events);
			});
		}
	}
}
