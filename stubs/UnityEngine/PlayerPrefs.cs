// Stand-in for Unity's PlayerPrefs (UnityEngine): typed key/value pairs kept in a file
// (PlayerPrefs.txt) under Application.persistentDataPath, read on first use, written on each Set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Caches all pairs in one dictionary, loaded lazily from tab-separated lines (kind letter,
	/// Base64 key, Base64 value) with malformed lines skipped, and rewrites the whole file on every
	/// Set; Unity instead keeps prefs in platform storage and writes them on Save or quit.
	/// </summary>
	public static class PlayerPrefs
	{
		// key -> (kind: 'i' int, 'f' float, 's' string; value as invariant text)
		static Dictionary<string, KeyValuePair<char, string>> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3 || p[0].Length != 1) continue;
						prefs[Decode(p[1])] = new KeyValuePair<char, string>(p[0][0], Decode(p[2]));
					}
				}
				return prefs;
			}
		}

		static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
		static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

		static void Set(string key, char kind, string value)
		{
			Prefs[key] = new KeyValuePair<char, string>(kind, value);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in prefs)
				sb.Append(e.Value.Key).Append('\t').Append(Encode(e.Key)).Append('\t').Append(Encode(e.Value.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Get(string key, char kind)
		{
			KeyValuePair<char, string> v;
			if (key != null && Prefs.TryGetValue(key, out v) && v.Key == kind) return v.Value;
			return null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Get(key, 's') ?? defaultValue;
		}

		// Forget the cache so the next use reads the file again (Application path may have changed).
		internal static void Reset() { prefs = null; }
	}
}
