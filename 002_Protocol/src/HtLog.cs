using UnityEngine;

/// <summary>
/// The game's log, printed through Debug.Log.
/// </summary>
public class HtLog
{
	/// <summary>
	/// Prints the message and returns its text, so a caller can show it as well.
	/// </summary>
	public static string Log(object message)
	{
		string text = message == null ? "null" : message.ToString();
		Debug.Log(text);
		return text;
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
