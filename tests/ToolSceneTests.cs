/*
 * Runs tool scenes and the main scene inside the test process, stepping the engine through a
 * shared Host whose output is dropped and reading objects back with Host.Find. Engine statics are
 * global, so each test begins with EngineLoop.Reset, either directly or through NewMainScene.
 * MainScene builds the scene in Offline mode over the current DataPath.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static PlayerRun;

public class ToolSceneTests
{
	static readonly Host host = new Host (TextWriter.Null);

	static ToolSceneTests ()
	{
		// Every scene built here loads its resources from the repository's Resources folder.
		EngineLoop.ResourcesPath = Path.Combine (PlayerRun.Repo, "Resources");
	}

	// The main scene as a new process starts it: GameMgr.Start fills Pj1's layer tables once.
	static GameMgr MainScene ()
	{
		GameMgr gameMgr = PlayerRun.NewMainScene (GameMgr.RunType.Offline, EngineLoop.DataPath);
		host.Execute ("sec 3");
		return gameMgr;
	}

	[Fact]
	public void EnchantTestPlaysEachOutcome ()
	{
		foreach (string outcome in new[] { "EnchantSuccess:_successUi", "EnchantFail:_failUi", "EnchantFailItemProtected:_failItemProtectedUi" })
		{
			// Each entry is a button suffix and a result field, so "EnchantFail:_failUi" clicks
			// Bn_EnchantFail and expects _failUi shown.
			string[] p = outcome.Split (':');
			EngineLoop.Reset ();
			ToolScene.Build ("enchant_test");
			host.Execute ("click enchant_test/_enchantUi/Bn_" + p[0]);
			// Six seconds in, the OK button is still hidden; four more and both the result and OK
			// show.
			host.Execute ("sec 6");
			Assert.False (Host.Find ("enchant_test/_bnOkObj").activeSelf);
			host.Execute ("sec 4");
			Assert.True (Host.Find ("enchant_test/" + p[1]).activeSelf, p[0]);
			Assert.True (Host.Find ("enchant_test/_bnOkObj").activeSelf);
		}
	}

	[Fact]
	public void SpineActionTestAttacksOnKeyA ()
	{
		EngineLoop.Reset ();
		ToolScene.Build ("spine_action_test");
		host.Execute ("key A");
		Assert.Equal ("Attack_F", Host.Find ("spine_action_test/_spineObj").GetComponent<SkeletonAnimation> ().animationName);
		// 0.4 seconds after the attack, the second spine object plays its hit.
		host.Execute ("sec 0.4");
		Assert.Equal ("Hit", Host.Find ("spine_action_test/_spineObjB").GetComponent<SkeletonAnimation> ().animationName);
	}

	[Fact]
	public void ScrollFeedBackShowsOnlyTheItemsNearThePanel ()
	{
		EngineLoop.Reset ();
		ToolScene.Build ("ScrollViewFeedBackComponent");
		host.Execute ("wait 1");
		Assert.True (Host.Find ("ScrollViewFeedBackComponent/scroll_view_item_parent/Item3").activeSelf);
		Assert.False (Host.Find ("ScrollViewFeedBackComponent/scroll_view_item_parent/Item8").activeSelf);

		// Moving the content 300 up scrolls Item3 out of range and Item8 into it.
		Host.Find ("ScrollViewFeedBackComponent").GetComponent<UIScrollView> ().MoveRelative (new Vector3 (0f, 300f, 0f));
		host.Execute ("wait 1");
		Assert.False (Host.Find ("ScrollViewFeedBackComponent/scroll_view_item_parent/Item3").activeSelf);
		Assert.True (Host.Find ("ScrollViewFeedBackComponent/scroll_view_item_parent/Item8").activeSelf);
	}

	[Fact]
	public void EveryTextMacroHasItsText ()
	{
		EngineLoop.Reset ();
		TableData.LoadCustomTable ("db_text_ui");
		// Reads each static property of TextUI after db_text_ui loads; the property name is the
		// failure message.
		foreach (PropertyInfo p in typeof(TextMacro.TextUI).GetProperties ())
			Assert.False (string.IsNullOrEmpty ((string)p.GetValue (null)), p.Name);
	}

	[Fact]
	public void EscapeClosesTheOptionPopup ()
	{
		MainScene ();
		Util.AddUiPage (9, "UiPage/UI_CampMainPage", true, true, true, true).SetActive (true);
		host.Execute ("click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Option");
		Assert.True (Host.Find (Pages + "UI_OptionPopup(Clone)").activeSelf);
		host.Execute ("key Escape");
		Assert.False (Host.Find (Pages + "UI_OptionPopup(Clone)").activeSelf);
	}

	[Fact]
	public void AnExceptionInAFrameIsReportedAndPopsUp ()
	{
		GameMgr gameMgr = MainScene ();
		// Cleared first so notifications from earlier tests can't satisfy the check.
		Bugsnag.Notifications.Clear ();
		gameMgr.RegisterGameEventHandler (this, (e, data) => throw new InvalidOperationException ("frame fault"));
		host.Execute ("sec 2");
		Assert.Contains (Bugsnag.Notifications, n => n.Value.Message == "frame fault");
		// 605 (back to intro) after the intro, 607 (exit) on it.
		Assert.Matches ("\"(" + TableData.GetStr ("db_popupString", "605") + "|" + TableData.GetStr ("db_popupString", "607") + ")\"", Host.Screen ());
	}
}
