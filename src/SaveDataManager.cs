using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Core.Utils;

/// <summary>
/// Typed save store. Each value lives in the bucket that registered its key; a sub-keyed value
/// ("upgrade_level_" + "CANNON") lives in the bucket that registered the prefix, and a key no
/// bucket names goes to the general bucket. The buckets are read from PlayerPrefs at Init and
/// written back on pause and quit.
/// </summary>
public class SaveDataManager : MonoSingleton<SaveDataManager>
{
	private Dictionary<string, BucketBase> m_keyBuckets = new Dictionary<string, BucketBase>();
	private List<BucketBase> m_buckets = new List<BucketBase>();
	private BucketBase m_generalBucket;

	protected override void Init()
	{
		foreach (BucketBase bucket in m_buckets)
		{
			bucket.FromJson(PlayerPrefs.GetString(bucket.GetBucketKey(), ""));
		}
	}

	/// <summary>
	/// Registers the bucket's keys; a key already registered throws. The general bucket takes the
	/// keys that no bucket registers.
	/// </summary>
	protected void AddBucket(BucketBase bucket, bool general)
	{
		bucket.AddKeys(m_keyBuckets);
		m_buckets.Add(bucket);
		if (general)
		{
			m_generalBucket = bucket;
		}
	}

	protected virtual void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			WriteBuckets();
		}
	}

	protected virtual void OnApplicationQuit()
	{
		WriteBuckets();
	}

	private void WriteBuckets()
	{
		foreach (BucketBase bucket in m_buckets)
		{
			PlayerPrefs.SetString(bucket.GetBucketKey(), bucket.ToJson());
		}
	}

	private BucketBase GetBucket(string key)
	{
		BucketBase bucket;
		if (m_keyBuckets.TryGetValue(key, out bucket))
		{
			return bucket;
		}
		return m_generalBucket;
	}

	/// <summary>
	/// The bucket is found by the key; id (may be null) is appended to it to name the value.
	/// </summary>
	private static string Read(string key, string id)
	{
		string value;
		if (Instance.GetBucket(key).TryGetValue(key + id, out value))
		{
			return value;
		}
		return null;
	}

	private static void Write(string key, string id, string value)
	{
		Instance.GetBucket(key).SetValue(key + id, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return GetInt(key, null, defaultValue);
	}

	public static int GetInt(string key, string id, int defaultValue)
	{
		string value = Read(key, id);
		return value != null ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		SetInt(key, null, value);
	}

	public static void SetInt(string key, string id, int value)
	{
		Write(key, id, value.ToString(CultureInfo.InvariantCulture));
	}

	public static long GetLong(string key, long defaultValue = 0)
	{
		return GetLong(key, null, defaultValue);
	}

	public static long GetLong(string key, string id, long defaultValue)
	{
		string value = Read(key, id);
		return value != null ? long.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
	}

	public static void SetLong(string key, long value)
	{
		SetLong(key, null, value);
	}

	public static void SetLong(string key, string id, long value)
	{
		Write(key, id, value.ToString(CultureInfo.InvariantCulture));
	}

	public static string GetString(string key, string defaultValue)
	{
		string value = Read(key, null);
		return value != null ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		Write(key, null, value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return GetBool(key, null, defaultValue);
	}

	public static bool GetBool(string key, string id, bool defaultValue)
	{
		string value = Read(key, id);
		return value != null ? bool.Parse(value) : defaultValue;
	}

	public static void SetBool(string key, bool value)
	{
		SetBool(key, null, value);
	}

	public static void SetBool(string key, string id, bool value)
	{
		Write(key, id, value.ToString());
	}
}
