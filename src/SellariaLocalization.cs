using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's string tables: one text asset per language under Resources/Localization, one
/// "key TAB value" line per string, with \n standing for a line break. The language follows the
/// device; a language without a table falls back to English.
/// </summary>
public class SellariaLocalization
{
	private const string kTablePath = "Localization/";
	private const string kDefaultLanguage = "English";

	private static SellariaLocalization _instance;

	private Dictionary<string, string> _values = new Dictionary<string, string>();

	public static SellariaLocalization Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SellariaLocalization();
			}
			return _instance;
		}
	}

	public string CurrentLanguage
	{
		get;
		private set;
	}

	private SellariaLocalization()
	{
		if (!LoadTable(GetDeviceLanguage()))
		{
			LoadTable(kDefaultLanguage);
		}
	}

	private static string GetDeviceLanguage()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		switch (culture.TwoLetterISOLanguageName)
		{
			case "fr": return "French";
			case "it": return "Italian";
			case "de": return "German";
			// Spanish from Spain, and the Latin American one from anywhere else.
			case "es": return culture.Name == "es-ES" ? "Spanish" : "LatSpanish";
			case "pt": return "Portuguese";
			case "nl": return "Dutch";
			case "ru": return "Russian";
			case "zh": return "Chinese";
			default: return kDefaultLanguage;
		}
	}

	private bool LoadTable(string language)
	{
		TextAsset table = Resources.Load(kTablePath + language) as TextAsset;
		if (table == null)
		{
			return false;
		}

		_values.Clear();
		foreach (string line in table.text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			if (tab > 0)
			{
				_values[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		CurrentLanguage = language;
		return true;
	}

	/// <summary>
	/// A key with no string is returned as it is.
	/// </summary>
	public string GetValue(string key)
	{
		bool found;
		return GetValue(key, out found);
	}

	public string GetValue(string key, out bool found)
	{
		string value = null;
		found = key != null && _values.TryGetValue(key, out value);
		return found ? value : key;
	}
}
