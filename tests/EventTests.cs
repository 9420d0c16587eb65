/*
 * Plays scripted sessions as the tester account through PlayerRun and checks the camp's event
 * features: the daily attendance popup, taking a message's prize, the notice and time-event popup,
 * and the local notifications set on pause and cleared on resume. Most tests split the output with
 * Screens and check the dumped screens by index, while the pause test reads the raw output after
 * each command.
 */
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class EventTests
{
	const string Camp = Pages + "UI_CampMainPage(Clone)/Anchor/";
	const string Attend = Pages + "UI_EventPopup_present(Clone)/";
	const string Msg = Pages + "UI_MessagePage(Clone)/Anchor/";
	const string Menu = Pages + "UI_Event_Button(Clone)/Anchor/Menu/";
	/// <summary>
	/// Built once and shared; each test puts it in front of its own script.
	/// </summary>
	static readonly string Login = PlayerRun.Login ("tester", 6);

	[Fact]
	public void TheFirstCampOfTheDayShowsTheAttendancePopupAndASecondStartGetsAlreadyAttend ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// s[2] must hold the attendance popup and s[3], dumped after the close click, must
			// not.
			string[] s = Screens (run.Play (Login + "screen\nclick " + Attend + "Bn_AttendanceCheck_Close\nscreen"));
			Assert.Contains (Attend + "title/Label_text_001  \"1일째 출석했습니다.\"", s[2]);
			Assert.Contains (Attend + "slot/slot_001/sample(Clone)/Check  [today]", s[2]);
			Assert.Contains (Attend + "slot/slot_007/sample(Clone)/Icon/001_goods/sprite_Icon  [icon_goldcoin]", s[2]);
			Assert.DoesNotContain (Attend, s[3]);

			// A second Play in the same PlayerRun must get already_attend, so the first Play's
			// attendance carries over within one run.
			string again = run.Play (Login + "screen");
			Assert.Contains ("<result>already_attend</result>", again);
			Assert.DoesNotContain (Attend, Screens (again)[2]);
		}
	}

	[Fact]
	public void TakingAMessagesPrizeGrantsItShowsThePrizePopupAndDropsTheMessage ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play (Login + "click " + Camp + "Bn_Message\nsec 2\nscreen\nclick " + Msg + "List/Message_0/Bn_Acquire\nsec 2\nscreen");
			string[] s = Screens (output);
			// The attendance reply and the message list both carry the day's message: it is listed once.
			Assert.Contains (Msg + "List/Message_0/Label_Title  \"환영 선물\"", s[2]);
			Assert.Single (Regex.Matches (s[2], "출석 1일째 보상"));
			// Worked number: tester has 500 gold in the dungeon tests' reply, and the prize popup
			// reads Gold x10, so 500 + 10 = 510.
			Assert.Contains ("gold=\"510\"", output);
			Assert.Contains (Pages + "UI_Popup_PrizeAcquire(Clone)/Anchor/Label_Prize  \"Gold x10\"", s[3]);
			// After taking, the welcome gift is gone and the attendance reward moves up to
			// Message_0.
			Assert.DoesNotContain ("환영 선물", s[3]);
			Assert.Contains (Msg + "List/Message_0/Label_Title  \"출석 1일째 보상\"", s[3]);
		}
	}

	[Fact]
	public void TheCampShowsTheNoticeAndTheTimeEventIconWhosePopupClosesOnOk ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string[] s = Screens (run.Play (Login + "screen\nclick " + Menu + "Slot_0/Bn_Event_Time(Clone)\nsec 1\nscreen\nclick " + Menu + "UI_EventDescriptionPopup/OkButton\nsec 1\nscreen"));
			Assert.Contains (Pages + "UI_NotificationPage(Clone)/Anchor/Panel/Label_Notice  \"Welcome to the test server.\"", s[2]);
			Assert.Contains (Menu + "Slot_0/Bn_Event_Time(Clone)/Icon_Silver/Label_num  \"+150\"", s[2]);
			Assert.Contains (Menu + "UI_EventDescriptionPopup/title/Label  \"은화 보너스 이벤트\"", s[3]);
			Assert.Contains (Menu + "UI_EventDescriptionPopup/Description/description_001  \"얻는 은화가 150% 늘어납니다.\"", s[3]);
			Assert.DoesNotContain ("UI_EventDescriptionPopup", s[4]);
		}
	}

	[Fact]
	public void PauseSetsTheLocalNotificationsAndResumeClearsThem ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string output = run.Play (Login + "click " + Camp + "Bn_PvP\nsec 1\nclick " + Pages + "UI_PvP_Lobby(Clone)/Anchor/Bn_PvP_Normal\nsec 2\npause\nresume\nsec 1");
			string paused = output.Substring (output.IndexOf ("> pause"));
			// The push event, with any whole number of seconds and id 3, must be printed between
			// the pause and resume commands, since the pattern cannot cross a > sign.
			Assert.Matches ("setNormalClientPushEvent \\d+s #3 투기장 새 시즌이 시작되었습니다.\n[^>]*> resume", paused);
			Assert.Contains ("cancelClientPushEvent 3\n", paused.Substring (paused.IndexOf ("> resume")));
		}
	}
}
