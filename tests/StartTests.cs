/*
 * Checks the player's start on a fresh server: the download step runs and reaches the login page,
 * or, with an empty CDN folder, stops at a retry.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartRunsTheDownloadStepAndShowsTheLoginPage ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			string screen = run.Play ("screen");
			Assert.Contains ("protocol(secure_type_report)", screen);
			Assert.Contains ("UI_Intro_HiveLoginPage(Clone)/Anchor/PagePanel/LoginPage/Beginer_Login/TestLoginButton  (click)", screen);
		}
	}

	[Fact]
	public void AFailedDownloadOffersARetryAndGoesNoFurther ()
	{
		string emptyCdn = Directory.CreateTempSubdirectory ().FullName;
		// Set on the test process before PlayerRun starts, so the player process that Play starts
		// inherits it; finally clears it for later tests.
		Environment.SetEnvironmentVariable ("PJ1_CDN_DIR", emptyCdn);
		try
		{
			using (PlayerRun run = new PlayerRun ())
			{
				string screen = run.Play ("click Root/UI Root (2D)/Pages/UI_Intro_TitlePopup(Clone)/Anchor/Bn_Retry\nsec 3\nscreen");
				Assert.Contains ("UI_Intro_TitlePopup(Clone)/Anchor/Bn_Retry  (click)", PlayerRun.Last (screen));
				Assert.DoesNotContain ("LoginPage", screen);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable ("PJ1_CDN_DIR", null);
		}
	}
}
