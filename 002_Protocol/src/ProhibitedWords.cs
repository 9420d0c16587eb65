using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Words a user name may not contain, one a line in Resources/ProhibitedWords, loaded at first use.
/// </summary>
public class ProhibitedWords
{
	private static List<string> _wordList = null;

	/// <summary>
	/// True when the text holds any listed word, ignoring case.
	/// </summary>
	public static bool IsContainsProhibitedWords(string text)
	{
		if (_wordList == null)
		{
			_wordList = new List<string>();
			TextAsset textAsset = ResourcesBundle.Load("ProhibitedWords", typeof(TextAsset)) as TextAsset;
			if (textAsset != null)
			{
				foreach (string line in textAsset.text.Split('\n'))
				{
					string word = line.Trim();
					if (word.Length > 0)
					{
						_wordList.Add(word);
					}
				}
			}
		}

		foreach (string word in _wordList)
		{
			if (text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}
}
