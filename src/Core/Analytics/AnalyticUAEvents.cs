/*
 * Keeps each milestone's state in PlayerPrefs under prefixed keys: a running count per thing, a
 * sent flag, and the install time. Count-based milestones add one per call and pass the new count
 * to TrySend. Time spent works as a Begin/End pair: Begin saves a start timestamp, and End adds
 * the elapsed span to a saved millisecond total and tests it in whole minutes. Long values are
 * kept as strings through GetLong.
 */
using Core.Utils;
using UnityEngine;

namespace Core.Analytics
{
	/// <summary>
	/// User-acquisition milestones: each counts its thing since install (saved in PlayerPrefs) and
	/// sends one event the first time the count reaches Y while still within X hours of install.
	/// </summary>
	public static class AnalyticUAEvents
	{
		public const int SESSIONS_Y = 3;
		public const int SESSIONS_X_HOURS = 24;
		public const int TIME_SPENT_Y_MINUTES = 30;
		public const int TIME_SPENT_X_HOURS = 24;
		public const int ADS_WATCHED_Y = 5;
		public const int ADS_WATCHED_X_HOURS = 24;
		public const int INTER_ADS_WATCHED_Y = 5;
		public const int INTER_ADS_WATCHED_X_HOURS = 24;
		public const int REWARD_ADS_WATCHED_Y = 3;
		public const int REWARD_ADS_WATCHED_X_HOURS = 24;
		public const int ADS_CLICKED_Y = 1;
		public const int ADS_CLICKED_X_HOURS = 24;

		private const string INSTALL_TIME_KEY = "ua_install_time";
		private const string TIME_SPENT_BEGIN_KEY = "ua_time_spent_begin";
		private const string COUNT_KEY_PREFIX = "ua_count_";
		private const string SENT_KEY_PREFIX = "ua_sent_";
		private const long MILLIS_PER_HOUR = 60L * 60L * 1000L;
		private const long MILLIS_PER_MINUTE = 60L * 1000L;

		public static void TryToSendEventYSessionsInXHours()
		{
			Count("sessions", SESSIONS_Y, SESSIONS_X_HOURS);
		}

		public static void BeginYTimeSpentInXHours()
		{
			InstallTime();
			// A second Begin before End overwrites the saved start.
			PlayerPrefs.SetString(TIME_SPENT_BEGIN_KEY, Date.GetEpochTimeMills().ToString());
		}

		/// <summary>
		/// Adds the minutes since the matching Begin to the time spent.
		/// </summary>
		public static void EndYTimeSpentInXHours()
		{
			long begin;
			if (!long.TryParse(PlayerPrefs.GetString(TIME_SPENT_BEGIN_KEY, string.Empty), out begin))
				return;

			// Clearing the start makes a repeated End a no-op, so one span is never added twice.
			PlayerPrefs.DeleteKey(TIME_SPENT_BEGIN_KEY);
			long spentMillis = GetLong(COUNT_KEY_PREFIX + "time_spent_ms") + (Date.GetEpochTimeMills() - begin);
			PlayerPrefs.SetString(COUNT_KEY_PREFIX + "time_spent_ms", spentMillis.ToString());

			// Integer division truncates, so 1,799,999 ms gives 29 minutes, which stays below the
			// 30-minute threshold.
			int minutes = (int)(spentMillis / MILLIS_PER_MINUTE);
			TrySend("time_spent", minutes, TIME_SPENT_Y_MINUTES, TIME_SPENT_X_HOURS, "minutes");
		}

		public static void TryToSendEventYAdsWatchedInXHours()
		{
			Count("ads_watched", ADS_WATCHED_Y, ADS_WATCHED_X_HOURS);
		}

		public static void TryToSendEventYInterAdsWatchedInXHours()
		{
			Count("inter_ads_watched", INTER_ADS_WATCHED_Y, INTER_ADS_WATCHED_X_HOURS);
		}

		public static void TryToSendEventYRewardAdsWatchedInXHours()
		{
			Count("reward_ads_watched", REWARD_ADS_WATCHED_Y, REWARD_ADS_WATCHED_X_HOURS);
		}

		public static void TryToSendEventYAdsClickedInXHours()
		{
			Count("ads_clicked", ADS_CLICKED_Y, ADS_CLICKED_X_HOURS);
		}

		private static void Count(string thing, int y, int xHours)
		{
			InstallTime();
			// The count starts from 0 and keeps rising after the event is sent.
			int count = PlayerPrefs.GetInt(COUNT_KEY_PREFIX + thing, 0) + 1;
			PlayerPrefs.SetInt(COUNT_KEY_PREFIX + thing, count);
			TrySend(thing, count, y, xHours, thing);
		}

		/// <summary>
		/// Sends e.g. "ua_3_sessions_in_24_hours" once, when count has reached y within xHours of
		/// install.
		/// </summary>
		private static void TrySend(string thing, int count, int y, int xHours, string unit)
		{
			// If the count reaches y after the window has closed, no flag is set, but the elapsed
			// time only grows, so later calls never send.
			if (count < y || PlayerPrefs.GetInt(SENT_KEY_PREFIX + thing, 0) == 1)
				return;

			if (Date.GetEpochTimeMills() - InstallTime() <= xHours * MILLIS_PER_HOUR)
			{
				PlayerPrefs.SetInt(SENT_KEY_PREFIX + thing, 1);
				// For example, the time-spent milestone sends "ua_30_minutes_in_24_hours", because
				// its unit is "minutes" rather than the thing's name.
				Dispatcher.SendEvent("ua_" + y + "_" + unit + "_in_" + xHours + "_hours");
			}
		}

		/// <summary>
		/// The install time, recorded the first time any milestone is counted.
		/// </summary>
		private static long InstallTime()
		{
			long installTime = GetLong(INSTALL_TIME_KEY);
			// Zero means the key is missing or unparsable, so the current time is saved as the
			// install time.
			if (installTime == 0)
			{
				installTime = Date.GetEpochTimeMills();
				PlayerPrefs.SetString(INSTALL_TIME_KEY, installTime.ToString());
			}
			return installTime;
		}

		private static long GetLong(string key)
		{
			long value;
			// A failed parse leaves value at 0.
			long.TryParse(PlayerPrefs.GetString(key, "0"), out value);
			return value;
		}
	}
}
