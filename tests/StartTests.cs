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
}
