/*
 * Plays the arena in a separate player process on a fresh PlayerRun server and checks the printed
 * requests and screens. The shared scripts are built once: Pvp logs tester in, opens the lobby and
 * picks the first target, and Battle adds an auto battle run for 120 seconds. Tests that need
 * another seed edit the saved server state before Play, so the player starts against it.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class PvpTests
{
	// The first click on the camp closes the attendance popup.
	static readonly string Pvp = Login ("tester") + "click " + Camp + "Bn_PvP\nclick " + Camp + "Bn_PvP\nsec 1\n"
		+ "click " + Pages + "UI_PvP_Lobby(Clone)/Anchor/Bn_PvP_Normal\nsec 3\n"
		+ "click " + Pages + "UI_PvP(Clone)/Anchor/TargetList/scroll_view_item_parent/Sample(Clone)\nsec 5\n";
	static readonly string Battle = Pvp + AutoBattle (120);
	const string Result = Pages + "UI_CommonPrizeResult(Clone)/";
	const string Camp = Pages + "UI_CampMainPage(Clone)/Anchor/";

	[Fact]
	public void TheArenaListsTargetsRanksAndRewardsAndABattleEndsOnItsResult ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// After the battle the result's user info is opened and the screen printed, then the
			// result is closed and printed again, so the output holds both the result and the
			// arena screens.
			string output = run.Play (Battle + "click " + Result + "PvP/UserInfo/Bn_Info\nsec 1\nscreen\nclick " + Result + "Bn_CommonPrizeResultOk\nsec 3\nscreen");
			Assert.Contains ("<pvp_battle_start target_id=\"10002\" />", output);
			Assert.Contains ("<pvp_battle_end giveup=\"0\"><battle_init>", output);
			Assert.Contains ("Result_Lose", output);
			Assert.Contains ("PvP/Label_Score  \"-10\"", output);
			Assert.Contains ("PvP/UserInfo/Label_UserName  \"Lv 6 Tester2\"", output);
			Assert.Contains ("Tooltips/UnitInfo/Frame_UnitInfo/Bn_Hero_2_1/Info/Label_Level  \"Lv6\"", output);
			Assert.Contains ("TargetList/scroll_view_item_parent/Sample(Clone)/Label_Name  \"Tester2\"", output);
			Assert.Contains ("RankList/scroll_view_item_parent/Sample(Clone)/Label_Name  \"Tester1\"", output);
			Assert.Contains ("WeekReward/scroll_view_item_parent/Sample(Clone)/Label_Score  \"1000~1199\"", output);
			// Input_BattleP counts arena lives: the seed holds 5, as the last test's edit shows,
			// and one started battle leaves 4.
			Assert.Contains ("Input_BattleP  \"4\"", output);
		}
	}

	[Fact]
	public void AWinShowsTheHeroesThenTheFriendPointPrize ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// A plain text replace raises every "Level": 5, entry in the saved state to 30, which
			// turns the first test's loss into a win.
			run.EditState (s => s.Replace ("\"Level\": 5,", "\"Level\": 30,"));
			string output = run.Play (Battle + "screen\nclick " + Pages + "UI_ResultHero(Clone)/Anchor/Bn_CloseResultWinPopup\nsec 1\nscreen");
			Assert.Contains ("UI_ResultHero(Clone)/Anchor/Hero_0/Label_Level  \"Lv30\"", output);
			// Last keeps only the final screen, printed after the hero result was closed, so the
			// prize checks can't match the earlier hero screen.
			string reward = Last (output);
			Assert.Contains ("Result_Win", reward);
			Assert.Contains ("Prize/Slot_0/Sprite_Icon  [icon_fspoint]", reward);
			Assert.Contains ("Prize/Slot_0/Label_num  \"10\"", reward);
			Assert.Contains ("PvP/Label_Score  \"20\"", reward);
			Assert.DoesNotContain ("UI_ResultHero", reward);
		}
	}

	// Each PvP battle that ends is one step of the arena quest; a quest stops at its count.
	[Fact]
	public void TheDailyQuestsCountAnEndedBattleAndStopAtTheirCount ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// b ends in its own sec line, so "click " + b + "click " + b below enchants the
			// equipped item twice.
			string h = Pages + "UI_HeroPage(Clone)/Anchor/", b = Pages + "UI_ShopBlacksmithPage(Clone)/Anchor/Page_Enchant/Bn_Enchant\nsec 1\n";
			string output = run.Play (Pvp + "click " + Pages + "UI_Battle(Clone)/Anchor/Battle/Bn_GiveUpBattle\nclick " + Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button02\nsec 5\n"
				+ "click " + Result + "Bn_CommonPrizeResultOk\nsec 3\nclick " + Pages + "UI_PvP(Clone)/Anchor/Bn_Close\nsec 1\nclick " + Pages + "UI_PvP_Lobby(Clone)/Anchor/Bn_Close\nsec 1\n"
				+ "click " + Camp + "Bn_Hero\nsec 2\nclick " + h + "Tab_Bn/Bn_Equip\nsec 1\nclick " + h + "Hero_Inven/ItemView/scroll_view_item_parent/ItemSlot_0/Item_0\nsec 1\n"
				+ "click " + h + "Tooltips/ItemInfo/Frame_ItemInfo/Bn_1\nsec 1\nclick " + b + "click " + b + "key Escape\nsec 1\nkey Escape\nsec 1\nclick " + Camp + "Bn_Thessia\nsec 2\nscreen");
			Assert.Contains ("<pvp_battle_end giveup=\"1\">", output);
			Assert.Equal (2, Regex.Matches (output, "type=\"item_upgrade_output\"><result>success").Count);
			// Two enchants succeeded, yet the enchant quest reads 1/1, and the given-up battle
			// counts as 1 of 3 arena battles.
			Assert.Contains ("UI_DailyQuest(Clone)/Anchor/Label_Quest  \"투기장 전투 3회 1/3\\n장비 강화 1회 1/1\"", Last (output));
		}
	}

	[Fact]
	public void WithNoLifeLeftTheServerRefusesTheStart ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
			// Tickets are set to 0 and PvpTime to the current Unix second, so the state shows no
			// time passed since it.
			run.EditState (s => Regex.Replace (s.Replace ("\"PvpTicket\": 5", "\"PvpTicket\": 0"), "\"PvpTime\": \\d+", "\"PvpTime\": " + now));
			string output = run.Play (Pvp + "screen");
			Assert.Contains ("not_enough_ticket", output);
			Assert.Contains ("Input_BattleP  \"0\"", output);
			Assert.DoesNotContain ("UI_Battle(Clone)", output);
		}
	}
}
