/*
 * Drives scripted player sessions through the friend page and checks both the screens they dump
 * and the requests sent to the server. Friends(user) logs that user into the camp and opens the
 * page. The path constants name the page's tabs and the rows of its lists, so each script is a
 * chain of clicks, waits, typed input and screen dumps. Some tests first edit the server's saved
 * state so the page starts from a chosen friend or request list. Assertions on Last(output) read
 * only the final screen; assertions on the whole output also match earlier screens and the sent
 * requests.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class FriendTests
{
	/// <summary>
	/// Page is the root of the friend page; every other path here is built on it.
	/// </summary>
	const string Page = Pages + "UI_FriendPage(Clone)/Anchor/";
	/// <summary>
	/// A row of the friend list; tester's list holds one friend, as the asserted count of 1 of 30
	/// shows, so this path reaches that friend's row.
	/// </summary>
	const string Row = Page + "Tab_FriendsList/FriendsList/Scroll_View/scroll_view_item_parent/Friend_Sample(Clone)/";
	const string Find = Page + "Tab_FriendFind/";
	/// <summary>
	/// A row of the received-request list, reached through the request tab.
	/// </summary>
	const string Req = Page + "Tab_FriendsRequest/RequestList/ScrollView/scroll_view_item_parent/Friend_Sample(Clone)/";

	/// <summary>
	/// After the click, the 2-second wait lets the page and its list arrive before the caller's
	/// steps run.
	/// </summary>
	static string Friends (string user) => LoginToCamp (user) + "click " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Friend\nsec 2\n";

	[Fact]
	public void TheListShowsFriendsAndGivesAndTakesPoints ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// The first screen is dumped before any click, so the name, count and Take button
			// asserted on the whole output come from it; Take and then Give are pressed on the
			// same row.
			string output = run.Play (Friends ("tester") + "screen\nclick " + Row + "Bn_Take\nsec 1\nclick " + Row + "Bn_Give\nsec 1\nscreen");
			Assert.Contains ("Friend_Sample(Clone)/Label_Name  \"Lv6. Tester2\"", output);
			Assert.Contains ("Label_FriendsCount  \"친구 1/30\"", output);
			Assert.Contains ("Friend_Sample(Clone)/Bn_Take  (click)", output);
			// After both presses the point value reads 30, and neither button is left on the row.
			string after = Last (output);
			Assert.Contains ("FriendPoint/Label_Value  \"30\"", after);
			Assert.DoesNotContain ("Bn_Take", after);
			Assert.DoesNotContain ("Bn_Give", after);
		}
	}

	// Rules the jobs rest on: a point sent today keeps the give button hidden after the list is
	// fetched again; collect-all takes every point at once.
	[Fact]
	public void PointsAreGivenOnceADayAndCollectAllTakesThemAll ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Sends a point, closes the page, opens it again so the list is fetched anew, then
			// presses collect-all.
			string output = run.Play (Friends ("tester") + "click " + Row + "Bn_Give\nsec 1\nclick " + Page + "Bn_Close\nsec 1\nclick " + Pages + "UI_CampMainPage(Clone)/Anchor/Bn_Friend\nsec 2\n"
				+ "click " + Page + "Tab_FriendsList/FriendsList/Bn_All_Accept\nsec 1\nscreen");
			// all="1" marks the single request that takes every point.
			Assert.Contains ("<friend_point_take all=\"1\" />", output);
			Assert.Contains ("FriendPoint/Label_Value  \"30\"", Last (output));
			Assert.Contains ("Label_Name  \"Lv6. Tester2\"", Last (output));
			// The give button stays hidden after the reopen, so the point sent before closing is
			// still counted for today.
			Assert.DoesNotContain ("Bn_Give", Last (output));
			Assert.DoesNotContain ("Bn_Take", Last (output));
			Assert.DoesNotContain ("Bn_All_Accept", Last (output));
		}
	}

	// A Hangul syllable counts 2 towards the 4 the name needs; a name no user has is reported.
	[Fact]
	public void HangulCountsTwiceInTheNameLength ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// One syllable counts 2 and is refused before any request; after the popup is
			// dismissed, two syllables make 4 and the search goes out.
			string output = run.Play (Friends ("tester") + "click " + Page + "Tab_Bn/Bn_Find_Off\nsec 1\ntype " + Find + "Bn_Input | 가\nclick " + Find + "Bn_Search\nsec 1\nscreen\n"
				+ "click " + Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button01\ntype " + Find + "Bn_Input | 가나\nclick " + Find + "Bn_Search\nsec 1\nscreen");
			Assert.Contains ("닉네임의 길이가 맞지 않습니다", output);
			// Exactly one friend2_find_input appears, so the one-syllable search sent nothing.
			Assert.Single (Regex.Matches (output, "friend2_find_input"));
			Assert.Contains ("<friend_find sid=\"가나\" />", output);
			// No user has that name, and the server's reply is shown in the error popup.
			Assert.Contains ("DevErrorPopup/Label_Msg  \"invalid username = 존재하지 않는 유저 이름\"", Last (output));
		}
	}

	// The received requests are fetched once; going back to the tab soon after shows the kept list.
	[Fact]
	public void TheRequestListIsKeptForItsInterval ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Opens the request tab, switches to the friends tab, then returns a second later,
			// well inside the kept interval.
			string output = run.Play (Friends ("tester") + "click " + Page + "Tab_Bn/Bn_ReqFriend_Off\nsec 1\nclick " + Page + "Tab_Bn/Bn_GameFriend_Off\nsec 1\n"
				+ "click " + Page + "Tab_Bn/Bn_ReqFriend_Off\nsec 1\nscreen");
			// A single friend2_request_list_input shows that the second visit used the kept list.
			Assert.Single (Regex.Matches (output, "friend2_request_list_input"));
			Assert.Contains (Req + "Label_Name  \"Lv7. Tester3\"", Last (output));
		}
	}

	[Fact]
	public void AFriendsTeamAndInfoOpenFromTheList ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Opens the row's unit info, clicks field_mark_21 on the map, dumps the screen, then
			// closes the info.
			string output = run.Play (Friends ("tester") + "click " + Row + "Bn_UnitInfo\nsec 1\nclick Root/Main/Objs/UI_FieldMark(Clone)/field_mark_21\nsec 1\nscreen\n"
				+ "click " + Pages + "UI_Friend_info(Clone)/Anchor/Button_friend_info_close\nsec 1\nscreen");
			// 10002 is the same id that friend_break sends for Tester2 in the test below.
			Assert.Contains ("<friend_team><friend nid=\"10002\" /></friend_team>", output);
			Assert.Contains ("FriendMarker/Label_lv_name  \"Lv.6 Tester2\"", output);
			Assert.Contains ("Sprite_heroes/Label_heroCnt  \"2명\"", output);
			Assert.Contains ("Troop/HeroInfo/Label_lv_name  \"Lv.6 Arthur\"", output);
			Assert.DoesNotContain ("UI_Friend_info", Last (output));
			Assert.Contains ("Label_Name  \"Lv6. Tester2\"", Last (output));
		}
	}

	[Fact]
	public void FindRecommendsRefusesShortNamesAndARequestedUserLeavesTheList ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string found = Find + "FriendsList/ScrollView/scroll_view_item_parent/0/friends_ani/";
			// Search is clicked once with nothing typed and once with "ab", and both are refused;
			// then tester3 is searched, requested, and the screen is dumped 0.3 and 2 seconds
			// later.
			string output = run.Play (Friends ("tester") + "click " + Page + "Tab_Bn/Bn_Find_Off\nsec 1\nscreen\nclick " + Find + "Bn_Search\ntype " + Find + "Bn_Input | ab\nclick " + Find + "Bn_Search\nsec 1\nscreen\n"
				+ "click " + Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button01\ntype " + Find + "Bn_Input | tester3\nclick " + Find + "Bn_Search\nsec 1\nclick " + found + "Bn_Request\nsec 0.3\nscreen\nsec 2\nscreen");
			Assert.Contains ("friend2_recommend_list_input", output);
			Assert.Contains (found + "Label_Name  \"Lv7. Tester3\"", output);
			Assert.Contains ("닉네임의 길이가 맞지 않습니다", output);
			// Only the tester3 search reached the server.
			Assert.Single (Regex.Matches (output, "friend2_find_input"));
			Assert.Contains ("<friend_find sid=\"tester3\" />", output);
			Assert.Contains ("<friend_request><friend nid=\"10003\" /></friend_request>", output);
			// Once the request is sent, the found row is gone from the final screen.
			Assert.DoesNotContain ("friends_ani", Last (output));
		}
	}

	[Fact]
	public void ReceivedRequestsAreAcceptedAndDenied ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Empties a Friends array holding only 10001 or 10002 and puts 10002 before 10003 in
			// Requests, so the request tab starts with two entries and no friend.
			run.EditState (s => Regex.Replace (Regex.Replace (s, "\"Friends\": \\[\\s*\"1000[12]\"\\s*\\]", "\"Friends\": []"), "\"Requests\": \\[\\s*\"10003\"", "\"Requests\": [\"10002\", \"10003\""));

			// Accept and Deny click the same row path; the asserts show that accept went to 10002
			// and deny to the next request, 10003.
			string output = run.Play (Friends ("tester") + "click " + Page + "Tab_Bn/Bn_ReqFriend_Off\nsec 1\nscreen\nclick " + Req + "Bn_Accept\nsec 1\nclick " + Req + "Bn_Deny\nsec 1\nscreen\n"
				+ "click " + Page + "Tab_Bn/Bn_GameFriend_Off\nsec 1\nscreen");
			Assert.Contains ("Label_Name  \"Lv7. Tester3\"", output);
			Assert.Contains ("<friend_accept><friend nid=\"10002\" /></friend_accept>", output);
			Assert.Contains ("<friend_deny><friend nid=\"10003\" /></friend_deny>", output);
			// Takes the text from the first screen dump after the Deny click onward.
			string screens = output.Substring (output.IndexOf ("== screen", output.IndexOf (Req + "Bn_Deny")));
			Assert.DoesNotContain ("Tab_FriendsRequest/RequestList", screens);
			Assert.Contains ("Label_Name  \"Lv6. Tester2\"", Last (output));
			Assert.DoesNotContain ("Tester3", Last (output));
			// The count of 1 is the accepted 10002; the denied 10003 was never added.
			Assert.Contains ("Label_FriendsCount  \"친구 1/30\"", Last (output));
		}
	}

	[Fact]
	public void BreakingAFriendshipTakesTheRowOut ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Delete asks first; Button02 of the message box confirms the break.
			string output = run.Play (Friends ("tester") + "click " + Row + "Bn_Delete\nsec 1\nscreen\nclick " + Pages + "UI_Popup_BasicMsgBox(Clone)/Anchor/Button02\nsec 1\nscreen");
			Assert.Contains ("Label_Msg  \"Tester2님과 친구를 끊을까요?\"", output);
			Assert.Contains ("<friend_break><friend nid=\"10002\" /></friend_break>", output);
			Assert.DoesNotContain ("Friend_Sample", Last (output));
			Assert.Contains ("Label_FriendsCount  \"친구 0/30\"", Last (output));
			// A second session as tester2 on the same server shows no Tester1, so the break is
			// removed on both sides.
			Assert.DoesNotContain ("Tester1", Last (run.Play (Friends ("tester2") + "screen")));
		}
	}

	[Fact]
	public void AnOutsideFriendIsInvited ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// The outside list is read from this variable as comma-separated id:name pairs; it is
			// cleared again before the asserts run.
			Environment.SetEnvironmentVariable ("PJ1_FB_FRIENDS", "fb1:Amy,fb2:Ben");
			string list = Page + "Tab_SNS_Invite/InviteList/ScrollView/scroll_view_item_parent/";
			// FbFriend_1 is the second pair, fb2.
			string output = run.Play (Friends ("tester") + "click " + Page + "Tab_Bn/Bn_SNS_Invite_Off\nsec 1\nclick " + list + "FbFriend_1/Bn_Invite\nsec 1\nscreen");
			Environment.SetEnvironmentVariable ("PJ1_FB_FRIENDS", null);
			Assert.Contains ("<external_friend_invite platform=\"1\" id=\"fb2\" />", output);
			Assert.Contains (list + "FbFriend_0/Bn_Invite  (click)", Last (output));
			Assert.Contains (list + "FbFriend_1/Label_Name  \"Ben\"", Last (output));
			// Only the invited row loses its button; row 0 keeps its own.
			Assert.DoesNotContain (list + "FbFriend_1/Bn_Invite", Last (output));
		}
	}
}
