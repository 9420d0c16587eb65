using Xunit;
using static PlayerRun;

public class ExpeditionTests
{
	const string Team = Pages + "UI_Hero_Deploy_Expedition(Clone)/Anchor/";
	static readonly string Expedition = LoginToCamp ("tester") + "click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Expedition\nsec 2\n";

	static string Click (string path) => "click " + path + "\n";

	// The stage's enemies and a listed hero's info shown, chosen after another; two heroes placed from the list, swapped,
	// the leader changed; the stage won, its prize is taken and the team screen offers the next,
	// stronger stage.
	[Fact]
	public void AStageWonTakesItsPrizeAndTheTeamScreenOffersTheNext ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			run.EditState (s => s.Replace ("\"Level\": 5,", "\"Level\": 10,"));
			string output = run.Play (Expedition + Click (Team + "Bn_enemyInfo") + "screen\n" + Click (Team + "HeroNavi_Expedition/ScrollView/HorItem_1501")
				+ Click (Team + "HeroNavi_Expedition/ScrollView/HorItem_1201") + "screen\n"
				+ Click (Team + "EditView/Hero_1_1/Sprite_Slot")
				+ Click (Team + "HeroNavi_Expedition/ScrollView/HorItem_1501") + Click (Team + "EditView/Hero_0_0/Sprite_Slot")
				+ Click (Team + "EditView/Hero_1_1/Sprite_Slot") + Click (Team + "EditView/Hero_0_0/Sprite_Slot")
				+ Click (Team + "Bn_Leader_Change") + Click (Team + "Popup_LeaderChange_New/Hero_1") + Click (Team + "Popup_LeaderChange_New/Bn_Ok")
				+ Click (Team + "Bn_Fight") + "sec 3\n" + AutoBattle (60) + "screen");
			string[] screens = Screens (output);
			Assert.Contains ("Frame_UnitInfo/Bn_Hero_1_1/Info/Label_Level  \"Lv8\"", screens[2]);
			Assert.Contains ("Frame_HeroInfo/Label_Name  \"Lv. 10 Arthur\"", screens[3]);
			Assert.Contains ("<team id=\"0\" leader_hero_id=\"2\"><hero id=\"1\" code=\"1201\" x=\"0\" y=\"0\" /><hero id=\"2\" code=\"1501\" x=\"1\" y=\"1\" /></team>", output);
			Assert.Contains ("<expedition_battle_end stage=\"1\" giveup=\"0\">", output);
			Assert.Contains ("<expedition_prize_acquire stage=\"1\" />", output);
			string next = Last (output);
			Assert.Contains ("UnitView_Monster/Hero_0_0/Gauge/Label_Lv  \"10\"", next);
			Assert.Contains ("EditView/Hero_1_1/Hero/Sprite_King  [icon_leader]", next);
		}
	}

	// Below its level the camp says from which level and sends nothing; the team screen refuses a
	// start with no hero placed, and its leave goes back to the camp.
	[Fact]
	public void BelowItsLevelAndWithNoHeroPlacedNothingIsSent ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play (Expedition + "screen");
			Assert.Contains ("Label_Msg  \"원정은 레벨 10부터 갈 수 있습니다.\"", Last (output));
			Assert.Contains ("Anchor/Button01/Label  \"확인\"", Last (output));
			Assert.DoesNotContain ("expedition_start", output);

			run.EditState (s => s.Replace ("\"Level\": 5,", "\"Level\": 10,"));
			output = run.Play (Expedition + Click (Team + "Bn_Fight") + "screen\n" + Click (Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button01")
				+ Click (Team + "Bn_Pause") + Click (Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button02") + "sec 1\nscreen");
			Assert.Contains ("Label_Msg  \"출전할 영웅을 배치해 주세요.\"", Screens (output)[^2]);
			Assert.DoesNotContain ("expedition_battle_start", output);
			Assert.Contains ("UI_CampMainPage(Clone)/Anchor/Bn_Expedition/Label  \"원정\"", Last (output));
			Assert.DoesNotContain ("UI_Hero_Deploy_Expedition", Last (output));
		}
	}

	// BattleUi only pauses an expedition battle's give-up; the expedition asks (cancel or confirm), and the stage given up ends as lost.
	[Fact]
	public void AGiveUpIsAskedAndEndsTheStageLost ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			run.EditState (s => s.Replace ("\"Level\": 5,", "\"Level\": 10,"));
			string output = run.Play (Expedition + Click (Team + "HeroNavi_Expedition/ScrollView/HorItem_1201") + Click (Team + "EditView/Hero_1_1/Sprite_Slot")
				+ Click (Team + "Bn_Fight") + "sec 8\n" + Click (Pages + "UI_Battle(Clone)/Anchor/Battle/Bn_GiveUpBattle") + "screen\n"
				+ Click (Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button02") + "sec 20\nscreen");
			Assert.Contains ("Label_Msg  \"전투를 포기하시겠습니까?\"", Screens (output)[^2]);
			Assert.Contains ("Anchor/Button01/Label  \"취소\"", Screens (output)[^2]);
			Assert.Contains ("Anchor/Button02/Label  \"확인\"", Screens (output)[^2]);
			Assert.Contains ("<expedition_battle_end stage=\"1\" giveup=\"1\">", output);
			Assert.Contains ("UI_Hero_Deploy_Expedition(Clone)/Anchor/Bn_Fight", Last (output));
		}
	}
}
