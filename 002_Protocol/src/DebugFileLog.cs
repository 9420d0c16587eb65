using UnityEngine;

/// <summary>
/// Developer logs printed through Debug.Log.
/// </summary>
public class DebugFileLog
{
	public static void DebugMemory()
	{
		Debug.Log(string.Format("Memory: managed {0} KB", System.GC.GetTotalMemory(false) / 1024));
	}
}
