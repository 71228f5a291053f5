// Stand-in for NGUI's Localization: the table of texts in Assets/Resources/Localization.txt, one column per language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>CSV with a header line "KEY,language1,language2,..." and then "key,text1,text2,...";
/// a value may be quoted, with "" for a quote inside. Loaded on first use (tried again while the file is missing).</summary>
public static class Localization {
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static bool mLoaded;
	static string[] mLanguages = new string[0];
	static int mIndex;

	public static Dictionary<string, string[]> dictionary { get { Load(); return mDictionary; } }

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	/// <summary>Setting a language that the table does not have is ignored.</summary>
	public static string language {
		get { Load(); return mIndex < mLanguages.Length ? mLanguages[mIndex] : null; }
		set {
			Load();
			int index = System.Array.IndexOf(mLanguages, value);
			if (index >= 0) mIndex = index;
		}
	}

	/// <summary>The text of key in the current language, or the key itself where there is none.</summary>
	public static string Get(string key) {
		string[] values;
		if (key != null && dictionary.TryGetValue(key, out values) && mIndex < values.Length) return values[mIndex];
		return key;
	}

	internal static void Reset() {
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		mLoaded = false;
		mIndex = 0;
	}

	static void Load() {
		if (mLoaded) return;
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		mLoaded = true;
		List<List<string>> rows = ParseCsv(asset.text.TrimStart('\uFEFF'));
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; i++) {
			if (rows[i][0].Length > 0) mDictionary[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
		}
	}

	static List<List<string>> ParseCsv(string text) {
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',') {
				row.Add(field.ToString());
				field.Length = 0;
			} else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString());
				field.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			} else {
				field.Append(c);
			}
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
