using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks the words of a name the player types: no control characters and no word of the banned
/// list (Resources "Data/BannedWords", one word a line, compared without case). An empty name holds
/// no banned word; its caller says so in its own words.
/// </summary>
public static class WordFilter
{
	public const string bannedWordsPath = "Data/BannedWords";

	static List<string> bannedWords;

	static void load()
	{
		bannedWords = new List<string>();
		TextAsset list = Resources.Load<TextAsset>(bannedWordsPath);
		if (list == null)
			return;
		foreach (string line in list.text.Split('\n'))
		{
			string w = line.Trim();
			if (w.Length > 0)
				bannedWords.Add(w.ToLowerInvariant());
		}
	}

	public static bool isValid(string text)
	{
		if (string.IsNullOrEmpty(text))
			return true;
		foreach (char c in text)
		{
			if (char.IsControl(c))
				return false;
		}
		if (bannedWords == null)
			load();
		string lower = text.ToLowerInvariant();
		foreach (string w in bannedWords)
		{
			if (lower.Contains(w))
				return false;
		}
		return true;
	}
}
