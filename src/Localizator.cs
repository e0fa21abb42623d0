using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Strings from the resource "Strings": a table per language name; a key missing there falls back
/// to English, then to the key itself.
/// </summary>
public static class Localizator
{
	private static Dictionary<string, Dictionary<string, string>> _tables;

	public static string s(string key, SystemLanguage language = SystemLanguage.Unknown)
	{
		if (_tables == null)
			_tables = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(
				Resources.Load<TextAsset>("Strings").text);
		if (language == SystemLanguage.Unknown)
			language = Application.systemLanguage;

		Dictionary<string, string> table;
		string text;
		if (_tables.TryGetValue(language.ToString(), out table) && table.TryGetValue(key, out text))
			return text;
		return _tables["English"].TryGetValue(key, out text) ? text : key;
	}
}

public static class LocalizeText
{
	public static string FirstLetterToUpper(string text)
	{
		return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
	}
}
