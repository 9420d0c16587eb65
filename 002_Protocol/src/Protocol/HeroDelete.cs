namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero release call. The page removes the hero and takes off its items
	/// itself; the reply's user node carries what the release gave.
	/// </summary>
	public class HeroDelete
	{
		public static XmlDocument MakeInput (string heroId)
		{
			return Common.MakeInput ("hero_delete", "id", heroId);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "hero_delete_output", Pj1.GameEvent.HeroDeleteOutput);
		}
	}
}
