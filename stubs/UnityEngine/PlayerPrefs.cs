// Stand-in for UnityEngine.PlayerPrefs: a real key-value store with Unity's defaults.
// Host members (not Unity's): FilePath, where the store is kept on disk (null: memory only).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		static string filePath;

		public static string FilePath
		{
			get { return filePath; }
			set { filePath = value; store.Clear(); if (value != null && File.Exists(value)) Load(); }
		}

		public static bool HasKey(string key) { return store.ContainsKey(key); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void DeleteAll() { store.Clear(); Save(); }

		static T Get<T>(string key, T fallback)
		{
			object value;
			return store.TryGetValue(key, out value) && value is T ? (T)value : fallback;
		}

		/// <summary>
		/// Each Set, and DeleteAll, writes the whole store to disk at once in this stub, whereas
		/// Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { store[key] = value; Save(); }

		public static void Save()
		{
			if (filePath == null) return;
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in store)
			{
				string kind = pair.Value is int ? "i" : "s";
				text.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.ToString())).Append('\n');
			}
			File.WriteAllText(filePath, text.ToString());
		}

		static void Load()
		{
			foreach (string line in File.ReadAllLines(filePath))
			{
				string[] part = line.Split('\t');
				if (part.Length != 3) continue;
				string value = Unescape(part[2]);
				store[Unescape(part[1])] = part[0] == "i" ? (object)int.Parse(value) : value;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else result.Append(s[i]);
			}
			return result.ToString();
		}
	}
}
