namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the hero picture list call. It replaces the local picture list with the reply.
	/// </summary>
	public class HeroPicList
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("heropic2_list");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "heropic_list_output"))
			{
				PictureData pictureData = GameData._pictureData;
				pictureData._heroPicList.Clear ();
				foreach (XmlNode n in outputDoc.DocumentElement.SelectNodes ("heropic_list/pic"))
				{
					PictureData.HeroPic heroPic = new PictureData.HeroPic ();
					heroPic.id = n.Attributes["id"].Value;
					heroPic.code = n.Attributes["hero_code"].Value;
					heroPic.canCall = CheckCall (Convert.ToUInt32 (heroPic.code));
					pictureData._heroPicList.Add (heroPic);
				}
				pictureData._isRecieved = true;

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroPicListOutput, outputDoc);
			}
		}

		/// <summary>
		/// A picture can call its hero when no owned hero has the same person code (the code without
		/// its last two digits) and at least one hero is owned.
		/// </summary>
		public static bool CheckCall (uint code)
		{
			code /= 100;

			bool heroCall = false;
			foreach (HeroData.Hero heroData in GameData._heroData._regularHeroDataList)
			{
				if (heroData._code / 100 == code) { return false; } else { heroCall = true; }
			}
			foreach (HeroData.Hero heroData in GameData._heroData._irregularHeroDataList)
			{
				if (heroData._code / 100 == code) { return false; } else { heroCall = true; }
			}
			return heroCall;
		}
	}
}
