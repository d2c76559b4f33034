// Stands in for the third-party localization class that TextMgr calls (Language.SwitchLanguage, Language.Get).
// Each language's key-to-text table is the file Resources/strings/<CODE>.txt beside the program (CODE = EN, ES,
// FR, IT or DE): one KEY=text line per string, a \n in the text standing for a line break.
using System;
using System.Collections.Generic;
using System.IO;

public static class Language
{
	private static Dictionary<string, string> s_strings = new Dictionary<string, string>();

	// loads the table of the language; an unknown language keeps the current one and returns false
	public static bool SwitchLanguage(string code)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "strings", code + ".txt");
		if (!File.Exists(path))
			return false;
		s_strings.Clear();
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
				s_strings[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
		return true;
	}

	// the text of the key in the current language, or the key itself when the table has none
	public static string Get(string key)
	{
		string text;
		return s_strings.TryGetValue(key, out text) ? text : key;
	}
}
