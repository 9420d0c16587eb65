namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the message (mail) list call. RecieveMessageList adds the messages nodes that
	/// this and other replies carry to the local message list.
	/// </summary>
	public class MessageList
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("message_list");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "message_list_output"))
			{
				GameData._messageData.LastRecieveTime = Util.GetUnixTimestampUtcNow ();
				RecieveMessageList (outputDoc.DocumentElement.SelectNodes ("messages"));
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MessageListOutput, outputDoc);
			}
		}

		/// <summary>
		/// Each message (id, expired_date, title with code, param1, param2, prize) is added unless
		/// the list holds it already.
		/// </summary>
		public static void RecieveMessageList (XmlNodeList messagesNodes)
		{
			foreach (XmlNode messages in messagesNodes)
			{
				foreach (XmlNode msgNode in messages.SelectNodes ("message"))
				{
					MessageNormal message = new MessageNormal ();
					message.Type = MsgType.Normal;
					message.New = true;
					message.Id = Convert.ToInt32 (msgNode.Attributes["id"].Value);
					message.Date = Convert.ToInt64 (msgNode.Attributes["expired_date"].Value);

					XmlNode titleNode = msgNode["title"];
					message.Title = new MsgTitle ();
					message.Title.Code = Convert.ToInt32 (titleNode.Attributes["code"].Value);
					message.Title.Param1 = titleNode.Attributes["param1"].Value;
					message.Title.Param2 = titleNode.Attributes["param2"].Value;

					message.Prize = new CommonPrize (msgNode["prize"]);

					GameData._messageData.Add (message);
				}
			}
		}
	}
}
