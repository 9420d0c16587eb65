/*
 * Collects friend points either from one friend or from all of them, and forwards the reply.
 * Success passes the whole reply to the game manager. Any other result shows its raw word in a
 * developer popup.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;
	
	public class FriendPointTake
	{
		public FriendPointTake () {}
		
		public static XmlDocument MakeInput (string nid = "")
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend2_point_take_input", true, true);
			
			XmlElement friend_point_take = command.AppendChild(inputDoc.CreateElement("friend_point_take")) as XmlElement;
			// The default empty nid selects the all="1" form with no friend element. Any other
			// nid, for example "123", instead adds a friend element with nid="123" and no all
			// attribute.
			if( nid == string.Empty)
			{
				friend_point_take.SetAttribute("all", "1");
			}
			else
			{
				XmlElement friend = friend_point_take.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
				friend.SetAttribute("nid", nid);
			}
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_point_take_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendPointTakeOutput, outputDoc);
			}
			else 
			{
				CommonUi.SetDevErrorPopup ("Failed.\n" + resultWord);
			}
		}
	}
}
