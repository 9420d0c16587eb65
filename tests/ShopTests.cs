/*
 * Drives the shop, the stock and the blacksmith through a player process on fresh server state and
 * checks the requests sent and the currency labels shown. The seeded tester holds 500 gold, as the
 * unpaid purchase test shows, and the gold totals below are read against that. Purchases that need
 * payment stop after their first step and must leave the gold as it was.
 */
using Xunit;
using static PlayerRun;

public class ShopTests
{
	/// <summary>
	/// Named Login, this field hides the imported PlayerRun.Login method inside the class, so the
	/// call has to name PlayerRun.
	/// </summary>
	static readonly string Login = PlayerRun.Login ("tester");
	// The first click on the camp closes the attendance popup.
	static readonly string Shop = Login + "click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Shop\nclick " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Shop\nsec 1\n";
	/// <summary>
	/// As with Shop, the first click on the camp button closes the attendance popup; the stock page
	/// then gets two seconds.
	/// </summary>
	static readonly string Stock = Login + "click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Stock\nclick " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Stock\nsec 2\n";
	const string P = Pages + "UI_ShopCashPage(Clone)/Anchor/";
	const string Top = Pages + "UI_CommonTopUI(Clone)/Anchor/";
	const string Msg = Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/";

	[Fact]
	public void TheStockSellsAnItemAndACardAndBuysFiveMoreSlots ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string s = Pages + "UI_Stock(Clone)/Anchor/";
			// First an item is sold through its tooltip's Bn_2, then the box is expanded and
			// confirmed; the card tab then sells the card on HorItem_1.
			string screen = run.Play (Stock + "click " + s + "item/scroll_view/scroll_view_item_parent/ItemSlot_0/Item_0\nsec 1\nclick " + s + "Tooltips/ItemInfo/Frame_ItemInfo/Bn_2\nsec 1\n"
				+ "click " + s + "item/Bn_expendBox\nsec 1\nclick " + Msg + "Button02\nsec 1\nscreen\n"
				+ "click " + s + "Tab_Bn/Bn_card_Off\nclick " + s + "card/CardList/scroll_view/HorItem_1/Bn_sale\nclick " + s + "card/Popup_SellCard/Bn_Sell\nsec 1\nscreen");
			Assert.Contains ("LB_boxSlotNum  \"(2/25)\"", screen);
			// The expansion costs gold: the seeded 500 minus 10 leaves 490, and the item slots
			// read 2 of 25.
			Assert.Contains ("Gold/Label_Value  \"490\"", screen);
			screen = Last (screen);
			Assert.Contains ("HorItem_1/Label_Count  \"1장\"", screen);
			// Last isolates the card screen, where HorItem_1 is down to one card.
			Assert.Contains ("Silver/Label_Value  \"5,070\"", screen);
		}
	}

	// Items picked for a bulk sale are sold when the player leaves for the card tab, not kept with
	// their silver already shown.
	[Fact]
	public void ABulkSaleLeftForTheCardTabIsSent ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string s = Pages + "UI_Stock(Clone)/Anchor/";
			string output = run.Play (Stock + "click " + s + "item/Bn_sale\nclick " + s + "item/scroll_view/scroll_view_item_parent/ItemSlot_0/Item_0\nsec 1\n"
				+ "click " + s + "Tab_Bn/Bn_card_Off\nsec 1\nclick " + s + "Tab_Bn/Bn_item_Off\nsec 1\nscreen");
			// The sale goes out as one item_sell request for item 3 when the tab changes, and
			// coming back shows slot 0 holding another item.
			Assert.Contains ("<item_sell><item id=\"3\" /></item_sell>", output);
			Assert.Contains ("ItemSlot_0/Item_0/Item/Texture_Item  [item_10201_AlphaClip]", Last (output));
		}
	}

	[Fact]
	public void TheShopSpendsGoldOnSilverFoodAStoneAndAMarker ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string screen = run.Play (Shop + "click " + P + "Tab_Bn/Bn_Etc\n" + "click " + P + "Page_Etc/Bn_BuySilver\nsec 1\nclick " + P + "Page_Etc/Bn_BuyFood\nsec 1\n"
				+ "click " + P + "Page_Etc/Bn_BuyStone\nsec 1\nclick " + P + "Page_Etc/Bn_BuyMarker\nsec 1\nscreen");
			Assert.Contains ("protocol(marker_buy)", screen);
			// The four purchases together take 50 gold from the seeded 500.
			Assert.Contains (Top + "CashInfo/Gold/Label_Value  \"450\"", screen);
			Assert.Contains (Top + "CashInfo/Silver/Label_Value  \"6,000\"", screen);
			Assert.Contains (Top + "CashInfo/Food/Label_Value  \"100/100\"", screen);
			Assert.Contains (Top + "ScochStone/Label_Value  \"4\"", screen);
		}
	}

	[Fact]
	public void TooLittleGoldAsksToBuyGoldAndSendsNothing ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// The first seeded user is tester.
			run.EditState (s => s.Accounts[0].Gold = 15);
			string screen = run.Play (Shop + "click " + P + "Tab_Bn/Bn_Etc\nclick " + P + "Page_Etc/Bn_BuyStone\nsec 1\nclick " + Msg + "Button02\nsec 1\nscreen");
			// Confirming the low-gold popup opens the gold page instead of sending the stone
			// purchase, and the 15 gold stays.
			Assert.DoesNotContain ("protocol(scoch_stone_buy)", screen);
			Assert.Contains (P + "Page_Gold/Bn_Cash_30", screen);
			Assert.Contains (Top + "CashInfo/Gold/Label_Value  \"15\"", screen);
		}
	}

	[Fact]
	public void AnUnpaidGoldPurchaseIsRefusedAfterItsFirstStepAndGrantsNothing ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string screen = run.Play (Shop + "click " + P + "Page_Gold/Bn_Cash_30\nsec 1\nscreen");
			Assert.Contains ("protocol(gold_buy_step1)", screen);
			// Without step2 nothing is granted: the refusal message, which says a purchase isn't
			// possible now, shows over an unchanged 500 gold.
			Assert.DoesNotContain ("protocol(gold_buy_step2)", screen);
			Assert.Contains (Msg + "Label_Msg  \"지금은 구매할 수 없습니다.\"", screen);
			Assert.Contains (Top + "CashInfo/Gold/Label_Value  \"500\"", screen);
		}
	}

	[Fact]
	public void TheBlacksmithEnchantsPolishesAndExtractsStockItems ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string h = Pages + "UI_HeroPage(Clone)/Anchor/", b = Pages + "UI_ShopBlacksmithPage(Clone)/Anchor/";
			string output = run.Play (Login + "click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Hero\nclick " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Hero\nsec 2\n"
				+ "click " + h + "Tab_Bn/Bn_Equip\nsec 1\nclick " + h + "Hero_Inven/ItemView/scroll_view_item_parent/ItemSlot_0/Item_0\nsec 1\nclick " + h + "Tooltips/ItemInfo/Frame_ItemInfo/Bn_1\nsec 1\n"
				+ "click " + b + "Page_Enchant/Bn_Enchant\nsec 1\nclick " + b + "Tab_Bn/Bn_Tab_Polish\nclick " + b + "Page_Polish/Bn_Polish\nsec 1\nscreen\n"
				+ "click " + b + "Tab_Bn/Bn_Tab_Extract\nclick " + b + "ItemList/ScrollView/scroll_view_item_parent/ItemSlot_1/Item_1\nclick " + b + "Page_Extract/Bn_Extract\nsec 1\nscreen");
			// IndexOf finds the first screen, printed after the enchant and the polish, ahead of
			// the extract screen that Last takes.
			string polished = output.Substring (output.IndexOf ("== screen"));
			Assert.Contains ("ItemSlot_0/Item_0/Item/Label_Level  \"1\"", polished);
			// The polish label must hold some text, a space, then a plus sign with digits.
			Assert.Matches ("Page_Polish/Label_Polish  \".+ \\+[0-9]+", polished);
			string screen = Last (output);
			Assert.Contains (Top + "CashInfo/Silver/Label_Value  \"4,700\"", screen);
			Assert.Contains (Top + "ScochStone/Label_Value  \"7\"", screen);
			// The extracted item leaves the list, so no third slot is drawn.
			Assert.DoesNotContain (b + "ItemList/ScrollView/scroll_view_item_parent/ItemSlot_2/Item_2", screen);
		}
	}

	[Fact]
	public void TheLimitedSaleShowsItsPackagesAndAnUnpaidPurchaseIsRefused ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// The sale opens after a perfect clear of every map of the third history.
			run.EditState (s => s.Accounts[0].Maps[MapInfo.HISTORY_THIRD] = new System.Collections.Generic.List<int> { 2, 2, 2, 2, 2, 2, 2 });
			string sale = Pages + "UI_EventPopup_Aira_001(Clone)/";
			string screen = run.Play (Login + "click " + Pages + "UI_Event_Button(Clone)/Anchor/Menu/Slot_1/Bn_Event_Aira(Clone)\nsec 1\n"
				+ "click " + sale + "contents/slot_Package002/Bn_buy\nsec 1\nclick " + sale + "popup_confirm/Bn_Buy_Popup_Confirm\nsec 1\nscreen");
			// The package text lists 200 gold and 20,000 silver.
			Assert.Contains (sale + "popup_confirm/Icon/slot_Package002/Label_text_001  \"금화 200\\n은화 20,000\"", screen);
			Assert.Contains ("protocol(limited_sale_buy_step1)", screen);
			Assert.DoesNotContain ("protocol(limited_sale_buy_step2)", screen);
			// The remaining purchase count still reads 3 after the refused purchase.
			Assert.Contains ("(남은 구매 횟수 3회)", screen);
		}
	}
}
