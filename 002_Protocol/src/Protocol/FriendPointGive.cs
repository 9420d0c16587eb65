/*
 * Sends friend points to one friend by nid, always with type normal. On success the reply goes to
 * the game manager as is. Any other result is shown raw in a developer popup after a Failed line,
 * with no per-word messages.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class FriendPointGive
	{
		public FriendPointGive () {}

		public static XmlDocument MakeInput (string nid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend2_point_give_input", true, true);

			XmlElement friendPointGive = command.AppendChild(inputDoc.CreateElement("friend_point_give")) as XmlElement;
			// The type is fixed here; MakeInput has no parameter to send any other value.
			friendPointGive.SetAttribute("type", "normal");

			XmlElement friend = friendPointGive.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
			friend.SetAttribute("nid", nid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_point_give_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendPointGiveOutput, outputDoc);
			}
			else 
			{
				CommonUi.SetDevErrorPopup ("Failed.\n" + resultWord);
			}
		}
	}
}
