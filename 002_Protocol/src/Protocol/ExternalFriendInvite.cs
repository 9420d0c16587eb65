/*
 * Sends an invitation to a friend on an external platform and handles the reply. MakeInput writes
 * the platform as its integer enum value plus the target id, then lets IMS_GMS_Support add more to
 * the same command node. ProcessOutput silently returns for every result other than success and
 * the two invite-limit words. Those three raise the game event with the root node, and only
 * success also updates invite data and messages.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class ExternalFriendInvite
	{
		public ExternalFriendInvite () {}

		public static XmlDocument MakeInput (GameData.ExternalFriendInvitePlatform platform, string id)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "external_friend_invite_input", true, true);
			
			XmlElement external_friend_invite = command.AppendChild(inputDoc.CreateElement("external_friend_invite")) as XmlElement;
			external_friend_invite.SetAttribute ("platform", ((int)platform).ToString ());
			external_friend_invite.SetAttribute ("id", id);

			IMS_GMS_Support.WriteIMSInviteInfo(inputDoc, command, platform, id);

			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "external_friend_invite_output", string.Empty);
			
			string resultWord = node ["result"].FirstChild.Value;
			switch (resultWord)
			{
			case "success" :
			case "daily_invite_limit" :
			case "total_invite_limit" :
				break;
			default :
				return;
			}

			if (resultWord == "success")
			{
				GameData.SetExternalFriendInviteData ( node["external_friend_invite"] );

				XmlNodeList messages = node.SelectNodes ("messages");
				// Messages are passed on only when at least one messages element is present in the
				// reply.
				if (messages.Count > 0) MessageList.RecieveMessageList (messages);
			}

			Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ExternalFriendInviteOutput, node);
		}
	}
}
