// Stands in for the Bugsnag error reporter: notifications are kept (Notifications, for tests) and
// printed, nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Bugsnag
{
	public static string Context = string.Empty;
	public static readonly List<KeyValuePair<string, Exception>> Notifications = new List<KeyValuePair<string, Exception>>();

	public static void Notify(Exception e)
	{
		Notifications.Add(new KeyValuePair<string, Exception>(Context, e));
		Debug.Log("[Bugsnag] " + Context + " " + e);
	}
}
