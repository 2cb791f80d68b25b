using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of saved values, written to PlayerPrefs as one JSON string under GetBucketKey().
/// AddKeys registers the keys the bucket holds; a key ending in "_" is a prefix for the keys
/// callers build by appending an id.
/// </summary>
public abstract class BucketBase
{
	[Serializable]
	private class SaveData
	{
		public List<string> keys = new List<string>();
		public List<string> values = new List<string>();
	}

	private Dictionary<string, string> m_values = new Dictionary<string, string>();

	public abstract void AddKeys(Dictionary<string, BucketBase> keyBucketDict);

	public abstract string GetBucketKey();

	internal bool TryGetValue(string key, out string value)
	{
		return m_values.TryGetValue(key, out value);
	}

	internal void SetValue(string key, string value)
	{
		m_values[key] = value;
	}

	internal string ToJson()
	{
		SaveData data = new SaveData();
		foreach (KeyValuePair<string, string> pair in m_values)
		{
			data.keys.Add(pair.Key);
			data.values.Add(pair.Value);
		}
		return JsonUtility.ToJson(data);
	}

	internal void FromJson(string json)
	{
		m_values.Clear();
		if (string.IsNullOrEmpty(json))
		{
			return;
		}
		SaveData data = JsonUtility.FromJson<SaveData>(json);
		for (int i = 0; i < data.keys.Count; i++)
		{
			m_values[data.keys[i]] = data.values[i];
		}
	}
}
