namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the episode setting call. It has no event of its own.
	/// </summary>
	public class EpisodeSettingProtocol
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.IsSuccess (outputDoc, "episode_setting_output");
		}
	}
}
