using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The start. It does the host's part and no more: builds the objects that the main scene holds,
/// runs the frame loop, passes typed input and prints what the screen shows.
/// Usage: player [--run RunType | --scene ToolScene] ; then commands on standard input (see Host.Help).
/// </summary>
public static class Program
{
	public static int Main (string[] args)
	{
		GameMgr.RunType runType = GameMgr.RunType.Online;
		string toolScene = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--run") runType = (GameMgr.RunType)Enum.Parse (typeof(GameMgr.RunType), args[i + 1]);
			if (args[i] == "--scene") toolScene = args[i + 1];
		}

		if (toolScene == null) Scene.Build (runType);
		else if (!ToolScene.Build (toolScene)) { Console.WriteLine ("no tool scene " + toolScene); return 1; }
		Host host = new Host (Console.Out);
		host.Execute ("sec 3");
		host.Execute ("screen");

		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine ()) != null)
		{
			Console.WriteLine ("> " + line);
			host.Execute (line);
		}
		return 0;
	}
}

/// <summary>
/// The objects of the main scene, as the first commit's code looks them up: the Root with its
/// cameras and GameMgr, the UI root with its Pages buffer, and the Intro object with titleMain.
/// </summary>
public static class Scene
{
	public static GameMgr Build (GameMgr.RunType runType, bool withIntro = true)
	{
		GameObject root = new GameObject ("Root");
		GameObject main = Child (root, "Main", 0);
		Child (main, "Objs", 0);

		GameObject mainCam = Child (main, "Main Camera", 0);
		mainCam.tag = "MainCamera";
		mainCam.AddComponent<Camera> ();
		mainCam.AddComponent<Animator> ().enabled = false;
		Child (root, "HeroModelPool", 0);
		Child (main, "Camera_Popup", 10).AddComponent<Camera> ();
		Child (main, "Camera_UI_Bg", 8).AddComponent<Camera> ();
		for (int i = 0; i < 10; i++)
		{
			Child (main, "Camera_" + i, 11 + i).AddComponent<Camera> ();
		}

		GameObject uiRoot = Child (root, "UI Root (2D)", 9);
		Child (Child (uiRoot, "Pages", 9), "Tooltips", 9);

		GameObject gameMgrGo = new GameObject ("GameMgr");
		gameMgrGo.SetActive (false);
		gameMgrGo.transform.parent = main.transform;
		GameMgr gameMgr = gameMgrGo.AddComponent<GameMgr> ();
		gameMgr._runType = runType;
		gameMgr.skeletonDataAsset = new SkeletonDataAsset[0];
		gameMgrGo.SetActive (true);

		if (withIntro && runType == GameMgr.RunType.Online)
		{
			new GameObject ("Intro").AddComponent<titleMain> ();
		}
		return gameMgr;
	}

	internal static GameObject Child (GameObject parent, string name, int layer)
	{
		GameObject go = new GameObject (name);
		go.layer = layer;
		go.transform.parent = parent.transform;
		return go;
	}
}

/// <summary>
/// The player's commands: click PATH, type PATH | TEXT, key KEYCODE, wait FRAMES, sec SECONDS,
/// pause, resume, screen, quit. PATH is an object's hierarchy path from a scene root.
/// </summary>
public class Host
{
	public const string Help = "click PATH | type PATH | TEXT | key KEYCODE | wait FRAMES | sec SECONDS | pause | resume | screen | quit";

	readonly TextWriter _out;

	public Host (TextWriter output)
	{
		_out = output;
	}

