/*
 * Checks the hero features in two ways: through scripted player sessions and through direct
 * in-process calls. The scripted sessions cover the hero page tabs, the class filter, equipping,
 * the escape key, releasing a hero and the book; they log in as tester or tester3 and assert on
 * dumped screens and sent requests. The last test loads the hero and item tables from the
 * repository itself. It then calls the stat formula, the part rules and the equip sort directly,
 * and reloads the tables at its end.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static PlayerRun;

public class HeroTests
{
	/// <summary>
	/// H is the root of the hero page; Item is the item tooltip whose Bn_1 and Bn_2 buttons are
	/// pressed below.
	/// </summary>
	const string H = Pages + "UI_HeroPage(Clone)/Anchor/";
	const string Camp = Pages + "UI_CampMainPage(Clone)/Anchor/";
	const string Msg = Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/";
	const string Item = H + "Tooltips/ItemInfo/Frame_ItemInfo/";

	[Fact]
	public void TheHeroPageShowsStatsAndRaisesAStatAndTheLevel ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Opens the hero page, raises strength once on the StatsUp tab, then presses Bn_Exp1
			// on the LevelUp tab, dumping the screen after each step.
			string output = run.Play (LoginToCamp ("tester") + "click " + Camp + "Bn_Hero\nsec 2\nscreen\n"
				+ "click " + H + "Tab_Bn/Bn_StatsUp\nclick " + H + "Page_StatsUp/Stat_str/Bn_Up_str\nsec 1\nscreen\n"
				+ "click " + H + "Tab_Bn/Bn_LevelUp\nclick " + H + "Page_LevelUp/Bn_Exp1\nsec 1\nscreen");
			Assert.Contains ("Stats/Label_spd  \"15\"", output);
			Assert.Contains ("Stats/Label_vit  \"30\"", output);
			// Strength goes from its base of 30 to 31, and the raise is shown as +1.
			Assert.Contains ("Stat_str/Label_Value  \"31\"", output);
			Assert.Contains ("Stat_str/Label_Bonus  \"+1\"", output);
			output = Last (output);
			// The final screen shows the hero one level up, at 6.
			Assert.Contains ("Label_LevelName  \"Lv 6 Arthur\"", output);
		}
	}

	[Fact]
	public void TheHeroListFiltersByClassAndShowsTheFirstHeroLeft ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string n = Pages + "UI_HeroNavi(Clone)/Anchor/";
			// Bn_Filter_8 selects the class whose label is asserted next; Merlin then heads the
			// list, and hero 1201 is no longer listed.
			string output = Last (run.Play (LoginToCamp ("tester") + "click " + Camp + "Bn_Hero\nsec 2\nclick " + n + "Filter/Bn_Filter\nclick " + n + "Filter/List/Bn_Filter_8\nsec 1\nscreen"));
			Assert.Contains ("Filter/Label_Filter  \"법사\"", output);
			Assert.Contains ("Label_LevelName  \"Lv 5 Merlin\"", output);
			Assert.DoesNotContain ("HorItem_1201", output);
		}
	}

	[Fact]
	public void AHeroEquipsOnlyWhatItsArmsAndLevelAllowUnequipsAndEnchants ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string inven = H + "Hero_Inven/ItemView/scroll_view_item_parent/";
			// Items in slots 2 and 1 are refused, each with its popup dismissed. The slot 0 item
			// is worn and then taken off from the rarm slot. After a tab switch it is sent to the
			// blacksmith through Bn_1 and enchanted.
			string output = run.Play (LoginToCamp ("tester") + "click " + Camp + "Bn_Hero\nsec 2\nclick " + H + "Tab_Bn/Bn_Equip\nsec 1\n"
				+ "click " + inven + "ItemSlot_2/Item_2\nclick " + Item + "Bn_2\nsec 1\nscreen\nclick " + Msg + "Button01\n"
				+ "click " + inven + "ItemSlot_1/Item_1\nclick " + Item + "Bn_2\nsec 1\nscreen\nclick " + Msg + "Button01\n"
				+ "click " + inven + "ItemSlot_0/Item_0\nclick " + Item + "Bn_2\nsec 1\n"
				+ "click " + H + "Hero_EquipItem/ItemSlot_rarm/Item_rarm\nclick " + Item + "Bn_2\nsec 1\n"
				+ "click " + H + "Tab_Bn/Bn_Grow\nclick " + H + "Tab_Bn/Bn_Equip\nsec 1\nclick " + inven + "ItemSlot_0/Item_0\nclick " + Item + "Bn_1\nsec 1\n"
				+ "click " + Pages + "UI_ShopBlacksmithPage(Clone)/Anchor/Page_Enchant/Bn_Enchant\nsec 2\nscreen");
			Assert.Contains ("Label_Msg  \"이 영웅이 착용할 수 없는 장비입니다.\"", output);
			Assert.Contains ("Label_Msg  \"영웅의 레벨이 부족합니다.\"", output);
			// item_id 3 is the item in inventory slot 0, and the right arm is the part it goes to.
			Assert.Contains ("<hero_equip hero_id=\"1\" item_id=\"3\" part=\"rarm\" />", output);
			Assert.Contains ("<hero_unequip hero_id=\"1\" item_id=\"3\" />", output);
			// The enchanted item's name carries +1.
			Assert.Contains ("Info_Cur/Label_Name  \"Iron Sword(+1)\"", Last (output));
		}
	}

	// The back key closes the page on top: the blacksmith over the hero page, then the hero page.
	[Fact]
	public void EscapeClosesThePageOnTop ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Bn_1 opens the blacksmith over the hero page; Escape is then pressed twice, with a
			// dump after each press.
			string output = run.Play (LoginToCamp ("tester") + "click " + Camp + "Bn_Hero\nsec 2\nclick " + H + "Tab_Bn/Bn_Equip\nsec 1\n"
				+ "click " + H + "Hero_Inven/ItemView/scroll_view_item_parent/ItemSlot_0/Item_0\nclick " + Item + "Bn_1\nsec 1\nkey Escape\nsec 1\nscreen\nkey Escape\nsec 1\nscreen");
			string[] screens = Screens (output);
			// The second-to-last dump follows the first Escape: the blacksmith is gone and the
			// hero page is still open.
			Assert.DoesNotContain ("UI_ShopBlacksmithPage(Clone)", screens[screens.Length - 2]);
			Assert.Contains (H + "Tab_Bn/Bn_Close", screens[screens.Length - 2]);
			Assert.DoesNotContain (H, Last (output));
			Assert.Contains (Camp + "Bn_Hero", Last (output));
		}
	}

	[Fact]
	public void ReleasingAHeroOutOfTeamsGivesItsExpCherries ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string t = Pages + "UI_ThessiaPage(Clone)/Anchor/";
			// As tester3, tries to release 1201, which is refused because it sits in a team; after
			// the popup is dismissed, 2101 is released and confirmed with Button02, and then the
			// result popup is closed.
			string output = run.Play (LoginToCamp ("tester3") + "click " + Camp + "Bn_Thessia\nsec 2\nclick " + t + "Tab_Bn/Bn_Fire\nsec 1\n"
				+ "click " + Pages + "UI_HeroNavi(Clone)/Anchor/ScrollView/HorItem_1201\nclick " + t + "Page_HeroFire/Hero_Select/Fire/Bn_HeroFire\nsec 1\nscreen\nclick " + Msg + "Button01\n"
				+ "click " + Pages + "UI_HeroNavi(Clone)/Anchor/ScrollView/HorItem_2101\nclick " + t + "Page_HeroFire/Hero_Select/Fire/Bn_HeroFire\n"
				+ "click " + Msg + "Button02\nsec 1\nscreen\nclick " + t + "Page_HeroFire/Popup_ItemExtractResult(Clone)/Bn_Ok\nsec 1\nscreen");
			Assert.Contains ("Label_Msg  \"부대에 편성된 영웅은 은퇴할 수 없어요.\"", output);
			// The released hero is paid out as three exp cherries.
			Assert.Contains ("Label_Value  \"경험치 체리 ×3\"", output);
			// The released hero is no longer in the list.
			Assert.DoesNotContain ("HorItem_2101", Last (output));
		}
	}

	[Fact]
	public void TheBookListsPicturesAndACompleteCollectionPaysItsPrizeOnce ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string b = Pages + "UI_BookPage(Clone)/Anchor/";
			// Dumps the picture tab, then claims the collection prize from the collection tab.
			string output = run.Play (LoginToCamp ("tester3") + "click " + Camp + "Bn_Book\nsec 2\nclick " + b + "Tab_Bn/Bn_Picture\nsec 1\nscreen\n"
				+ "click " + b + "Tab_Bn/Bn_Collection\nsec 1\nclick " + b + "Page_Collection/CollectionList/Reward/Bn_Collected_Reward\nsec 2\nscreen");
			Assert.Contains ("Picture_1/Label_Name  \"Robin\"", output);
			// 02/02 marks the collection as complete, which is what makes its prize claimable.
			Assert.Contains ("Label_Count  \"02/02\"", output);
			output = Last (output);
			Assert.Contains ("Label_Prize  \"Gold x100\"", output);
			// The trailing space matches only the button's own line, not its child paths, so the
			// button is gone once the prize is paid.
			Assert.DoesNotContain ("Bn_Collected_Reward ", output);
		}
	}

	// Arthur (a sword knight) at level 5 with 2 strength from cherries, as a hero reply sets him.
	static HeroData.Hero Arthur () => Protocol.HeroUpdate.SetHero (new System.Xml.XmlDocument { InnerXml = "<hero code=\"1201\" level=\"5\"><cherry_bonus str=\"2\"/></hero>" }.DocumentElement, new HeroData.Hero { _id = 1 });

	/// <summary>
	/// The item's id and code are both set to the given code.
	/// </summary>
	static ItemData.Item NewItem (uint code) => new ItemData.Item { _id = code, _code = code };

	/// <summary>
	/// ToArray(typeof(string)) turns the part list into a string[] that Assert.Equal can compare.
	/// </summary>
	static string[] Parts (HeroData.Hero hero, uint code) => (string[])ItemUtil.GetAvailablePartStrList (hero, NewItem (code)).ToArray (typeof(string));

	// The tables the rules read, as the game loads them (the test empties them again for the
	// in-process tests that start from none).
	static void LoadTables ()
	{
		// Points the loader at the repository's Resources folder before any table is read.
		EngineLoop.ResourcesPath = Path.Combine (PlayerRun.Repo, "Resources");
		foreach (string table in new[] { "db_hero", "db_itemBase", "db_itemUpgrade" })
			TableData.LoadCustomTable (table);
	}

	[Fact]
	public void StatsAddCherryBonusesAndItemsAndItemsGoWhereTheHerosArmsAllow ()
	{
		LoadTables ();
		HeroData.Hero arthur = Arthur ();
		// Only the last argument differs between bare and bonus; with it set, strength rises from
		// 30 to 32 by the 2 cherry points.
		var bare = Formula.GetHtCoreFinalStat (arthur, new List<ItemData.Item> (), true, true, false);
		var bonus = Formula.GetHtCoreFinalStat (arthur, new List<ItemData.Item> (), true, true, true);
		// The sword without the bonus also reaches 32 strength, so the item gives 2 strength.
		var sword = Formula.GetHtCoreFinalStat (arthur, new List<ItemData.Item> { NewItem (10101) }, true, true, false);
		Assert.Equal ("30", bare[ItemUtil.Atrb.힘]);
		Assert.Equal ("32", bonus[ItemUtil.Atrb.힘]);
		Assert.Equal ("32", sword[ItemUtil.Atrb.힘]);
		// The same sword adds exactly 12 to the 물공 attribute.
		Assert.Equal (int.Parse (bare[ItemUtil.Atrb.물공]) + 12, int.Parse (sword[ItemUtil.Atrb.물공]));

		// A sword hero: the right arm takes its sword, the left arm a shield, a rod goes nowhere;
		// a cutlass hero takes a second cutlass on the left arm.
		Assert.Equal (new[] { "rarm" }, Parts (arthur, 10101));
		Assert.Equal (new[] { "larm" }, Parts (arthur, 100101));
		Assert.Empty (Parts (arthur, 60101));
		// An arms type 7 hero may wear item 70101 on either arm.
		Assert.Equal (new[] { "rarm", "larm" }, Parts (new HeroData.Hero { _armType = 7 }, 70101));

		// The hero page lists what the hero can wear first, then what its level will allow.
		List<ItemData.Item> items = new List<ItemData.Item> { NewItem (60101), NewItem (10201), NewItem (10101) };
		// Expected order: 10101 (wearable now), then 10201, then 60101, which the last assert puts
		// at the end.
		items.Sort (new HeroPage.SortCanEquipList (arthur));
		Assert.Equal (new uint[] { 10101, 10201, 60101 }, items.ConvertAll (i => i._code).ToArray ());
		// Reloads the tables so the in-process tests that follow see them as they expect.
		TableData.LoadTables ();
	}
}
