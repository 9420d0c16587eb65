using UnityEngine;

/// <summary>
/// The device facts an error report carries.
/// </summary>
public class HtSystemInfo
{
	public static string getDeviceModel()
	{
		return SystemInfo.deviceModel;
	}

	public static string getOsVersion()
	{
		return SystemInfo.operatingSystem;
	}
}
