/*
 * Tests the picture features through scripted player sessions: calling a hero from a picture, the
 * server refusing a call for a person already owned, and feeding a picture on the hero page's
 * grade tab. Two tests edit the server state through GameServer.State before playing. OpenRobin
 * opens the book's picture tab and Picture_1's info, then dumps the screen.
 */
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class PictureTests
{
	const string Camp = Pages + "UI_CampMainPage(Clone)/Anchor/";
	const string Book = Pages + "UI_BookPage(Clone)/Anchor/";
	/// <summary>
	/// The call button appears only while the picture can be called.
	/// </summary>
	const string Call = Book + "Tooltips/PictureInfo/Frame_PictureInfo/CanSpawn/Bn_Call";
	const string Grade = Pages + "UI_HeroPage(Clone)/Anchor/Page_GradeUp/";

	// tester owns Arthur and Merlin and holds pictures of Arthur and Robin, here with a second Robin.
	static string OpenRobin = "click " + Camp + "Bn_Book\nsec 2\nclick " + Book + "Tab_Bn/Bn_Picture\nsec 1\nclick " + Book + "Page_Picture/Picture_1\nsec 1\nscreen\n";

	[Fact]
	public void ACallablePictureCallsItsHeroAndThePersonsOtherPicturesLoseTheMark ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// Adds picture 2101 to the first account, giving tester the second Robin.
			run.EditState ((GameServer.State s) => s.AddPic (s.Accounts[0], 2101));
			string[] s = Screens (run.Play (LoginToCamp ("tester") + OpenRobin + "click " + Call + "\nsec 2\nclick " + Book + "Page_Picture/Picture_1\nsec 1\nscreen"));
			Assert.Contains (Call + "/Label  \"소환\"", s[2]);
			Assert.Contains ("Frame_PictureInfo/Label_Name  \"Lv 1 Robin\"", s[3]);
			// After the call, the call button and Picture_2 are both gone from the re-opened info.
			Assert.DoesNotContain (Call, s[3]);
			Assert.DoesNotContain ("Picture_2", s[3]);
		}
	}

	// A hero of that person got after the picture list came: the server refuses the call.
	[Fact]
	public void CallingAPersonAlreadyOwnedIsRefusedAndThePictureStays ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			// The first message's prize is set to code 348 with Param1 2101 and claimed from the
			// message page before the picture is called.
			run.EditState ((GameServer.State s) => s.Accounts[0].Messages[0].Prize = new GameServer.Prize { Code = 348, Count = 1, Param1 = 2101 });
			string msg = Pages + "UI_MessagePage(Clone)/Anchor/";
			string output = run.Play (LoginToCamp ("tester") + "click " + Camp + "Bn_Message\nsec 2\nclick " + msg + "List/Message_0/Bn_Acquire\nsec 2\n"
				+ "click " + msg + "Bn_Close\nsec 1\n" + OpenRobin + "click " + Call + "\nsec 2\nscreen");
			Assert.Contains ("<result>already_owned</result>", output);
			// The client has no text for already_owned and shows the raw result code, while the
			// picture stays listed.
			Assert.Contains ("Label_Msg  \"Unkonwn Result Code. already_owned\"", Last (output));
			Assert.Contains (Book + "Page_Picture/Picture_1/Label_Name  \"Robin\"", Last (output));
		}
	}

	// Robin's picture, another person's, fed to Arthur as the picker offers it.
	[Fact]
	public void TheGradeTabFeedsThePictureChosenInThePickerAndNothingUnchosen ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string items = Pages + "UI_Common(Clone)/PopupHorScroll/Scroll/ScrollView/";
			string output = run.Play (LoginToCamp ("tester") + "click " + Camp + "Bn_Hero\nsec 2\nclick " + Pages + "UI_HeroPage(Clone)/Anchor/Tab_Bn/Bn_GradeUp\n"
				+ "click " + Grade + "Bn_Consume\nsec 1\nclick " + Grade + "Bn_Picture\nsec 1\nscreen\nclick " + items + "HorItem_7\nclick " + Grade + "Bn_Consume\nsec 1\nscreen");
			Assert.Contains (items + "HorItem_6/Count/Label_Count  \"x1\"", output);
			// Exactly one consume request is sent, for pic 7, so the press before the choice sent
			// none.
			Assert.Single (Regex.Matches (output, "<heropic2_consume hero_id=\"1\" pic_id=\"7\" />"));
			Assert.DoesNotContain ("HorItem_7", Last (output));
			// The consumed picture brings grade exp to 50 of 100.
			Assert.Contains (Grade + "Label_GradeExp  \"50 / 100\"", Last (output));
		}
	}
}
