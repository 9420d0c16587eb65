// Stand-in for the game's server: the state it keeps (users and what they own), saved as JSON, the
// first users it is seeded with, and the game tables it reads from Resources/db/ko.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public class Hero { public uint Id, Code; public int Level = 1, Exp, GetExp, GradeExp, Hp, Mp, Sp, Str, Spd, Spr, Int, Vit; }
	public class Item { public uint Id, Code, HeroId; public int Level; public string Part = ""; public bool Lock; public List<int[]> Polish = new List<int[]>(); }
	public class Pic { public uint Id, Code; }
	public class TeamHero { public uint Id; public int X, Y; }
	public class Team { public uint Id, Leader; public List<TeamHero> Heroes = new List<TeamHero>(); }
	public class Prize { public int Code, Count, Param1; }
	public class Message { public int Id, Title = 1; public long Expire; public string P1 = "", P2 = ""; public Prize Prize; }

	public class Account
	{
		public string Nid, Name = "", Pwd = "", Platform = "", MemberId = "", Secure = "", PlatformToken = "", Token = "", Sid = "";
		public int Symbol = -1, Level = 1, Exp, Gold, Silver, Food = 100, Stone, FriendPoint, PvpTicket = 5, PvpScore = 1000, Tutorial, StockSlot = 20, AttendDay;
		public long FoodTime, FoodBuyTime, PvpTime, LastLogin, LastAttend, InviteDay;
		public int InvitesToday, InvitesTotal, SaleCount, Markers;
		public string PvpTarget = "";
		public Dictionary<string, int> Cherry = new Dictionary<string, int>();
		public List<Hero> Heroes = new List<Hero>();
		public List<Item> Items = new List<Item>();
		public Dictionary<uint, int> Cards = new Dictionary<uint, int>();
		public List<Pic> Pics = new List<Pic>();
		public List<Team> Teams = new List<Team>();
		public List<string> Friends = new List<string>(), Requests = new List<string>(), PointsFrom = new List<string>();
		public Dictionary<string, long> PointSent = new Dictionary<string, long>();
		public List<Message> Messages = new List<Message>();
		public Dictionary<int, List<int>> Maps = new Dictionary<int, List<int>>();
		public List<string> BookPrizes = new List<string>();
		public List<int> EventPrizes = new List<int>();
		public int ExpLevel = 1, ExpLastStage;
		public List<uint> ExpHeroes = new List<uint>(), ExpTeam = new List<uint>();
		public List<int> ExpPrizes = new List<int>();
		public Dictionary<uint, int> ExpHp = new Dictionary<uint, int>();
	}

	public class State
	{
		// Maintenance answers server_check to every call; a non-empty Version is the only protocol
		// version accepted (others get invalid_version).
		public bool Maintenance;
		public string Version = "";
		public int NextNid = 10001, NextMsg = 1;
		public uint NextId = 1;
		public List<Account> Accounts = new List<Account>();
		public List<string[]> Notices = new List<string[]>();
		public List<long[]> Events = new List<long[]>();
		public long SaleStart, SaleEnd;
		public Dictionary<int, List<Prize>> SalePackages = new Dictionary<int, List<Prize>>();

		static readonly JsonSerializerOptions kJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static State Load(string path)
		{
			if (File.Exists(path))
				return JsonSerializer.Deserialize<State>(File.ReadAllText(path), kJson);
			State s = new State();
			s.Seed();
			return s;
		}

		public void Save(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(this, kJson));
			File.Move(path + ".tmp", path, true);
		}

		public Account ByNid(string nid) => Accounts.FirstOrDefault(a => a.Nid == nid);
		public uint NewId() => NextId++;

		public static string Sha1(string s) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
		public static string RandomHex(int len) => Convert.ToHexString(RandomNumberGenerator.GetBytes(len / 2)).ToLowerInvariant();

		// The cherry kinds, in the order of the client's cherry node and of a prize's param1.
		public static readonly string[] Cherries = { "exp1", "exp2", "exp3", "vit", "int", "spr", "spd", "str" };

		public Account NewAccount()
		{
			Account a = new Account { Nid = (NextNid++).ToString(), Gold = 100, Silver = 1000, LastLogin = Tables.Now };
			a.FoodTime = Tables.Now;
			foreach (string c in Cherries)
				a.Cherry[c] = 1;
			// Every member starts with the first two heroes of the hero table in team 1.
			Team t = new Team { Id = 1 };
			foreach (uint code in Tables.HeroCodes.Take(2))
			{
				Hero h = AddHero(a, code);
				t.Heroes.Add(new TeamHero { Id = h.Id, X = 2 - t.Heroes.Count, Y = 1 + t.Heroes.Count });
			}
			t.Leader = t.Heroes.Count > 0 ? t.Heroes[0].Id : 0;
			a.Teams.Add(t);
			Accounts.Add(a);
			return a;
		}

		public Hero AddHero(Account a, uint code)
		{
			Hero h = new Hero { Id = NewId(), Code = code };
			Tables.Heal(h);
			a.Heroes.Add(h);
			return h;
		}

		public Item AddItem(Account a, uint code)
		{
			Item i = new Item { Id = NewId(), Code = code };
			a.Items.Add(i);
			return i;
		}

		public Pic AddPic(Account a, uint code)
		{
			Pic p = new Pic { Id = NewId(), Code = code };
			a.Pics.Add(p);
			return p;
		}

		// A message that expires in 7 days.
		public Message AddMessage(Account a, int title, string p1, string p2, Prize prize)
		{
			Message m = new Message { Id = NextMsg++, Title = title, Expire = Tables.Now + 7 * 86400, P1 = p1, P2 = p2, Prize = prize };
			a.Messages.Add(m);
			return m;
		}

		// tester, tester2 and tester3 (password 123456: the login page takes 6 to 16 letters or
		// digits), friends in a ring of one friendship and one pending request.
		void Seed()
		{
			string[] names = { "tester", "tester2", "tester3" };
			for (int n = 0; n < names.Length; ++n)
			{
				Account a = NewAccount();
				a.Name = names[n];
				a.Pwd = Sha1("123456");
				a.Sid = "Tester" + (n + 1);
				a.Symbol = n;
				a.Level = 5 + n;
				a.Gold = 500;
				a.Silver = 5000;
				a.FriendPoint = 20;
				a.Tutorial = 5;
				a.Stone = 3;
				// tester3 also owns the third hero: a full first collection page, a hero in no team.
				if (n == 2)
					AddHero(a, Tables.HeroCodes[2]);
				foreach (Hero h in a.Heroes)
				{
					h.Level = a.Level;
					Tables.Heal(h);
				}
				foreach (uint code in Tables.ItemCodes.Take(3))
					AddItem(a, code);
				foreach (uint code in Tables.CardCodes)
					a.Cards[code] = 2;
				// Pictures of the first hero (grade exp) and of the third.
				foreach (uint code in Tables.HeroCodes.Take(3).Where((c, i) => i != 1))
					AddPic(a, code);
				AddMessage(a, 1, "welcome", "", new Prize { Code = 1, Count = 10 });
			}
			Accounts[0].Friends.Add(Accounts[1].Nid);
			Accounts[1].Friends.Add(Accounts[0].Nid);
			Accounts[0].Requests.Add(Accounts[2].Nid);
			Accounts[0].PointsFrom.Add(Accounts[1].Nid);
			Accounts[0].Maps[1] = new List<int> { 1 };
			Notices.Add(new[] { "1", "Welcome to the test server." });
			Events.Add(new long[] { 150, 100, Tables.Now - 3600, Tables.Now + 30 * 86400 });
			SaleStart = Tables.Now - 3600;
			SaleEnd = Tables.Now + 30 * 86400;
			for (int i = 1; i <= 3; ++i)
				SalePackages[i] = new List<Prize> { new Prize { Code = 1, Count = 100 * i }, new Prize { Code = 2, Count = 10000 * i } };
		}
	}

	// The game tables the server prices and grants from (Resources/db/ko/<name>.txt, tab-separated,
	// first column the key); a missing file is an empty table.
	public static class Tables
	{
		public static string Dir;
		static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> _tables = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

		public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		public static Dictionary<string, Dictionary<string, string>> Get(string name)
		{
			lock (_tables)
			{
				if (_tables.TryGetValue(name, out var t))
					return t;
				t = new Dictionary<string, Dictionary<string, string>>();
				string path = Path.Combine(Dir ?? "", name + ".txt");
				if (File.Exists(path))
				{
					string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
					string[] cols = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
					foreach (string line in lines.Skip(1))
					{
						string[] cells = line.Split('\t');
						var row = new Dictionary<string, string>();
						for (int i = 0; i < cols.Length && i < cells.Length; ++i)
							row[cols[i]] = cells[i];
						t[cells[0]] = row;
					}
				}
				return _tables[name] = t;
			}
		}

		public static int Int(string table, object key, string col, int def = 0) =>
			Get(table).TryGetValue(key.ToString(), out var r) && r.TryGetValue(col, out var v) && int.TryParse(v, out int n) ? n : def;

		static uint[] Codes(string table, params uint[] def)
		{
			uint[] codes = Get(table).Keys.Select(k => uint.TryParse(k, out uint c) ? c : 0).Where(c => c > 0).ToArray();
			return codes.Length > 0 ? codes : def;
		}

		public static uint[] HeroCodes => Codes("db_hero", 1201, 1501, 2101, 2301);
		public static uint[] ItemCodes => Codes("db_itemBase", 10101, 60101, 70101);
		public static uint[] CardCodes => Codes("db_tactical_card", 1, 2, 3);

		public static int NextExp(int level) => level * 100;
		public static int HpMax(Hero h) => 60 + h.Level * 10 + h.Vit * 5;
		public static int PersonCode(uint code) => Int("db_hero", code, "person_code", (int)(code / 100));
		public static int ItemPrice(uint code) => (int)HtCore.EvalItemPrice(Int("db_itemBase", code, "reqLv"), Int("db_itemBase", code, "grade"));
		public static int StockGold(int step) => 10 * step;

		public static void Heal(Hero h)
		{
			h.Hp = HpMax(h);
			h.Mp = 50;
			h.Sp = 50;
		}

		// Adds exp, raising the level while it reaches the next level's need (up to the hero's max).
		public static void GiveExp(Hero h, int exp)
		{
			h.GetExp = exp;
			h.Exp += exp;
			int max = Int("db_hero", h.Code, "max_level", 60);
			while (h.Level < max && h.Exp >= NextExp(h.Level))
			{
				h.Exp -= NextExp(h.Level);
				h.Level++;
			}
			if (h.Level >= max)
				h.Exp = Math.Min(h.Exp, NextExp(h.Level));
		}
	}
}
