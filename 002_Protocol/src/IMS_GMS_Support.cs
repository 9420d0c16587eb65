using System.Xml;

/// <summary>
/// Adds to an invite request the store the game runs from (iOS or Google), so the server can send
/// the invited friend to the right market.
/// </summary>
public class IMS_GMS_Support
{
	public static void WriteIMSInviteInfo(XmlDocument inputDoc, XmlNode command, GameData.ExternalFriendInvitePlatform platform, string id)
	{
		XmlElement market = command.AppendChild(inputDoc.CreateElement("invite_market")) as XmlElement;
		market.SetAttribute("market", HtPID.GetMarket().ToString());
	}
}
