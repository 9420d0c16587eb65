/// <summary>
/// The client's versions: the one shown, the protocol one the server checks, and the build time.
/// </summary>
public class Version
{
	public const string kViewVersion = "1.0.0";
	public const string kProtocolVersion = "1";

	public static string GetCurViewVersion()
	{
		return kViewVersion;
	}

	public static string GetProtocolVersion()
	{
		return kProtocolVersion;
	}

	public static string GetBuildTime()
	{
		return System.IO.File.GetLastWriteTime(typeof(Version).Assembly.Location).ToString("yyyy-MM-dd HH:mm");
	}
}
