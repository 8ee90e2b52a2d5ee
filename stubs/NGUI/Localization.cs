// Stand-in for NGUI's Localization: the text tables loaded from CSV assets (header row
// "KEY,<language>,<language>..." then one row per key) and lookup in the current language.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string[] mLanguages = new string[0];
	static string mLanguage;

	/// <summary>Every loaded key with its texts, one per language column.</summary>
	public static Dictionary<string, string[]> dictionary { get { return mDictionary; } }

	/// <summary>
	/// The language that Get answers in; until one is set, the first column of the loaded tables.
	/// </summary>
	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage) && mLanguages.Length > 0) return mLanguages[0];
			return mLanguage;
		}
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			UILocalize.LocalizeAll();
		}
	}

	public static bool LoadCSV(TextAsset asset)
	{
		return LoadCSV(asset, false);
	}

	/// <summary>
	/// Adds the asset's keys to the tables (a key already loaded takes the new row). Without merge
	/// the asset's header becomes the language list; with merge its languages are added to the ones
	/// already known. False when the asset is missing or has no language column.
	/// </summary>
	public static bool LoadCSV(TextAsset asset, bool merge)
	{
		if (asset == null) return false;
		ByteReader reader = new ByteReader(asset);
		BetterList<string> header = reader.ReadCSV();
		if (header == null || header.size < 2) return false;

		string[] fileLanguages = new string[header.size - 1];
		for (int i = 1; i < header.size; i++) fileLanguages[i - 1] = header[i].Trim();

		List<string> languages = new List<string>(merge ? mLanguages : fileLanguages);
		if (merge)
			foreach (string l in fileLanguages)
				if (!languages.Contains(l)) languages.Add(l);
		Relayout(languages.ToArray());

		int[] column = new int[fileLanguages.Length];
		for (int i = 0; i < fileLanguages.Length; i++) column[i] = languages.IndexOf(fileLanguages[i]);

		for (BetterList<string> row = reader.ReadCSV(); row != null; row = reader.ReadCSV())
		{
			if (row.size == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] texts;
			if (!mDictionary.TryGetValue(row[0], out texts))
			{
				texts = new string[mLanguages.Length];
				mDictionary[row[0]] = texts;
			}
			for (int i = 0; i < column.Length; i++)
				if (column[i] >= 0) texts[column[i]] = i + 1 < row.size ? row[i + 1] : "";
		}
		UILocalize.LocalizeAll();
		return true;
	}

	// Rearranges the kept texts into the columns of the new language list.
	static void Relayout(string[] languages)
	{
		if (SameList(languages, mLanguages)) return;
		foreach (string key in new List<string>(mDictionary.Keys))
		{
			string[] old = mDictionary[key];
			string[] texts = new string[languages.Length];
			for (int i = 0; i < languages.Length; i++)
			{
				int from = System.Array.IndexOf(mLanguages, languages[i]);
				if (from >= 0 && from < old.Length) texts[i] = old[from];
			}
			mDictionary[key] = texts;
		}
		mLanguages = languages;
	}

	static bool SameList(string[] a, string[] b)
	{
		if (a.Length != b.Length) return false;
		for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
		return true;
	}

	/// <summary>
	/// The key's text in the current language (the first column when no table has that language),
	/// or the key itself when it has none.
	/// </summary>
	public static string Get(string key)
	{
		if (key == null) return null;
		string[] texts;
		if (mDictionary.TryGetValue(key, out texts))
		{
			int index = System.Array.IndexOf(mLanguages, language);
			if (index < 0) index = 0;
			if (index < texts.Length && !string.IsNullOrEmpty(texts[index])) return texts[index];
		}
		return key;
	}

	public static bool Exists(string key)
	{
		return key != null && mDictionary.ContainsKey(key);
	}
}
