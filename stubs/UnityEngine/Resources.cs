// Stand-in for the Unity engine: Resources. Reads <output>/Resources/<path>.json (paths matched
// case-insensitively). A file is a JSON object whose keys are type names (simple class names of the
// components on the object, or of one ScriptableObject) with their field values; optional "name",
// "active" and "children" (an array of objects in the same format). Loaded assets are cached and stay
// outside the scene (no messages) until instantiated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		private static Dictionary<string, string> s_files;

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = LoadAsset(Key(path), systemTypeInstance);
			if (asset == null || systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
		}

		/// <summary>Every asset of type T in the folder and below, in file-name order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Key(path);
			List<string> keys = new List<string>();
			foreach (string key in Files(false).Keys)
			{
				if (folder.Length == 0 || key.StartsWith(folder + "/", StringComparison.Ordinal))
				{
					keys.Add(key);
				}
			}
			keys.Sort(StringComparer.Ordinal);
			List<T> found = new List<T>();
			foreach (string key in keys)
			{
				if (Load(key, typeof(T)) is T asset)
				{
					found.Add(asset);
				}
			}
			return found.ToArray();
		}

		internal static void ClearCache() { s_cache.Clear(); }

		private static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		/// <summary>lower-case path without extension -> file; the .json file wins over art files of the same name.</summary>
		private static Dictionary<string, string> Files(bool rescan)
		{
			if (s_files == null || rescan)
			{
				s_files = new Dictionary<string, string>();
				if (Directory.Exists(Root))
				{
					foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
					{
						string key = Key(Path.ChangeExtension(Path.GetRelativePath(Root, file), null));
						if (!s_files.ContainsKey(key) || file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
						{
							s_files[key] = file;
						}
					}
				}
			}
			return s_files;
		}

		private static Object LoadAsset(string key, Type wanted)
		{
			if (s_cache.TryGetValue(key, out Object cached) && cached != null)
			{
				return cached;
			}
			if (!Files(false).TryGetValue(key, out string file) && !Files(true).TryGetValue(key, out file))
			{
				return null;
			}
			string name = Path.GetFileNameWithoutExtension(file);
			Engine.s_assetDepth++;
			try
			{
				// Files other than .json give a blank object of the asked type named after the
				// file, unlike Unity, which loads the picture or sound the file holds.
				if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
				{
					// Art or sound without a description: a blank asset of the asked type.
					if (wanted.IsAbstract || typeof(Component).IsAssignableFrom(wanted) || wanted == typeof(GameObject) || wanted == typeof(Object))
					{
						return null;
					}
					Object art = (Object)Engine.Create(wanted);
					art.name = name;
					return s_cache[key] = art;
				}
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					return new PrefabReader(file).ReadAsset(doc.RootElement, key, name);
				}
			}
			finally
			{
				Engine.s_assetDepth--;
			}
		}

		internal static void Cache(string key, Object asset) { s_cache[key] = asset; }

		/// <summary>A type by simple (or full) name, from every loaded assembly; engine Objects win a clash.</summary>
		internal static Type ResolveType(string name)
		{
			if (s_types.TryGetValue(name, out Type found))
			{
				return found;
			}
			found = Search(name);
			if (found == null || !typeof(Object).IsAssignableFrom(found))
			{
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				{
					try
					{
						Assembly.Load(AssemblyName.GetAssemblyName(dll));
					}
					catch (Exception)
					{
						// not a loadable assembly: skip it
					}
				}
				found = Search(name) ?? found;
			}
			if (found == null)
			{
				throw new InvalidDataException("Unknown type '" + name + "' in a Resources file");
			}
			return s_types[name] = found;
		}

		private static Type Search(string name)
		{
			Type best = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type t in types)
				{
					if ((t.Name == name || t.FullName == name) && (best == null || typeof(Object).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(best)))
					{
						best = t;
					}
				}
			}
			return best;
		}
	}

	/// <summary>Builds an asset from a Resources file. Unset fields get what the engine would give: "" strings,
	/// empty arrays/lists, new [Serializable] objects, and blank placeholders for GameObject/component/art fields.</summary>
	internal sealed class PrefabReader : JsonReader
	{
		private readonly string m_file;
		private readonly HashSet<Type> m_chain = new HashSet<Type>();
		private GameObject m_owner;
		private int m_depth;

		internal PrefabReader(string file) { m_file = file; }

		protected override bool Strict { get { return true; } }

		internal Object ReadAsset(JsonElement root, string key, string name)
		{
			List<Type> types = new List<Type>();
			foreach (JsonProperty p in root.EnumerateObject())
			{
				if (p.Name != "name" && p.Name != "children" && p.Name != "active")
				{
					types.Add(Resources.ResolveType(p.Name));
				}
			}
			if (types.Count == 1 && !typeof(Component).IsAssignableFrom(types[0]) && typeof(Object).IsAssignableFrom(types[0]))
			{
				Object asset = (Object)Engine.Create(types[0]);
				asset.name = name;
				Resources.Cache(key, asset);
				Fill(asset, root.GetProperty(FindKey(root, types[0])));
				return asset;
			}
			GameObject go = new GameObject(name);
			Resources.Cache(key, go);
			try
			{
				Build(go, root);
			}
			catch (Exception e) when (!(e is InvalidDataException))
			{
				throw new InvalidDataException("Bad Resources file " + m_file + ": " + e.Message, e);
			}
			return go;
		}

		private static string FindKey(JsonElement root, Type type)
		{
			foreach (JsonProperty p in root.EnumerateObject())
			{
				if (p.Name == type.Name || p.Name == type.FullName)
				{
					return p.Name;
				}
			}
			return type.Name;
		}

		private void Build(GameObject go, JsonElement spec)
		{
			List<KeyValuePair<object, JsonElement>> targets = new List<KeyValuePair<object, JsonElement>>();
			foreach (JsonProperty p in spec.EnumerateObject())
			{
				if (p.Name == "name")
				{
					go.name = p.Value.GetString();
				}
				else if (p.Name == "active")
				{
					go.m_activeSelf = p.Value.GetBoolean();
				}
				else if (p.Name == "children")
				{
					foreach (JsonElement childSpec in p.Value.EnumerateArray())
					{
						GameObject child = new GameObject("GameObject");
						child.transform.Attach(go.transform);
						Build(child, childSpec);
					}
				}
				else
				{
					Type type = Resources.ResolveType(p.Name);
					if (!typeof(Component).IsAssignableFrom(type))
					{
						throw new InvalidDataException(m_file + ": '" + p.Name + "' is not a component type");
					}
					targets.Add(new KeyValuePair<object, JsonElement>(go.AddComponent(type), p.Value));
				}
			}
			foreach (KeyValuePair<object, JsonElement> target in targets)
			{
				GameObject previous = m_owner;
				m_owner = go;
				Fill(target.Key, target.Value);
				m_owner = previous;
			}
		}

		/// <summary>A string is the path of another resource; an object is an inline child object (or asset); null stays null.</summary>
		protected override object ReadReference(JsonElement e, Type type, string fieldName)
		{
			if (e.ValueKind == JsonValueKind.Null)
			{
				return null;
			}
			if (e.ValueKind == JsonValueKind.String)
			{
				Object asset = Resources.Load(e.GetString(), type);
				if (asset == null)
				{
					throw new InvalidDataException(m_file + ": field '" + fieldName + "' names '" + e.GetString() + "', which has no " + type.Name + " in Resources");
				}
				return asset;
			}
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				GameObject child = NewChild(fieldName);
				Build(child, e);
				return type == typeof(GameObject) ? child : (object)(child.GetComponent(type) ?? AddBlank(child, type));
			}
			Object inline = (Object)Engine.Create(type);
			inline.name = fieldName;
			Fill(inline, e);
			return inline;
		}

		private GameObject NewChild(string name)
		{
			GameObject child = new GameObject(name);
			if (m_owner != null)
			{
				child.transform.Attach(m_owner.transform);
			}
			return child;
		}

		private Component AddBlank(GameObject go, Type type)
		{
			Component c = go.AddComponent(type);
			if (!(c is Transform))
			{
				GameObject previous = m_owner;
				m_owner = go;
				m_chain.Add(type);
				Filled(c, new HashSet<string>());
				m_chain.Remove(type);
				m_owner = previous;
			}
			return c;
		}

		protected override void Filled(object target, HashSet<string> given)
		{
			if (m_depth > 10)
			{
				return;
			}
			m_depth++;
			foreach (FieldInfo f in Engine.SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (given.Contains(f.Name) || (value is Object o ? o != null : value != null))
				{
					continue;
				}
				if (typeof(Object).IsAssignableFrom(t))
				{
					// Unset engine-object fields get a new child object, component or blank asset
					// here, unlike a Unity build, where an unassigned reference field stays null.
					f.SetValue(target, Placeholder(t, f.Name));
				}
				else if (t == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if (t.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (Engine.IsListType(t) || Engine.IsPlainSerializable(t) && !t.IsValueType)
				{
					object blank = Engine.Create(t);
					if (!Engine.IsListType(t))
					{
						Filled(blank, new HashSet<string>());
					}
					f.SetValue(target, blank);
				}
			}
			m_depth--;
		}

		private object Placeholder(Type type, string fieldName)
		{
			if (type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object) || m_chain.Contains(type))
			{
				return null;
			}
			if (type == typeof(GameObject))
			{
				return NewChild(fieldName);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject child = NewChild(fieldName);
				return typeof(Transform).IsAssignableFrom(type) ? child.transform : (object)AddBlank(child, type);
			}
			Object art = (Object)Engine.Create(type);
			art.name = fieldName;
			return art;
		}
	}
}
