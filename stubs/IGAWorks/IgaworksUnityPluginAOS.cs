// Stands in for the IGAWorks Android plug-in (ads, analytics, LiveOps push): every call is only
// printed, nothing is sent.
using UnityEngine;

public static class IgaworksUnityPluginAOS
{
	static void Log(string call) { Debug.Log("[IGAWorks] " + call); }

	public static void InitPlugin() { Log("InitPlugin"); }

	public static class Common
	{
		public static void startApplication() { Log("startApplication"); }
		public static void startSession() { Log("startSession"); }
		public static void endSession() { Log("endSession"); }
		public static void setUserId(string userId) { Log("setUserId " + userId); }
	}

	public static class Adbrix
	{
		public static void buy(string productKey) { Log("Adbrix.buy " + productKey); }
	}

	public static class LiveOps
	{
		public static void initialize() { Log("LiveOps.initialize"); }
		public static void resume() { Log("LiveOps.resume"); }
		public static void setNotificationIconName(string name) { Log("LiveOps.setNotificationIconName " + name); }
		public static void requestPopupResource() { Log("LiveOps.requestPopupResource"); }
		public static void setTargetingData(string key, string value) { Log("LiveOps.setTargetingData " + key + "=" + value); }
		public static void cancelClientPushEvent(int eventId) { Log("LiveOps.cancelClientPushEvent " + eventId); }
		/// <summary>
		/// No local push is scheduled here, unlike the IGAWorks plug-in, which schedules one
		/// deltaSeconds ahead; alwaysIsShown is ignored and not even printed.
		/// </summary>
		public static void setNormalClientPushEvent(long deltaSeconds, string bodyText, int eventId, bool alwaysIsShown) { Log(string.Format("LiveOps.setNormalClientPushEvent {0}s #{1} {2}", deltaSeconds, eventId, bodyText)); }
	}
}
