/*
 * Runs scripted sessions through PlayerRun that log in to the camp and press the adventure button,
 * then checks the output for the XML exchanged with the server and for dumped screens. One test
 * wins at node_1_03 and expects map 1010 cleared, one gives the node battle up and expects the
 * camp after the Defeat page, and one expects map 1020 to be refused while the user stays in the
 * camp.
 */
using Xunit;
using static PlayerRun;

public class DungeonTests
{
	/// <summary>
	/// Shared script step that clicks the camp's adventure button and then runs sec 2; every test
	/// appends it right after LoginToCamp.
	/// </summary>
	const string Adventure = "click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Adventure\nsec 2\n";

	[Fact]
	public void AWinAtTheMapsLastNodeClearsTheMapBackToTheCamp ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play (LoginToCamp ("tester2") + Adventure + "screen\nclick 1010/Nodes/node_1_03\nsec 3\n"
				+ AutoBattle (120) + "screen\n"
				+ "click " + Pages + "UI_BattleResult_Win(Clone)/Anchor/Bn_Ok\nsec 3\nscreen");
			Assert.Contains ("<map_initialize map_id=\"1010\" />", output);
			Assert.Contains ("1010/Nodes/node_1_03  (click)", output);
			Assert.Contains ("<node_battle_end giveup=\"0\">", output);
			Assert.Contains ("UI_BattleResult_Win(Clone)/Anchor/Label_Gold  \"50\"", output);
			Assert.Contains ("<map_clear map_id=\"1010\" step=\"1\" />", output);
			Assert.Contains ("<map_info><history index=\"1\"><map step=\"1\" /></history></map_info>", output);
			// The checks from here look only at Last of the output, so they test where the session
			// ends: the camp's adventure label must show and no 1010 node path may remain.
			string camp = Last (output);
			Assert.Contains ("Bn_Adventure/Label  \"모험\"", camp);
			Assert.DoesNotContain ("1010/", camp);
		}
	}

	// A node battle given up is lost: after the Defeat page the visit ends in the camp.
	[Fact]
	public void ALostNodeBattleEndsTheVisitInTheCamp ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play (LoginToCamp ("tester2") + Adventure + "click 1010/Nodes/node_1_03\nsec 3\nclick " + Pages + "UI_Battle(Clone)/Anchor/Battle/Bn_GiveUpBattle\n"
				+ "click " + Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button02\nsec 10\nclick " + Pages + "UI_BattleResult_Lose(Clone)/Anchor/Bn_Ok\nsec 3\nscreen");
			Assert.Contains ("<client_step_report step=\"7\" param1=\"0\" />", output);
			Assert.Contains ("Bn_Adventure/Label  \"모험\"", Last (output));
			Assert.DoesNotContain ("1010/", Last (output));
		}
	}

	// tester has cleared map 1010, so the camp asks for 1020, which doesn't ship: the server refuses
	// it before taking food, and the user stays in the camp.
	[Fact]
	public void TheNextMapAfterTheShippedOneIsRefusedInTheCamp ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play (LoginToCamp ("tester") + Adventure + "screen");
			Assert.Contains ("<map_initialize map_id=\"1020\" />", output);
			Assert.Contains ("<result>invalid_map</result><user nid=\"10001\" sid=\"Tester1\" level=\"5\" gold=\"500\" silver=\"5000\" food=\"100\"", output);
			Assert.Contains ("Bn_Adventure  (click)", Last (output));
			Assert.DoesNotContain ("UI_DungeonPage", Last (output));
		}
	}
}
