using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's label texts by key, in the current language. The tables are held in memory, one per
/// language, and start empty; a key with no text reads as the key itself.
/// </summary>
public static class K_Localization
{
	private static string _language = null;

	private static Dictionary<string, Dictionary<string, string>> _tables = new Dictionary<string, Dictionary<string, string>>();

	private static List<string> _knownLanguages = new List<string> { "English", "Chinese", "Vietnam" };

	/// <summary>
	/// The languages the game has texts for.
	/// </summary>
	public static List<string> knownLanguages
	{
		get { return _knownLanguages; }
	}

	/// <summary>
	/// "English", "Chinese" or "Vietnam". Until it is set, it is the one saved under "Language",
	/// or the game's default. Callers save a new choice themselves.
	/// </summary>
	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(_language))
			{
				return PlayerPrefs.GetString(Config.USER_LANGUAGE, GameConfig.GetDefaultLanguage());
			}
			return _language;
		}
		set
		{
			_language = value;
		}
	}

	/// <summary>
	/// The text of key in the current language, or the key itself when there is none.
	/// </summary>
	public static string Get(string key)
	{
		if (key == null)
		{
			return key;
		}

		Dictionary<string, string> table;
		string text;
		if (_tables.TryGetValue(language, out table) && table.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	/// <summary>
	/// Adds the texts of every language in data to the tables; a key loaded again takes the new
	/// text.
	/// </summary>
	public static void Load(K_LanguageData data)
	{
		if (data == null || data.languages == null)
		{
			return;
		}

		foreach (K_LanguageData.LanguageTexts entry in data.languages)
		{
			if (entry == null || entry.language == null)
			{
				continue;
			}

			Dictionary<string, string> table;
			if (!_tables.TryGetValue(entry.language, out table))
			{
				table = new Dictionary<string, string>();
				_tables.Add(entry.language, table);
			}

			foreach (KeyValuePair<string, string> pair in data.GetDictionary(entry.language))
			{
				table[pair.Key] = pair.Value;
			}
		}
	}
}
