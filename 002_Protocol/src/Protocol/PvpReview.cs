namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp review call.
	/// </summary>
	public class PvpReview
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_review_output", Pj1.GameEvent.PvpReviewOutput);
		}
	}
}
