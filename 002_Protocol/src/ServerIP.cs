using System;

/// <summary>
/// Server addresses. All come from one setting that points at this machine: PJ1_SERVER for the
/// game server, PJ1_CDN for downloads (no trailing "/": callers add "/name").
/// </summary>
public class ServerIP
{
	private static readonly string kServer = Setting("PJ1_SERVER", "http://127.0.0.1:18080/");
	private static readonly string kCdn = Setting("PJ1_CDN", "http://127.0.0.1:18080/cdn/");

	public static string _serverAddress = kServer;
	public static string _qaServerAddress = kServer;
	public static string _testServerAddress = kServer;
	public static string _devServerAddress = kServer;
	public static string _reviewiOSServerAddress = kServer;
	public static string _reviewAndroidServerAddress = kServer;
	public static string _fentemexServerAddress = kServer;
	public static string _velmevexServerAddress = kServer;
	public static string _devVelmevexServerAddress = kServer;
	public static string _androidMarketAddress = kServer;
	public static string _cdnAddress = kCdn;
	public static string _devCndAddress = kCdn;
	public static string _movicAddress = kCdn;

	private static string Setting(string name, string defaultValue)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return (string.IsNullOrEmpty(value) ? defaultValue : value).TrimEnd('/');
	}
}
