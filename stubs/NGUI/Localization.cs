// Stand-in for NGUI's Localization: reads Resources/Localization.txt beside the program, a CSV whose
// header is KEY followed by the languages. As NGUI's, it keeps the selected language in PlayerPrefs under "Language".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public static class Localization {
	static Dictionary<string, string[]> table;
	static string[] languages;
	static int column;

	public static string[] knownLanguages {
		get { Load(); return languages; }
	}

	public static string language {
		get { Load(); return column > 0 ? languages[column - 1] : null; }
		set {
			Load();
			int i = Array.IndexOf(languages, value);
			if (i >= 0) {
				column = i + 1;
				UnityEngine.PlayerPrefs.SetString("Language", value);
			}
		}
	}

	public static string Get(string key) {
		Load();
		string[] row;
		if (key != null && table.TryGetValue(key, out row) && column < row.Length && row[column] != "")
			return row[column];
		return key;
	}

	static void Load() {
		if (table != null)
			return;
		table = new Dictionary<string, string[]>();
		languages = new string[0];
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
		if (!File.Exists(path))
			return;
		List<string[]> rows = Parse(File.ReadAllText(path));
		if (rows.Count == 0)
			return;
		languages = rows[0].Skip(1).Select(s => s.Trim()).ToArray();
		column = languages.Length > 0 ? Math.Max(Array.IndexOf(languages, UnityEngine.PlayerPrefs.GetString("Language")), 0) + 1 : 0;
		foreach (string[] row in rows.Skip(1))
			table[row[0]] = row;
	}

	static List<string[]> Parse(string text) {
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++) {
			char c = i < text.Length ? text[i] : '\n';
			if (quoted) {
				if (c != '"')
					cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
					cell.Append(text[++i]);
				else
					quoted = false;
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',' || c == '\n') {
				row.Add(cell.ToString().Replace("\\n", "\n"));
				cell.Clear();
				if (c == '\n') {
					if (row.Count > 1 || row[0] != "")
						rows.Add(row.ToArray());
					row = new List<string>();
				}
			} else if (c != '\r') {
				cell.Append(c);
			}
		}
		return rows;
	}
}
