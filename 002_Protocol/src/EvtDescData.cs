/*
 * Splits the desc on spaces, dropping empty parts, so an empty desc gives an empty name; later
 * parts become key-value pairs, read back with a default when the key is absent.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Parses a battle evt desc of the form "name key=value key=value", e.g. "protected hero=3 damage=40".
/// </summary>
public class EvtDescData
{
	public string _evtName;
	Dictionary<string, string> _dataDict = new Dictionary<string, string>();

	public EvtDescData(string desc)
	{
		string[] parts = desc.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		_evtName = parts.Length > 0 ? parts[0] : string.Empty;
		for (int i = 1; i < parts.Length; ++i)
		{
			int eqPos = parts[i].IndexOf('=');
			// eqPos > 0 skips parts with no '=' or a leading one such as "=5"; a repeated key
			// keeps its last value, and "a=b=c" gives key a with value "b=c".
			if (eqPos > 0)
			{
				_dataDict[parts[i].Substring(0, eqPos)] = parts[i].Substring(eqPos + 1);
			}
		}
	}

	public string GetStrData(string key, string defaultValue)
	{
		return _dataDict.ContainsKey(key) ? _dataDict[key] : defaultValue;
	}

	public int GetIntData(string key, int defaultValue)
	{
		return _dataDict.ContainsKey(key) ? Util.ToInt32(_dataDict[key]) : defaultValue;
	}
}
