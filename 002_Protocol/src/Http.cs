using System.Xml;

/// <summary>
/// Sends a request that the user does not wait on (no waiting popup), through the same queue and
/// sender as every other request.
/// </summary>
public class Http
{
	public static void RequestWww(string phpName, XmlDocument inputProtocol, bool showWaitingPopup)
	{
		Pj1.RequestWww(phpName, inputProtocol, showWaitingPopup);
	}
}
