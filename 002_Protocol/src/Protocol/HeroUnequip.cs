namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero unequip call. The item is kept until the reply and goes back to the
	/// stock on success.
	/// </summary>
	public class HeroUnequip
	{
		static ItemData.Item _item;

		/// <summary>
		/// Returns null for an item that no hero wears, and then nothing is sent.
		/// </summary>
		public static XmlDocument UnequipItem (ItemData.Item item)
		{
			if (item == null || item._heroId == 0) return null;
			_item = item;

			return Common.MakeInput ("hero_unequip", "hero_id", item._heroId.ToString (), "item_id", item._id.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "hero_unequip_output"))
			{
				HeroData.Hero hero = GameData._heroData.GetHeroData (_item._heroId);
				_item._heroId = 0;
				if (hero != null) hero.RecalcItemBonus ();

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroUnequipOutput, outputDoc);
			}
		}
	}
}
