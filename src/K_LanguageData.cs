using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A table of texts: one list of keys and, for each language, the texts in the same order as the
/// keys. A key that has no text in a language reads as the key itself.
/// </summary>
public class K_LanguageData : ScriptableObject
{
	/// <summary>
	/// The texts of one language, index for index with keys.
	/// </summary>
	[System.Serializable]
	public class LanguageTexts
	{
		public string language;
		public List<string> texts = new List<string>();
	}

	public List<string> keys = new List<string>();
	public List<LanguageTexts> languages = new List<LanguageTexts>();

	[System.NonSerialized]
	private Dictionary<string, Dictionary<string, string>> _dictionaries;

	/// <summary>
	/// The text of key in language, the current language when none is given; the key itself when
	/// the table has no text for it.
	/// </summary>
	public string GetText(string key, string language = null)
	{
		if (key == null)
		{
			return key;
		}

		if (language == null)
		{
			language = K_Localization.language;
		}

		Dictionary<string, string> dictionary = GetDictionary(language);
		string text;
		if (dictionary.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	/// <summary>
	/// Every key of the table with its text in language, in key order. A key with no text in that
	/// language maps to itself. The same dictionary is returned on every call for a language.
	/// </summary>
	public Dictionary<string, string> GetDictionary(string language)
	{
		if (_dictionaries == null)
		{
			_dictionaries = new Dictionary<string, Dictionary<string, string>>();
		}

		string name = language == null ? string.Empty : language;
		Dictionary<string, string> dictionary;
		if (_dictionaries.TryGetValue(name, out dictionary))
		{
			return dictionary;
		}

		List<string> texts = null;
		if (languages != null)
		{
			foreach (LanguageTexts entry in languages)
			{
				if (entry != null && entry.language == name)
				{
					texts = entry.texts;
					break;
				}
			}
		}

		dictionary = new Dictionary<string, string>();
		if (keys != null)
		{
			for (int i = 0; i < keys.Count; i++)
			{
				string key = keys[i];
				// A repeated key keeps its first text.
				if (key == null || dictionary.ContainsKey(key))
				{
					continue;
				}

				if (texts != null && i < texts.Count && texts[i] != null)
				{
					dictionary.Add(key, texts[i]);
				}
				else
				{
					dictionary.Add(key, key);
				}
			}
		}

		_dictionaries.Add(name, dictionary);
		return dictionary;
	}
}
