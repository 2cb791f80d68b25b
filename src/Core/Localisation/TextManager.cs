using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Core.Localisation
{
	/// <summary>
	/// English strings by key, read from every Resources/Texts/*.json file (a flat object of key to
	/// string). A key with no string gives the key itself.
	/// </summary>
	public static class TextManager
	{
		private static Dictionary<string, string> s_texts;

		public static void Initialize()
		{
			s_texts = new Dictionary<string, string>();
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Texts");
			string[] files = Directory.GetFiles(folder, "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Dictionary<string, string> texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
				foreach (KeyValuePair<string, string> pair in texts)
				{
					s_texts[pair.Key] = pair.Value;
				}
			}
		}

		public static string Get(string key)
		{
			if (s_texts == null)
			{
				Initialize();
			}
			string text;
			return s_texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
