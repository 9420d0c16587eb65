/*
 * Exercises the intro and login flow through scripted sessions and one in-process test. The
 * scripted tests cover account login and the login input it leaves filled, guest signup and its
 * name rules, Google and Facebook sign-in, the HIVE_ONLY login type, and the maintenance and
 * version popups. Popup(key) reads each expected popup text from the server's db_popupString
 * table, so the asserts follow that table. The in-process test drives Pj1.RequestWww directly. It
 * checks the request queue and the retry, time-mismatch, not_available and token-failure branches,
 * waiting for popups with ShowsAfterAWhile and dismissing them with Click.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static PlayerRun;

public class LoginTests
{
	const string Ht = Pages + "UI_Intro_HiveLoginPage(Clone)/Anchor/PagePanel/LoginPage/";
	const string Login = Pages + "UI_Intro_LoginPage(Clone)/Anchor/PagePanel/LoginPage/";
	const string Name = Pages + "UI_Intro_UsernamePage(Clone)/Anchor/";
	/// <summary>
	/// Ok is a script step that presses Button01 of the message box.
	/// </summary>
	const string Ok = "click " + Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button01\n";
	/// <summary>
	/// Camp is part of the camp page's path, so its presence in a dump shows that the camp was
	/// reached.
	/// </summary>
	const string Camp = "UI_CampMainPage(Clone)/Anchor/Bn_Hero";

	[Fact]
	public void AnAccountAndPasswordLogInToTheCampAndAreOfferedAtTheNextStart ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string first = run.Play (PlayerRun.Login ("tester") + "screen");
			Assert.Contains (Camp, first);

			// The second Play on the same run is the next start: the test login page shows the
			// account and password already filled in.
			string next = run.Play ("click " + Ht + "Beginer_Login/TestLoginButton\nscreen\nclick " + Login + "LoginButton\nsec 5\nscreen");
			Assert.Contains ("IdInput  input=\"tester\"", next);
			// The password field holds the value named by
			// IntroStage.kUse_GameData_userData_sha1pwd.
			Assert.Contains ("PwdInput  input=\"" + IntroStage.kUse_GameData_userData_sha1pwd + "\"", next);
			Assert.Contains (Camp, next);
		}
	}

	[Fact]
	public void AGuestSignsUpNamesItselfByTheRulesAndReachesTheCamp ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string input = "type " + Name + "PagePanel/UsernamePage/UsernameInput | ";
			string check = "click " + Name + "button/OkButton\nscreen\n" + Ok;
			// Each check presses OK, dumps the screen and dismisses the popup; abc, the 17-letter
			// name and theAdmin are refused in turn before Newbie1 is accepted and confirmed
			// through button_002.
			string output = run.Play ("click " + Ht + "Beginer_Login/GuestLoginButton\nsec 2\n" + input + "abc\n" + check + input + "abcdefghijklmnopq\n" + check
				+ input + "theAdmin\n" + check + input + "Newbie1\nclick " + Name + "button/OkButton\nclick " + Name + "button_002/OkButton\nsec 5\nscreen");

			string[] screens = Screens (output);
			// screens[2] to [4] are the dumps after the three refused names: popup 82 for the
			// first two and popup 97 for theAdmin.
			Assert.Contains (Popup (82), screens[2]);
			Assert.Contains (Popup (82), screens[3]);
			Assert.Contains (Popup (97), screens[4]);
			// The button_002 press sends the symbol choice as index 2.
			Assert.Contains ("<symbol_select index=\"2\" />", output);
			Assert.Contains (Camp, screens[5]);
		}
	}

	[Fact]
	public void GoogleAndFacebookSignInThroughTheirStandIns ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Google sign-in reaches the name input; the next start, from a tap on the intro
			// message, logs in with platform 3.
			Assert.Contains ("UsernameInput", run.Play ("click " + Ht + "Beginer_Login/GoogleLoginButton\nsec 2\nscreen"));
			string next = run.Play ("click " + Pages + "UI_Intro_Message(Clone)/Anchor/PagePanel/TouchMessageSprite\nsec 2\nscreen");
			Assert.Contains ("<member_login platform=\"3\"", next);
			Assert.Contains ("UsernameInput", next);
		}
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play ("click " + Ht + "Beginer_Login/FacebookLoginButton\nsec 2\nscreen");
			// Facebook sign-in signs up with platform 2 and then asks for a name.
			Assert.Contains ("<member_signup platform=\"2\"", output);
			Assert.Contains ("UsernameInput", output);
		}
	}

	[Fact]
	public void HiveSignInLogsInByItsVidAndIsOfferedAgainAtTheNextStart ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Restricts the login page to the HIVE_ONLY type for this run.
			run.Settings["PJ1_LOGIN_TYPE"] = "HIVE_ONLY";
			string name = "type " + Name + "PagePanel/UsernamePage/UsernameInput | HiveUser1\nclick " + Name + "button/OkButton\nclick " + Name + "button_002/OkButton\n";
			string first = run.Play ("screen\nclick " + Ht + "HiveLoginButton\nsec 2\n" + name + "sec 5\nscreen");
			// With the trailing space, the match hits only the test login button's own line, and
			// that line is absent in this login type.
			Assert.DoesNotContain ("TestLoginButton ", Screens (first)[2]);
			Assert.Contains ("<member_login vid=\"", first);
			// This login also claims the event prize coded HiveLoginPrize.
			Assert.Contains ("<event_prize_acquire event_id=\"" + (int)GameData.EventPrize_EventCode.HiveLoginPrize + "\"", first);
			Assert.Contains (Camp, Last (first));

			string next = run.Play ("click " + Pages + "UI_Intro_Message(Clone)/Anchor/PagePanel/TouchMessageSprite\nsec 5\nscreen");
			Assert.Contains ("<member_login vid=\"", next);
			Assert.Contains (Camp, Last (next));
		}
	}

	[Fact]
	public void ServerCheckAndInvalidVersionShowTheirMessageAndEndTheGame ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// The seeded file is read once, and each EditState lambda starts from it and ignores
			// s, so the second edit does not carry over maintenance.
			string seeded = File.ReadAllText (Path.Combine (run.Dir, "server.json"));
			run.EditState (s => seeded.Replace ("\"Maintenance\": false", "\"Maintenance\": true"));
			string check = run.Play (Ok + "screen");
			Assert.Contains (Popup (611), check);
			// No "> screen" step appears, because the game ended after the popup before the
			// script's screen step.
			Assert.DoesNotContain ("> screen", check);

			// A version of "99" against the seeded empty value brings up popup 700, which leads on
			// to OpenURL.
			run.EditState (s => seeded.Replace ("\"Version\": \"\"", "\"Version\": \"99\""));
			string version = run.Play (Ok + "screen");
			Assert.Contains (Popup (700), version);
			Assert.Contains ("OpenURL", version);
		}
	}

	// In-process (the player can't make the server answer retry, not_available or time_mismatch,
	// nor send a stale token or two calls at once); the statics that GameMgr.Start fills once are
	// cleared first.
	[Fact]
	public void BadRepliesTakeTheirBranchesAndASecondCallWaitsForTheFirst ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			GameMgr gameMgr = run.StartInProcess ();
			List<Pj1.GameEvent> events = new List<Pj1.GameEvent> ();
			gameMgr.RegisterGameEventHandler (this, (e, data) => { events.Add (e); return false; });
			// The account and the SHA sum of the password are set directly, in place of what the
			// login page would set.
			GameData._userData._account = "tester";
			GameData._userData._sha1pwd = Util.ShaSum ("123456");
			Pj1.RequestWww ("member_login", Protocol.MemberLogin.MakeInput (Protocol.MemberLogin.LoginPurpose.Direct));
			// Waits for the camp stage, up to a limit of 3000.
			EngineLoop.RunUntil (() => gameMgr._stageMgr._curStage is CampStage, 3000);
			Assert.Contains (Pj1.GameEvent.MemberLoginOutput, events);
			Assert.NotEmpty (GameData._loginToken);

			// A second call while one is in flight is queued and sent after it.
			events.Clear ();
			Pj1.RequestWww ("friend2_list", Protocol.FriendList.MakeInput ());
			Pj1.RequestWww ("heropic2_list", Protocol.HeroPicList.MakeInput ());
			// Right after the second request, _phpName still names the first call, so the second
			// one is waiting.
			Assert.Equal ("friend2_list", Pj1._phpName);
			EngineLoop.RunSeconds (3);
			// The friend list reply arrives, and it comes before the picture list reply.
			Assert.True (events.IndexOf (Pj1.GameEvent.FriendListOutput) >= 0 && events.IndexOf (Pj1.GameEvent.FriendListOutput) < events.IndexOf (Pj1.GameEvent.HeroPicListOutput));

			// retry (here a call that gets no reply) offers to send it again.
			GameServerHost.Stop ();
			Pj1.RequestWww ("friend2_list", Protocol.FriendList.MakeInput ());
			Assert.True (ShowsAfterAWhile (601));
			GameServerHost.Start (run.Port, Path.Combine (run.Dir, "server.json"));
			events.Clear ();
			Click ();
			EngineLoop.RunSeconds (2);
			Assert.Contains (Pj1.GameEvent.FriendListOutput, events);

			// time_mismatch asks for the server time.
			Pj1.RequestWww ("food_buy", Protocol.FoodBuy.MakeInput ("food", "10", true));
			EngineLoop.RunSeconds (2);
			events.Clear ();
			// events is cleared between the two purchases, so the server time event comes from the
			// second one.
			Pj1.RequestWww ("food_buy", Protocol.FoodBuy.MakeInput ("food", "10", true));
			EngineLoop.RunSeconds (2);
			Assert.Contains (Pj1.GameEvent.ServerTimeInfoOutput, events);

			// not_available says the purchase can't be made now.
			Pj1.RequestWww ("gold_buy_step3", Protocol.Common.MakeInput ("gold_buy_step3"));
			// Popup 134 is shown for gold_buy_step3's not_available reply.
			Assert.True (ShowsAfterAWhile (134));
			Click ();

			// token_failed sends the player back to the intro.
			GameData._loginToken = "stale";
			// The stale token brings up popup 604, whose button returns the game to the intro
			// stage.
			Pj1.RequestWww ("friend2_list", Protocol.FriendList.MakeInput ());
			Assert.True (ShowsAfterAWhile (604));
			Click ();
			EngineLoop.RunUntil (() => gameMgr._stageMgr._curStage is IntroStage, 300);
			Assert.IsType<IntroStage> (gameMgr._stageMgr._curStage);
		}
	}

	/// <summary>
	/// Runs the loop until the popup's text is on screen or the limit of 300 is reached, then
	/// checks once more, so the result is false if the text never showed.
	/// </summary>
	static bool ShowsAfterAWhile (int popup)
	{
		string text = Popup (popup);
		EngineLoop.RunUntil (() => Host.Screen ().Contains (text), 300);
		return Host.Screen ().Contains (text);
	}

	// The popup's text, from the table the run's server reads.
	static string Popup (int key) => GameServer.Tables.Get ("db_popupString")[key.ToString ()]["text"];

	/// <summary>
	/// Presses the message box's Button01, then runs two frames so the click's effects take hold
	/// before the caller goes on.
	/// </summary>
	static void Click ()
	{
		UICamera.Click (Host.Find (Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button01"));
		EngineLoop.RunFrames (2);
	}
}
