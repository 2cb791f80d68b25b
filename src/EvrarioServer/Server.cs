using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using Core.Utils;
using UnityEngine;

namespace EvrarioServer
{
	/// <summary>
	/// The client of the game's server. A request goes to the server by endpoint name with a JSON
	/// body; the reply reaches the caller on a later frame (onFail when offline or when the server
	/// answers with an error). Successful replies are kept in a response cache, written to
	/// PlayerPrefs by WriteOutCache. The auth details (the player id) are saved in PlayerPrefs.
	/// </summary>
	public class Server : MonoSingleton<Server>
	{
		private const string AUTH_DETAILS_PREFS_KEY = "server_auth_details";
		private const string CACHE_PREFS_KEY = "server_response_cache";

		[Serializable]
		public class AuthDetailsData
		{
			public string authPlayerId;
		}

		[Serializable]
		private class CacheEntry
		{
			public string key;
			public string reply;
			public long time;
		}

		[Serializable]
		private class CacheData
		{
			public List<CacheEntry> entries = new List<CacheEntry>();
		}

		private AuthDetailsData m_authDetails;
		private Dictionary<string, CacheEntry> m_cache = new Dictionary<string, CacheEntry>();

		public AuthDetailsData AuthDetails
		{
			get { return m_authDetails; }
		}

		protected override void Init()
		{
			m_authDetails = null;
			string authJson = PlayerPrefs.GetString(AUTH_DETAILS_PREFS_KEY, string.Empty);
			if (!string.IsNullOrEmpty(authJson))
			{
				m_authDetails = JsonUtility.FromJson<AuthDetailsData>(authJson);
			}
			if (m_authDetails == null)
			{
				m_authDetails = new AuthDetailsData();
			}

			// A new install starts from the cache shipped with the game, so cached replies (the
			// upgrade list) are there before the first request returns.
			string cacheJson = PlayerPrefs.GetString(CACHE_PREFS_KEY, string.Empty);
			if (string.IsNullOrEmpty(cacheJson))
			{
				cacheJson = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Server", "DefaultCache.json"));
			}
			if (!string.IsNullOrEmpty(cacheJson))
			{
				CacheData data = JsonUtility.FromJson<CacheData>(cacheJson);
				if (data != null && data.entries != null)
				{
					foreach (CacheEntry entry in data.entries)
					{
						m_cache[entry.key] = entry;
					}
				}
			}
		}

		/// <summary>
		/// This client talks to the live server.
		/// </summary>
		public bool IsCurrentEnvironmentLive()
		{
			return true;
		}

		internal void SetAuthPlayerId(string playerId)
		{
			m_authDetails.authPlayerId = playerId;
			PlayerPrefs.SetString(AUTH_DETAILS_PREFS_KEY, JsonUtility.ToJson(m_authDetails));
		}

		public void SendRequest(string endpoint, string requestJson, Action<string> onSuccess, Action onFail)
		{
			StartCoroutine(Request(endpoint, requestJson, onSuccess, onFail));
		}

		private IEnumerator Request(string endpoint, string requestJson, Action<string> onSuccess, Action onFail)
		{
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			string reply = online ? GameServer.Backend.Handle(endpoint, requestJson) : null;

			yield return null;

			if (reply == null || IsError(reply))
			{
				if (onFail != null)
					onFail();
			}
			else
			{
				CacheEntry entry = new CacheEntry();
				entry.key = CacheKey(endpoint, requestJson);
				entry.reply = reply;
				entry.time = Date.GetEpochTimeMills();
				m_cache[entry.key] = entry;

				if (onSuccess != null)
					onSuccess(reply);
			}
		}

		/// <summary>
		/// The last reply to this request, if it is at most maxAgeMills old (any age when negative).
		/// </summary>
		internal bool TryGetCachedReply(string endpoint, string requestJson, long maxAgeMills, out string reply)
		{
			CacheEntry entry;
			if (m_cache.TryGetValue(CacheKey(endpoint, requestJson), out entry) && (maxAgeMills < 0 || Date.GetEpochTimeMills() - entry.time <= maxAgeMills))
			{
				reply = entry.reply;
				return true;
			}
			reply = null;
			return false;
		}

		public void WriteOutCache()
		{
			CacheData data = new CacheData();
			data.entries.AddRange(m_cache.Values);
			PlayerPrefs.SetString(CACHE_PREFS_KEY, JsonUtility.ToJson(data));
		}

		public void ClearCache()
		{
			m_cache.Clear();
			PlayerPrefs.DeleteKey(CACHE_PREFS_KEY);
		}

		private static string CacheKey(string endpoint, string requestJson)
		{
			return endpoint + " " + requestJson;
		}

		private static bool IsError(string reply)
		{
			using (JsonDocument doc = JsonDocument.Parse(reply))
			{
				return doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("error", out _);
			}
		}
	}
}
