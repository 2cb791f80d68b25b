// Stand-in for the Unity engine: the engine's own controls, for the example and the tests only
// (the frame loop, application messages, device records). Other stubs add to this partial class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static partial class StandIn
	{
		private sealed class Scheduled
		{
			public Action Action;
			public double Due;
			public int Frame;
		}

		private static readonly List<Scheduled> s_scheduled = new List<Scheduled>();

		/// <summary>Read by Application.internetReachability (NotReachable while false).</summary>
		public static bool Online { get; set; } = true;
		/// <summary>Application.OpenURL calls, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		/// <summary>AndroidJavaClass.CallStatic calls, as "Class.method(arg1,arg2)".</summary>
		public static readonly List<string> JavaCalls = new List<string>();
		/// <summary>Seconds stepped so far (not scaled by Time.timeScale); Schedule delays count in these.</summary>
		public static float Time { get { return (float)UnityEngine.Time.s_unscaledTime; } }

		/// <summary>One frame: advance time; due scheduled actions; Start; Update; coroutines; end-of-frame destroys.</summary>
		public static void Step(float seconds = 1f / 60f)
		{
			Engine.s_frame++;
			UnityEngine.Time.s_unscaledTime += seconds;
			UnityEngine.Time.s_deltaTime = seconds * UnityEngine.Time.timeScale;
			UnityEngine.Time.s_time += UnityEngine.Time.s_deltaTime;
			Input.s_down.UnionWith(Input.s_pressed);
			Input.s_pressed.Clear();
			try
			{
				foreach (Scheduled s in s_scheduled.ToArray())
				{
					if (s.Frame < Engine.s_frame && UnityEngine.Time.s_unscaledTime + 1e-6 >= s.Due && s_scheduled.Remove(s))
					{
						s.Action();
					}
				}
				Engine.Step();
			}
			finally
			{
				Input.s_down.Clear();
			}
		}

		public static void Steps(int frames, float secondsEach = 1f / 60f)
		{
			for (int i = 0; i < frames; i++)
			{
				Step(secondsEach);
			}
		}

		/// <summary>Runs the action at the start of a later frame (never the current one), once delaySeconds have passed.</summary>
		internal static void Schedule(Action action, float delaySeconds = 0f)
		{
			s_scheduled.Add(new Scheduled { Action = action, Due = UnityEngine.Time.s_unscaledTime + delaySeconds, Frame = Engine.s_frame });
		}

		/// <summary>OnApplicationPause(paused) to every component on an active object.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Engine.SceneBehaviours(true))
			{
				if (mb.m_awoken && !mb.m_destroyed)
				{
					Engine.Message(mb, "OnApplicationPause", paused);
				}
			}
		}

		/// <summary>OnApplicationQuit to every component on an active object.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Engine.SceneBehaviours(true))
			{
				if (mb.m_awoken && !mb.m_destroyed)
				{
					Engine.Message(mb, "OnApplicationQuit");
				}
			}
		}

		/// <summary>GetKeyDown(key) is true during the next Step.</summary>
		public static void PressKey(KeyCode key) { Input.s_pressed.Add(key); }

		public static void SetScreen(int width, int height)
		{
			Screen.s_width = width;
			Screen.s_height = height;
		}

		/// <summary>A new launch of the app: quit, destroy the whole scene (and what its OnDestroy makes), drop
		/// scheduled work, coroutines, pressed keys and loaded assets. Keeps PlayerPrefs and every record.</summary>
		public static void Restart()
		{
			Quit();
			TakeStaticsSnapshot();
			Engine.Clear();
			DropDeadSubscriptions();
			foreach (KeyValuePair<FieldInfo, object> field in s_statics)
			{
				field.Key.SetValue(null, field.Value);
			}
			s_scheduled.Clear();
			Input.s_pressed.Clear();
			Resources.ClearCache();
			UnityEngine.Time.timeScale = 1f;
			Facebook.Unity.FB.Relaunch();
		}

		private static List<KeyValuePair<FieldInfo, object>> s_statics;

		/// <summary>The writable static fields of the stand-ins and of the program's assemblies that use them.</summary>
		static IEnumerable<FieldInfo> ProgramStatics(bool withStandIns)
		{
			Assembly standIns = typeof(StandIn).Assembly;
			foreach (string dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				Assembly assembly;
				try { assembly = Assembly.LoadFrom(dll); } catch (Exception) { continue; }
				if (assembly == standIns ? !withStandIns : !Array.Exists(assembly.GetReferencedAssemblies(), a => a.Name == standIns.GetName().Name))
					continue;
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type type in types)
				{
					if (type == null || type.ContainsGenericParameters)
						continue;
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsLiteral && !field.IsInitOnly)
							yield return field;
					}
				}
			}
		}

		/// <summary>A new launch starts the game's static numbers, flags and strings from their first values: they are
		/// read once, before the first launch ends.</summary>
		static void TakeStaticsSnapshot()
		{
			if (s_statics != null)
				return;
			s_statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (FieldInfo field in ProgramStatics(false))
			{
				Type t = field.FieldType;
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
					s_statics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
			}
		}

		/// <summary>A new launch starts with no static event subscription of the last launch's objects: every
		/// static delegate loses the handlers whose target was a scene object.</summary>
		static void DropDeadSubscriptions()
		{
			foreach (FieldInfo field in ProgramStatics(true))
			{
				Delegate handlers = field.GetValue(null) as Delegate;
				if (handlers == null)
					continue;
				Delegate kept = null;
				foreach (Delegate handler in handlers.GetInvocationList())
				{
					if (!(handler.Target is Object))
						kept = Delegate.Combine(kept, handler);
				}
				field.SetValue(null, kept);
			}
		}

		/// <summary>Restart, then empty PlayerPrefs and every stand-in's records, and restore the defaults.</summary>
		public static void Reset()
		{
			Restart();
			PlayerPrefs.DeleteAll();
			OpenedURLs.Clear();
			JavaCalls.Clear();
			Online = true;
			SetScreen(1080, 1920);
			Screen.orientation = ScreenOrientation.Portrait;
			Random.InitState(0);
			ResetStandIns();
		}

		/// <summary>Implemented once, in stubs/StandInResets.cs: clears the other stand-ins' records.</summary>
		static partial void ResetStandIns();

		/// <summary>Sets a field (any access, base classes searched) as the scene would, converting the value
		/// (number types, enum names or numbers, sequences to arrays/lists). target may be a Type for a static field.</summary>
		public static void Set(object target, string field, object value)
		{
			Type type = target as Type ?? target.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, flags);
				if (f != null)
				{
					f.SetValue(target is Type ? null : target, Convert(value, f.FieldType));
					return;
				}
			}
			throw new MissingFieldException(type.FullName, field);
		}

		private static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
			}
			Type element = Engine.ElementType(type);
			if (element != null && value is IEnumerable items)
			{
				List<object> list = new List<object>();
				foreach (object item in items)
				{
					list.Add(Convert(item, element));
				}
				IList result = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++)
				{
					if (type.IsArray) result[i] = list[i]; else result.Add(list[i]);
				}
				return result;
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
