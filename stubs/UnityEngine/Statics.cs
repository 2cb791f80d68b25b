// Stand-in for the Unity engine: the static services (time, random, screen, application, input, log,
// player prefs, URL escaping) and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;
		internal static double s_unscaledTime;
		internal static float s_deltaTime;

		public static float deltaTime { get { return s_deltaTime; } }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0 at start, so runs repeat unless InitState is called; Unity starts from a
		/// seed that changes between runs.
		/// </summary>
		internal static System.Random s_random = new System.Random(0);

		public static void InitState(int seed) { s_random = new System.Random(seed); }
		/// <summary>max exclusive.</summary>
		public static int Range(int min, int max) { return max > min ? s_random.Next(min, max) : min; }
		/// <summary>max inclusive.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static float value { get { return (float)(s_random.Next(0, 16777217) / 16777216.0); } }
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size, unlike Unity, which reports the device's screen.
		/// </summary>
		internal static int s_width = 1080;
		internal static int s_height = 1920;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToLandscapeLeft { set { } }
		public static bool autorotateToLandscapeRight { set { } }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		private static string s_persistentDataPath;

		/// <summary>
		/// Always Android here, whatever machine runs the code.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// The value is ignored, unlike Unity, which uses it to cap the frame rate.
		/// </summary>
		public static int targetFrameRate { set { } }
		public static NetworkReachability internetReachability { get { return StandIn.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }

		/// <summary>The device's browser: recorded in StandIn.OpenedURLs.</summary>
		public static void OpenURL(string url) { StandIn.OpenedURLs.Add(url); }

		/// <summary>A temporary folder of this process, made on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					s_persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-data-" + Environment.ProcessId);
					Directory.CreateDirectory(s_persistentDataPath);
				}
				return s_persistentDataPath;
			}
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

		/// <summary>True during the frame after StandIn.PressKey.</summary>
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
	}

	public static class Debug
	{
		/// <summary>
		/// Both drop the message, unlike Unity, which writes it to the log.
		/// </summary>
		public static void Log(object message) { }
		public static void LogError(object message) { }
	}

	/// <summary>In memory; kept across StandIn.Restart, emptied by StandIn.Reset.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }

		public static int GetInt(string key, int defaultValue = 0) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value ?? ""; }
	}

	public class WWW
	{
		/// <summary>Form encoding: space as '+', other reserved characters as %XX of their UTF-8 bytes.</summary>
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
