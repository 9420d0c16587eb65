using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProtocolTests
{
	[Fact]
	public void ARequestGoesThroughGameMgrToTheServerAndItsReplyUpdatesGameDataAndRaisesItsEvent ()
	{
		using (PlayerRun run = new PlayerRun ())
		{
			foreach (FieldInfo f in typeof(ServerIP).GetFields (BindingFlags.Public | BindingFlags.Static))
				f.SetValue (null, "http://127.0.0.1:" + run.Port + (f.Name.Contains ("Cnd") || f.Name.Contains ("cdn") || f.Name.Contains ("movic") ? "/cdn" : ""));
			EngineLoop.Reset ();
			EngineLoop.DataPath = Path.Combine (run.Dir, "device");
			EngineLoop.ResourcesPath = Path.Combine (PlayerRun.Repo, "Resources");
			GameMgr gameMgr = Scene.Build (GameMgr.RunType.Online);
			EngineLoop.RunUntil (gameMgr.IsInit, 3000);

			bool raised = false;
			gameMgr.RegisterGameEventHandler (this, (gameEvent, data) => { raised |= gameEvent == Pj1.GameEvent.MemberLoginOutput; return false; });
			GameData._userData._account = "tester";
			GameData._userData._sha1pwd = Util.ShaSum ("123456");
			Pj1.RequestWww ("member_login", Protocol.MemberLogin.MakeInput (Protocol.MemberLogin.LoginPurpose.Direct));
			EngineLoop.RunUntil (() => raised, 300);

			Assert.True (raised);
			Assert.True (Protocol.MemberLogin._success);
			Assert.NotEmpty (GameData._loginToken);
		}
	}
}
