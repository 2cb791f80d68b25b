/*
 * Registers the session count save key with the shared key-to-bucket dictionary, under its own
 * bucket key.
 */
using UnityEngine;
using System.Collections.Generic;

public class BucketStats : BucketBase 
{
	#region Constants

	private const string BUCKET_KEY = "BUCKET_STATS";

	public const string SESSIONS_PLAYED = "sessions_played";

	#endregion
	public override void AddKeys (Dictionary<string, BucketBase> keyBucketDict)
	{
		keyBucketDict.Add( SESSIONS_PLAYED, this );
	}

	public override string GetBucketKey ()
	{
		return BUCKET_KEY;
	}
}
