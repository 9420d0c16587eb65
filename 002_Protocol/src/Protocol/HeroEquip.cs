namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero equip call. The item and slot asked for are kept until the reply and
	/// applied to the local items on success.
	/// </summary>
	public class HeroEquip
	{
		static HeroData.Hero _hero;
		static ItemData.Item _item;
		static string _part;

		public static XmlDocument EquipItem (HeroData.Hero hero, ItemData.Item item, string part)
		{
			_hero = hero;
			_item = item;
			_part = part;

			return Common.MakeInput ("hero_equip", "hero_id", hero._id.ToString (), "item_id", item._id.ToString (), "part", part);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "hero_equip_output"))
			{
				// The item the hero wore on that part goes back to the stock.
				ItemData.Item oldItem = GameData.GetEqItemData (_hero._id, _part);
				if (oldItem != null) oldItem._heroId = 0;
				_item._heroId = _hero._id;
				_item._part = _part;
				_hero.RecalcItemBonus ();

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroEquipOutput, outputDoc);
			}
		}
	}
}
