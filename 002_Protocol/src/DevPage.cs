/// <summary>
/// The developer's server choice, read by DEV builds when they send a request.
/// </summary>
public class DevPage
{
	public enum Server
	{
		Release,
		Review_iOS,
		Review_Android,
		Test,
		Dev,
		Fentemex,
		Velmevex,
		DevVelmevex,
	}

	public static Server _server = Server.Dev;
}
