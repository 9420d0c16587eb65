using System.Linq;
using Xunit;

public class BattleTests
{
	const string Battle = "Root/UI Root (2D)/Pages/UI_Battle(Clone)/Anchor/";

	static string Steps (int count, int frames) => string.Concat (Enumerable.Repeat ("wait " + frames + "\nscreen\n", count));

	[Fact]
	public void ManualPlayOnAutoReachesWin ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play ("wait 5\nclick " + Battle + "Battle/Bn_BtPlay_Auto\nwait 600\n" + Steps (300, 1), "--run BattleTest_ManualPlay");
			Assert.Contains ("Anchor/Battle/Bn_BtPlay_Auto/sprite_btn_001  [btn_auto]", output);
			Assert.Contains ("Anchor/Win/Label_Result  \"WIN\"", output);
			Assert.DoesNotContain ("UI_Battle(Clone)", PlayerRun.Last (output));
		}
	}

	// A manual skill pick goes to the action select page; giving up (lost) ends a test run's
	// battle through its finale, with no error popup.
	[Fact]
	public void ManualActionAndGiveUpEndTheBattle ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play ("wait 150\nclick " + Battle + "ActionSelect/Type1/Bn_Action_UltimateSkill\nscreen\nclick " + Battle + "ActionSelect/Bn_DoAction\nscreen\nwait 150\nclick "
				+ Battle + "Battle/Bn_GiveUpBattle\nclick Root/UI Root (2D)/Pages/UI_Popup_BasicMsgBox(Clone)/Anchor/Button02\nwait 5\nscreen", "--run BattleTest_ManualPlay");
			Assert.Contains ("SkillInfo/Label_SkillName  \"Power Slash\"", output);
			string afterAction = output.Substring (output.IndexOf ("Bn_DoAction\n> screen") + 12);
			Assert.DoesNotContain ("ActionSelect/", afterAction.Substring (0, afterAction.IndexOf ("> wait")));
			Assert.DoesNotContain ("Root/", PlayerRun.Last (output));
		}
	}

	// A replay plays on through its finale (the banner stays up) to its end, in the same time where
	// the device's locale writes a decimal comma.
	[Theory]
	[InlineData ("C.UTF-8")]
	[InlineData ("de_DE.UTF-8")]
	public void SimResultPlayShowsItsResult (string locale)
	{
		using (PlayerRun run = new PlayerRun ())
		{
			run.Settings["LC_ALL"] = locale;
			string output = run.Play (Steps (120, 10), "--run BattleTest_SimResultPlay");
			Assert.True (output.Split ("Anchor/Win/Label_Result  \"WIN\"").Length > 2);
			Assert.DoesNotContain ("Root/", PlayerRun.Last (output));
		}
	}

	[Fact]
	public void CinemaToolPlaysTheSceneLines ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play ("screen\nwait 30\nscreen", "--run CinemaPlay");
			Assert.Contains ("Bubble/Label_Text  \"The road to the old fort is long.\"", output);
			Assert.Contains ("Bubble/Label_Text  \"Stay close, the woods are not safe.\"", PlayerRun.Last (output));
		}
	}
}
