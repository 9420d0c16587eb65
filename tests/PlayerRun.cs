using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Runs the program as its user does: the game server stand-in on a free port of 127.0.0.1 with a
/// fresh state, and the player as its own process, fed the given commands on standard input.
/// </summary>
public sealed class PlayerRun : IDisposable
{
	public const string Pages = "Root/UI Root (2D)/Pages/";

	public readonly int Port;
	/// <summary>Settings (environment) that each start of the player gets besides the addresses.</summary>
	public readonly Dictionary<string, string> Settings = new Dictionary<string, string> ();
	public readonly string Dir = Path.Combine (Path.GetTempPath (), "pj1-test-" + Guid.NewGuid ().ToString ("N"));

	/// <summary>The repository's root, found from this file's place.</summary>
	public static readonly string Repo = Path.GetDirectoryName (Path.GetDirectoryName (SourceFile ()));

	static string SourceFile ([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

	/// <summary>
	/// The commands that log the seeded account user (password 123456) in on a fresh device folder,
	/// then wait sec seconds.
	/// </summary>
	public static string Login (string user, int sec = 5) => "click " + Pages + "UI_Intro_HiveLoginPage(Clone)/Anchor/PagePanel/LoginPage/Beginer_Login/TestLoginButton\nsec 1\n"
		+ "type " + Pages + "UI_Intro_LoginPage(Clone)/Anchor/PagePanel/LoginPage/IdInput | " + user + "\n"
		+ "type " + Pages + "UI_Intro_LoginPage(Clone)/Anchor/PagePanel/LoginPage/PwdInput | 123456\n"
		+ "click " + Pages + "UI_Intro_LoginPage(Clone)/Anchor/PagePanel/LoginPage/LoginButton\nsec " + sec + "\n";

	/// <summary>Login (user), then the attendance popup of the day's first camp closed.</summary>
	public static string LoginToCamp (string user) => Login (user) + "click " + Pages + "UI_EventPopup_present(Clone)/Bn_AttendanceCheck_Close\nsec 1\n";

	/// <summary>The battle on screen set to play itself at five times speed, then sec seconds run.</summary>
	public static string AutoBattle (int sec) => "click " + Pages + "UI_Battle(Clone)/Anchor/Battle/Bn_BtPlay_Auto\nclick " + Pages + "UI_Battle(Clone)/Anchor/Battle/Bn_BtPlay_x5\nsec " + sec + "\n";

	/// <summary>The output from its last screen on.</summary>
	public static string Last (string output) => output.Substring (output.LastIndexOf ("== screen"));

	/// <summary>The screens the output printed, in order (the first part is what came before them).</summary>
	public static string[] Screens (string output) => output.Split ("== screen: ");

	public PlayerRun ()
	{
		TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		Directory.CreateDirectory (Dir);
		GameServerHost.Start (Port, Path.Combine (Dir, "server.json"));
	}

	/// <summary>
	/// The player's whole output for these commands (one a line); args go on its command line.
	/// Each call is a new start of the program over the same server state and device data.
	/// </summary>
	public string Play (string commands, string args = "")
	{
		ProcessStartInfo psi = new ProcessStartInfo ("dotnet", "\"" + typeof(Program).Assembly.Location + "\" " + args)
		{
			WorkingDirectory = Repo,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		psi.Environment["PJ1_SERVER"] = "http://127.0.0.1:" + Port + "/";
		psi.Environment["PJ1_CDN"] = "http://127.0.0.1:" + Port + "/cdn/";
		psi.Environment["PJ1_DATA"] = Path.Combine (Dir, "device");
		foreach (KeyValuePair<string, string> setting in Settings) psi.Environment[setting.Key] = setting.Value;
		using (Process p = Process.Start (psi))
		{
			string err = null;
			p.ErrorDataReceived += (s, e) => err += e.Data + "\n";
			p.BeginErrorReadLine ();
			p.StandardInput.Write (commands.Replace ("\r", "") + "\nquit\n");
			p.StandardInput.Close ();
			string output = p.StandardOutput.ReadToEnd ();
			if (!p.WaitForExit (180000)) p.Kill (true);
			return output + err;
		}
	}

	/// <summary>The server restarted over its saved state as edit changes the text.</summary>
	public void EditState (Func<string, string> edit) => Restart (path => File.WriteAllText (path, edit (File.ReadAllText (path))));

	/// <summary>The server restarted over its saved state as change changes it.</summary>
	public void EditState (Action<GameServer.State> change) => Restart (path =>
	{
		GameServer.State state = GameServer.State.Load (path);
		change (state);
		state.Save (path);
	});

	// Stops the server, has rewrite rewrite its state file, and starts it again over it.
	void Restart (Action<string> rewrite)
	{
		string state = Path.Combine (Dir, "server.json");
		GameServerHost.Stop ();
		rewrite (state);
		GameServerHost.Start (Port, state);
	}

	/// <summary>
	/// The main scene started inside the test process, as a new process would start it against this
	/// run's server: the statics that a process starts with empty are emptied first.
	/// </summary>
	public GameMgr StartInProcess (GameMgr.RunType runType = GameMgr.RunType.Online)
	{
		foreach (System.Reflection.FieldInfo f in typeof(ServerIP).GetFields (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			f.SetValue (null, "http://127.0.0.1:" + Port + (f.Name.Contains ("Cnd") || f.Name.Contains ("cdn") || f.Name.Contains ("movic") ? "/cdn" : ""));
		GameMgr gameMgr = NewMainScene (runType, Path.Combine (Dir, "device"));
		EngineLoop.RunUntil (gameMgr.IsInit, 3000);
		return gameMgr;
	}

	public static GameMgr NewMainScene (GameMgr.RunType runType, string deviceDir, bool withIntro = true)
	{
		EngineLoop.Reset ();
		Pj1._phpName = string.Empty;
		Pj1._updateProtocolDic.Clear ();
		Pj1._layerIdxToUnityLayerNoDict.Clear ();
		Pj1._unityLayerNoToLayerIdxDict.Clear ();
		ResourcesBundle._bundle.Clear ();
		EngineLoop.DataPath = deviceDir;
		EngineLoop.ResourcesPath = Path.Combine (Repo, "Resources");
		return Scene.Build (runType, withIntro);
	}

	public void Dispose ()
	{
		GameServerHost.Stop ();
		try { Directory.Delete (Dir, true); } catch (IOException) { }
	}
}