	public void Execute (string line)
	{
		string[] words = line.Trim ().Split (' ', 2);
		string arg = words.Length > 1 ? words[1].Trim () : string.Empty;
		switch (words[0])
		{
		case "":
			break;
		case "click":
			GameObject target = Find (arg);
			if (target == null || !target.activeInHierarchy) _out.WriteLine ("no active object " + arg);
			else { UICamera.Click (target); EngineLoop.RunFrames (2); }
			break;
		case "type":
			int split = arg.LastIndexOf ('|');
			GameObject field = split < 0 ? null : Find (arg.Substring (0, split).Trim ());
			UIInput input = field != null ? field.GetComponent<UIInput> () : null;
			if (input == null) _out.WriteLine ("no input at " + arg);
			else { input.value = arg.Substring (split + 1).Trim (); input.Submit (); EngineLoop.RunFrames (2); }
			break;
		case "key":
			Input.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), arg));
			EngineLoop.RunFrames (2);
			break;
		case "wait":
			EngineLoop.RunFrames (int.Parse (arg));
			break;
		case "sec":
			EngineLoop.RunSeconds (float.Parse (arg, System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "pause":
		case "resume":
			EngineLoop.Pause (words[0] == "pause");
			EngineLoop.RunFrames (1);
			break;
		case "screen":
			_out.Write (Screen ());
			break;
		case "quit":
			Application.Quit ();
			break;
		default:
			_out.WriteLine (Help);
			break;
		}
	}

	/// <summary>
	/// Finds an object by its path from a scene root, inactive ones included.
	/// </summary>
	public static GameObject Find (string path)
	{
		string[] names = path.Trim ('/').Split ('/');
		foreach (GameObject root in EngineLoop.Roots)
		{
			if (root.name != names[0]) continue;
			Transform tr = root.transform;
			for (int i = 1; i < names.Length && tr != null; i++)
			{
				Transform next = null;
				for (int c = 0; c < tr.childCount && next == null; c++)
				{
					if (tr.GetChild (c).name == names[i]) next = tr.GetChild (c);
				}
				tr = next;
			}
			if (tr != null) return tr.gameObject;
		}
		return null;
	}

	/// <summary>
	/// The active objects that show something: each label's text, each sprite's and texture's
	/// name, each input's value, and a mark on what takes a click.
	/// </summary>
	public static string Screen ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.AppendFormat ("== screen: frame {0}, time {1:0.0}s ==\n", Time.frameCount, Time.time);
		foreach (GameObject root in EngineLoop.Roots)
		{
			Print (root.transform, root.name, sb);
		}
		return sb.ToString ();
	}

	static void Print (Transform tr, string path, StringBuilder sb)
	{
		if (!tr.gameObject.activeSelf) return;
		List<string> shown = new List<string> ();
		UILabel label = tr.GetComponent<UILabel> ();
		if (label != null && label.enabled && !string.IsNullOrEmpty (label.text)) shown.Add ("\"" + label.text.Replace ("\n", "\\n") + "\"");
		UISprite sprite = tr.GetComponent<UISprite> ();
		if (sprite != null && sprite.enabled && !string.IsNullOrEmpty (sprite.spriteName)) shown.Add ("[" + sprite.spriteName + "]");
		UITexture texture = tr.GetComponent<UITexture> ();
		if (texture != null && texture.mainTexture != null) shown.Add ("[" + texture.mainTexture.name + "]");
		UIInput input = tr.GetComponent<UIInput> ();
		if (input != null) shown.Add ("input=\"" + input.value + "\"");
		SkeletonAnimation skeleton = tr.GetComponent<SkeletonAnimation> ();
		if (skeleton != null && skeleton.state != null && skeleton.state.GetCurrent (0) != null) shown.Add ("<" + skeleton.state.GetCurrent (0).Animation.Name + ">");
		UIProgressBar bar = tr.GetComponent<UIProgressBar> ();
		if (bar != null) shown.Add (string.Format ("bar={0:0.00}", bar.value));
		if (tr.GetComponent<Collider> () != null) shown.Add ("(click)");
		if (shown.Count > 0) sb.Append (path).Append ("  ").Append (string.Join (" ", shown)).Append ('\n');

		for (int i = 0; i < tr.childCount; i++)
		{
			Transform child = tr.GetChild (i);
			Print (child, path + "/" + child.name, sb);
		}
	}
}
