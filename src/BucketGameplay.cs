/*
 * Registers the gameplay save keys with the shared key-to-bucket dictionary, so reads and writes
 * of these keys are routed to this bucket stored under its own bucket key.
 */
using UnityEngine;
using System.Collections.Generic;

public class BucketGameplay : BucketBase 
{
	#region Constants

	private const string BUCKET_KEY = "BUCKET_GAMEPLAY";

	public const string CASH = "cash";
	public const string KITTY_MONEY = "kitty_money";
	public const string PLAYER_LEVEL = "player_level";
	public const string POWER_UP_TIME_REMAINING = "power_up_time_remain_";
	public const string POWER_UP_START_TIME = "power_up_start_time_";
	public const string SUSPEND_TIMESTAMP = "suspend_timestamp";
	public const string PRESTIGE_BALL_ACTIVE = "prestige_ball_active_";
	public const string UPGRADE_LEVEL = "upgrade_level_";
	public const string FREE_POWER_UP = "free_power_up";
	public const string SUSPEND_TIMESTAMP_POWER = "suspend_timestamp_power";

	#endregion
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so none of these keys may also be registered by
	/// another bucket.
	/// </summary>
	public override void AddKeys (Dictionary<string, BucketBase> keyBucketDict)
	{
		keyBucketDict.Add( CASH, this );
		keyBucketDict.Add( KITTY_MONEY, this );
		keyBucketDict.Add( PLAYER_LEVEL, this );
		// Keys ending in an underscore are added here only as the bare string; this method adds no
		// suffixed variants.
		keyBucketDict.Add( POWER_UP_TIME_REMAINING, this );
		keyBucketDict.Add( POWER_UP_START_TIME, this );
		keyBucketDict.Add( SUSPEND_TIMESTAMP, this );
		keyBucketDict.Add( SUSPEND_TIMESTAMP_POWER, this );
		keyBucketDict.Add( PRESTIGE_BALL_ACTIVE, this);
		keyBucketDict.Add( UPGRADE_LEVEL, this);
		keyBucketDict.Add( FREE_POWER_UP, this);
	}

	public override string GetBucketKey ()
	{
		return BUCKET_KEY;
	}
}
