// Stand-in for the Unity engine: the scene, the frame loop, messages by reflection, coroutines,
// end-of-frame destruction and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static int s_assetDepth;
		internal static int s_frame;

		private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
		private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(ANY & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		#region Messages

		private static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			if (!s_methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(ANY))
					{
						if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length == argCount)
						{
							found = m;
							break;
						}
					}
				}
				s_methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls the engine message (any access, the most derived declaration) if the object has it.</summary>
		internal static void Message(object target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m != null)
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		internal static void SendMessage(object target, string name, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 1);
			if (m != null)
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { value }, null);
				return;
			}
			Message(target, name);
		}

		#endregion

		#region Scene

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.m_children.ToArray())
			{
				foreach (GameObject go in Hierarchy(child.gameObject))
				{
					yield return go;
				}
			}
		}

		internal static bool IsLive(MonoBehaviour mb)
		{
			GameObject go = mb.m_gameObject;
			return !mb.m_destroyed && mb.enabled && go.m_inScene && go.activeInHierarchy;
		}

		internal static List<MonoBehaviour> SceneBehaviours(bool onlyActive)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!onlyActive || go.activeInHierarchy)
				{
					foreach (Component c in go.m_components.ToArray())
					{
						if (c is MonoBehaviour mb && !mb.m_destroyed)
						{
							list.Add(mb);
						}
					}
				}
			}
			return list;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component c in go.m_components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
					{
						yield return c;
					}
				}
			}
		}

		/// <summary>Brings every component below go up to date with its active state: Awake, OnEnable, OnDisable.</summary>
		internal static void Refresh(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go))
			{
				foreach (Component c in g.m_components.ToArray())
				{
					RefreshComponent(c);
				}
			}
		}

		internal static void RefreshComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed || mb.m_dying)
			{
				return;
			}
			GameObject go = mb.m_gameObject;
			bool awakeNow = go.m_inScene && go.activeInHierarchy && !mb.m_awoken;
			if (awakeNow)
			{
				mb.m_awoken = true;
				Message(mb, "Awake");
			}
			bool live = mb.m_awoken && IsLive(mb);
			if (live && !mb.m_enableSent)
			{
				mb.m_enableSent = true;
				Message(mb, "OnEnable");
			}
			if (awakeNow && !mb.m_destroyed)
			{
				// As the engine does when an object starts: the first focus, after Awake.
				Message(mb, "OnApplicationPause", false);
			}
			else if (!live && mb.m_enableSent)
			{
				mb.m_enableSent = false;
				Message(mb, "OnDisable");
			}
			if (!go.activeInHierarchy)
			{
				StopCoroutines(mb);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_coroutines)
			{
				if (co.m_owner == (object)mb)
				{
					co.m_done = true;
				}
			}
		}

		internal static void DestroyNow(Object obj, bool sendMessages = true)
		{
			if ((object)obj == null || obj.m_destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>(Hierarchy(go));
				go.transform.Attach(null);
				List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components)
					{
						if (c is MonoBehaviour mb)
						{
							behaviours.Add(mb);
						}
					}
				}
				foreach (MonoBehaviour mb in behaviours)
				{
					EndBehaviour(mb, sendMessages, false);
				}
				foreach (MonoBehaviour mb in behaviours)
				{
					EndBehaviour(mb, false, sendMessages);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components)
					{
						c.m_destroyed = true;
					}
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					EndBehaviour(mb, sendMessages, false);
					EndBehaviour(mb, false, sendMessages);
				}
				comp.m_destroyed = true;
				comp.m_gameObject.m_components.Remove(comp);
			}
			else
			{
				if (sendMessages)
				{
					Message(obj, "OnDisable");
					Message(obj, "OnDestroy");
				}
				obj.m_destroyed = true;
			}
		}

		private static void EndBehaviour(MonoBehaviour mb, bool disable, bool destroy)
		{
			mb.m_dying = true;
			StopCoroutines(mb);
			if (disable && mb.m_enableSent)
			{
				mb.m_enableSent = false;
				Message(mb, "OnDisable");
			}
			if (destroy && mb.m_awoken && !mb.m_destroyed)
			{
				mb.m_awoken = false;
				Message(mb, "OnDestroy");
			}
		}

		internal static void ProcessDestroys()
		{
			for (int round = 0; s_destroyQueue.Count > 0; round++)
			{
				Object[] queue = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in queue)
				{
					// From the hundredth round of destroys queued during destruction onward,
					// objects are destroyed without OnDisable or OnDestroy, while Unity sends
					// those messages for every destroyed object.
					DestroyNow(o, round < 100);
				}
			}
		}

		#endregion

		#region Frame loop

		/// <summary>
		/// Each frame sends only Start and Update and then steps the coroutines; unlike Unity,
		/// FixedUpdate and LateUpdate are never called.
		/// </summary>
		internal static void Step()
		{
			// Start: before the first Update of every live component (also those started by a Start).
			for (int round = 0; round < 100; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in SceneBehaviours(true))
				{
					if (!mb.m_started && mb.m_awoken && IsLive(mb))
					{
						any = true;
						mb.m_started = true;
						Message(mb, "Start");
					}
				}
				if (!any)
				{
					break;
				}
			}
			foreach (MonoBehaviour mb in SceneBehaviours(true))
			{
				if (mb.m_started && IsLive(mb))
				{
					Message(mb, "Update");
				}
			}
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_lastFrame == s_frame || (co.m_waitFor != null && !co.m_waitFor.m_done)
					|| Time.s_time + 1e-6 < co.m_waitUntil)
				{
					continue;
				}
				co.m_waitFor = null;
				Advance(co);
			}
			s_coroutines.RemoveAll(co => co.m_done);
			ProcessDestroys();
		}

		/// <summary>Runs the coroutine to its next yield. Nested IEnumerators run inside it.</summary>
		internal static void Advance(Coroutine co)
		{
			co.m_lastFrame = s_frame;
			while (!co.m_done)
			{
				if (co.m_stack.Count == 0)
				{
					co.m_done = true;
					return;
				}
				IEnumerator top = co.m_stack.Peek();
				if (!top.MoveNext())
				{
					co.m_stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					co.m_stack.Push(nested);
					continue;
				}
				co.m_waitUntil = yielded is WaitForSeconds wait ? Time.s_time + wait.m_seconds : 0;
				co.m_waitFor = yielded as Coroutine;
				return;
			}
		}

		internal static void Clear()
		{
			for (int round = 0; s_objects.Count > 0; round++)
			{
				foreach (GameObject go in s_objects.ToArray())
				{
					if (go.transform.m_parent == null)
					{
						DestroyNow(go, round < 10);
					}
				}
				s_destroyQueue.Clear();
			}
			s_destroyQueue.Clear();
			s_coroutines.Clear();
		}

		#endregion

		#region Serialized fields and cloning

		/// <summary>The fields the engine serializes: public or [SerializeField], not static/readonly/[NonSerialized],
		/// of a serializable type; base classes included.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (!s_serialized.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(ANY))
					{
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
							&& IsSerializableType(f.FieldType))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				s_serialized[type] = fields;
			}
			return fields;
		}

		internal static bool IsListType(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsListType(t) ? t.GetGenericArguments()[0] : null; }

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			Type element = ElementType(t);
			if (element != null)
			{
				return ElementType(element) == null && IsSerializableType(element);
			}
			return IsPlainSerializable(t);
		}

		/// <summary>A [Serializable] struct or class of the game or engine (not a delegate, not a generic, not a system type).</summary>
		internal static bool IsPlainSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t);
		}

		private static readonly object s_keep = new object();

		internal static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				object value = CopyValue(f.GetValue(source), map, depth);
				if (value != s_keep)
				{
					f.SetValue(target, value);
				}
			}
		}

		/// <summary>Copies a serialized value as the engine's serialization would: references into the cloned
		/// hierarchy point at their clones, arrays/lists/serializable classes are copied.</summary>
		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object clone) ? clone : o;
			}
			Type t = value.GetType();
			if (t.IsValueType && !IsPlainSerializable(t))
			{
				return value;
			}
			if (depth > 10)
			{
				return s_keep;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (IsListType(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (IsPlainSerializable(t))
			{
				object copy = Create(t);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return s_keep;
		}

		/// <summary>Instantiate: clones the object (with its whole hierarchy for a GameObject or Component).</summary>
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Create(original.GetType());
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			bool inScene = parent == null || parent.gameObject.m_inScene;
			GameObject root = CloneTree(source, inScene, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			root.name = source.name + "(Clone)";
			Transform rt = root.transform;
			Vector3 world = position ?? source.transform.position;
			rt.Attach(parent);
			if (position.HasValue || worldStays)
			{
				rt.position = world;
			}
			if (inScene)
			{
				Refresh(root);
			}
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, bool inScene, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, inScene);
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			RectTransform from = (RectTransform)source.transform, to = (RectTransform)go.transform;
			map[from] = to;
			// Only the local position, local scale and size delta are copied to the clone, while
			// Unity copies the whole transform, so here rotation and the other transform values
			// keep their defaults.
			to.m_localPosition = from.m_localPosition;
			to.m_localScale = from.m_localScale;
			to.m_sizeDelta = from.m_sizeDelta;
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform) && !c.m_destroyed)
				{
					Component copy = (Component)Create(c.GetType());
					copy.m_gameObject = go;
					go.m_components.Add(copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in from.m_children)
			{
				CloneTree(child.gameObject, inScene, map).transform.Attach(to);
			}
			return go;
		}

		#endregion
	}
}
