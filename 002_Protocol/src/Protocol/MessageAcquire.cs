namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the message prize claim call.
	/// </summary>
	public class MessageAcquire
	{
		public static XmlDocument MakeInput (int id)
		{
			return Common.MakeInput ("message_acquire", "id", id.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaisePrizeIfSuccess (outputDoc, "message_acquire_output", Pj1.GameEvent.MessageAcquireOutput);
		}
	}
}
