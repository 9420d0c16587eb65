// Stand-in for the game's server: answers the client's POST /<call>.php (form field "input", the XML
// the Protocol classes write) with the reply its ProcessOutput reads, computed from the kept state,
// and serves GET /cdn/<file> from a folder for the download step. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using GameServer;

namespace GameServer
{
	// One call: its input element, the member it comes from and the reply being built.
	public class Ctx
	{
		public XElement In;
		public Account A;
		public string Result = "success";
		public readonly List<object> Out = new List<object>();

		public void Add(params object[] nodes) => Out.AddRange(nodes);
		public bool Fail(string word) { Result = word; return false; }
		public string S(string attr, string def = "") => (string)In.Attribute(attr) ?? def;
		public int I(string attr, int def = 0) => int.TryParse(S(attr), out int n) ? n : def;
		public uint U(string attr) => uint.TryParse(S(attr), out uint n) ? n : 0;
		public IEnumerable<XElement> All(string name) => In.Descendants(name);

		// The id attributes of the name elements (0 where missing).
		public List<uint> Ids(string name) => All(name).Select(e => (uint?)e.Attribute("id") ?? 0).ToList();
	}
}

public static class GameServerHost
{
	static HttpListener _listener;
	static State _state;
	static string _statePath, _cdnDir;
	static readonly object _lock = new object();
	static readonly HashSet<string> _busy = new HashSet<string>();

	public static void Start(int port, string statePath)
	{
		string root = RepoRoot();
		Tables.Dir = Path.Combine(root, "Resources", "db", "ko");
		_cdnDir = Env("PJ1_CDN_DIR", Path.Combine(root, "stubs", "GameServer", "cdn"));
		_statePath = statePath;
		// A new state is seeded: it is written at once.
		bool seeded = !File.Exists(statePath);
		_state = State.Load(statePath);
		if (seeded)
			_state.Save(statePath);
		_listener = new HttpListener();
		_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
		_listener.Start();
		HttpListener listener = _listener;
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { break; }
				_ = Task.Run(() => Serve(ctx));
			}
		});
	}

	public static void Stop()
	{
		if (_listener == null)
			return;
		_listener.Close();
		_listener = null;
	}

	static string Env(string name, string def)
	{
		string v = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(v) ? def : v;
	}

	// The folder holding Game.csproj, searched up from the working folder, the program's, then
	// this source file's.
	static string RepoRoot([CallerFilePath] string source = "")
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(source) })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
					return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	static void Serve(HttpListenerContext ctx)
	{
		int status = 200;
		byte[] body;
		string path = ctx.Request.Url.AbsolutePath;
		try
		{
			if (ctx.Request.HttpMethod == "GET" && path.StartsWith("/cdn/"))
			{
				string file = Path.GetFullPath(Path.Combine(_cdnDir, Uri.UnescapeDataString(path.Substring(5))));
				bool inside = file.StartsWith(Path.GetFullPath(_cdnDir) + Path.DirectorySeparatorChar);
				body = inside && File.Exists(file) ? File.ReadAllBytes(file) : null;
			}
			else if (ctx.Request.HttpMethod == "POST" && path.EndsWith(".php"))
			{
				string form;
				using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					form = r.ReadToEnd();
				string input = HttpUtility.ParseQueryString(form, Encoding.UTF8)["input"];
				string reply = input == null ? null : Call(path.Substring(1, path.Length - 5), input);
				body = reply == null ? null : Encoding.UTF8.GetBytes(reply);
				ctx.Response.ContentType = "text/xml; charset=utf-8";
			}
			else
				body = null;
			if (body == null)
			{
				status = 404;
				body = Encoding.UTF8.GetBytes("not found");
			}
		}
		catch (Exception e)
		{
			status = 500;
			body = Encoding.UTF8.GetBytes(e.ToString());
			Console.Error.WriteLine(e);
		}
		ctx.Response.StatusCode = status;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}

	// Null for a call name the server does not know (a 404).
	static string Call(string name, string input)
	{
		if (!Handlers.Table.TryGetValue(name, out var entry))
			return null;
		XElement package = XDocument.Parse(input).Root;
		Ctx c = new Ctx { In = package.Elements().FirstOrDefault() ?? new XElement("none") };
		string token = (string)package.Attribute("token");
		string outType = entry.Item1;
		string version = (string)package.Attribute("version");

		// A second call of the same member while one is being handled is refused as a retry.
		lock (_busy)
			if (token != null && !_busy.Add(token))
				return Reply(outType, "retry", c);
		try
		{
			lock (_lock)
			{
				if (_state.Maintenance)
					return Reply(outType, "server_check", c);
				if (_state.Version.Length > 0 && version != _state.Version)
					return Reply(outType, "invalid_version", c);
				if (token != null)
				{
					Account a = _state.ByNid((string)package.Attribute("nid"));
					if (a == null || token.Length == 0 || a.Token != token)
						return Reply(outType, "token_failed", c);
					c.A = a;
					Handlers.Regen(c.A);
				}
				Handlers.S = _state;
				entry.Item2(c);
				_state.Save(_statePath);
				return Reply(outType, c.Result, c);
			}
		}
		finally
		{
			lock (_busy)
				if (token != null)
					_busy.Remove(token);
		}
	}

	static string Reply(string type, string result, Ctx c)
	{
		XElement root = new XElement("package", new XAttribute("type", type), new XElement("result", result));
		// The gate words (retry, server_check, invalid_version, token_failed) carry nothing else.
		if (result == c.Result)
		{
			if (c.A != null)
				root.Add(Handlers.UserNode(c.A));
			root.Add(c.Out.ToArray());
			if (c.A != null && _state.Notices.Count > 0)
				root.Add(new XElement("notices", _state.Notices.Select(n => new XElement("notice", new XAttribute("id", n[0]), new XAttribute("note", n[1])))));
		}
		return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + root.ToString(SaveOptions.DisableFormatting);
	}

	// Starts the server and runs until stdin closes or the process is killed.
	// Port: --port N, else env PJ1_SERVER_PORT, else 18080. State: env PJ1_SERVER_STATE, else
	// <repo>/.data/server.json.
	public static int Main(string[] args)
	{
		int port = int.Parse(Env("PJ1_SERVER_PORT", "18080"));
		int at = Array.IndexOf(args, "--port");
		if (at >= 0 && at + 1 < args.Length)
			port = int.Parse(args[at + 1]);
		string statePath = Env("PJ1_SERVER_STATE", Path.Combine(RepoRoot(), ".data", "server.json"));
		Start(port, statePath);
		Console.WriteLine("game server on http://127.0.0.1:{0}/ state {1} cdn {2}", port, statePath, _cdnDir);
		while (Console.In.Read() >= 0) { }
		Stop();
		return 0;
	}
}
