/*
 * Parses a reply once into raw JSON strings, one per hit and a list per helper name. Each string
 * is deserialised with JsonUtility only when asked for, into whatever type the caller names.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace EvrarioServer
{
	/// <summary>
	/// Reads a server reply of the form {"hits":[...], "helpers":{"TypeName":[...]}}.
	/// </summary>
	public class ResponseObjectHandler
	{
		private List<string> m_hits = new List<string>();
		private Dictionary<string, List<string>> m_helpers = new Dictionary<string, List<string>>();

		public ResponseObjectHandler(string json)
		{
			// JsonDocument.Parse throws a JsonException on malformed text. A missing or non-array
			// "hits" just leaves no hits.
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement;
				JsonElement hits;
				if (root.TryGetProperty("hits", out hits) && hits.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement hit in hits.EnumerateArray())
					{
						m_hits.Add(hit.GetRawText());
					}
				}

				JsonElement helpers;
				if (root.TryGetProperty("helpers", out helpers) && helpers.ValueKind == JsonValueKind.Object)
				{
					foreach (JsonProperty helper in helpers.EnumerateObject())
					{
						List<string> objects = new List<string>();
						// A helper whose value is not an array is kept as an empty list.
						if (helper.Value.ValueKind == JsonValueKind.Array)
						{
							foreach (JsonElement obj in helper.Value.EnumerateArray())
							{
								objects.Add(obj.GetRawText());
							}
						}
						// A repeated helper name keeps the last list.
						m_helpers[helper.Name] = objects;
					}
				}
			}
		}

		public int GetNumHits()
		{
			return m_hits.Count;
		}

		public T GetHitFromIndex<T>(int index)
		{
			if (index < 0 || index >= m_hits.Count)
				return default(T);
			return JsonUtility.FromJson<T>(m_hits[index]);
		}

		/// <summary>
		/// The helper objects listed under T's type name; empty when there are none.
		/// </summary>
		public List<T> GetHelperObjects<T>()
		{
			List<T> result = new List<T>();
			List<string> objects;
			// Looked up by the short type name without the namespace; for example, T of Player
			// reads the list under "Player".
			if (m_helpers.TryGetValue(typeof(T).Name, out objects))
			{
				foreach (string obj in objects)
				{
					result.Add(JsonUtility.FromJson<T>(obj));
				}
			}
			return result;
		}
	}
}
