// Stand-in for the game's server: maps, node battles, PvP and expeditions. A battle start
// answers the node_battle_start the battle core runs (config, init_stat with both teams); a battle
// end reads the winner from the battle result the client sends and grants exp and gold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		const int kMapFood = 5, kStages = 5, kFirstMonsterIid = 900000, kShippedMap = 1010;

		static void RegisterBattles()
		{
			R("map_initialize", null, MapInitialize);
			R("map_clear", null, MapClear);
			R("node_battle_start", null, NodeBattleStart);
			R("node_battle_end", null, NodeBattleEnd);
			R("pvp_info", null, c => c.Add(PvpInfo(c.A)));
			R("pvp_battle_target_list", null, c => c.Add(X("pvp_battle_target_list", S.Accounts.Where(b => b != c.A && b.Sid.Length > 0 && b.Teams.Any(t => t.Heroes.Count > 0))
				.OrderBy(b => Math.Abs(b.PvpScore - c.A.PvpScore)).Take(10).Select(Target))));
			R("pvp_ranking_list", null, c => c.Add(X("pvp_ranking_list", S.Accounts.Where(b => b.Sid.Length > 0).OrderByDescending(b => b.PvpScore).Take(50).Select(Target))));
			R("pvp_this_week_prize_list", null, c => c.Add(X("pvp_this_week_prize_list", kWeekRewards.Select(r => X("reward", "start_point", r[0], "end_point", r[1] > 0 ? (object)r[1] : null, X("silver", r[2]), X("item", "code", r[3]))))));
			R("pvp_battle_start", null, PvpBattleStart);
			R("pvp_battle_end", null, PvpBattleEnd);
			R("expedition_info", null, c => c.Add(Expedition("expedition_info", c.A)));
			R("expedition_start", null, ExpeditionStart);
			R("expedition_battle_start", null, ExpeditionBattleStart);
			R("expedition_battle_end", null, ExpeditionBattleEnd);
			R("expedition_prize_acquire", null, ExpeditionPrize);
		}

		// ---- battle documents -------------------------------------------------------------------

		static bool UsesMp(uint code) => Tables.Int("db_hero", code, "class", code / 100 % 10 >= 3 ? 3 : 1) > 2;

		static XElement BtHero(string iid, uint code, int level, int hp, int hpMax, int spMp, int x, int y)
		{
			bool mp = UsesMp(code);
			return X("hero", "iid", iid, "code", code, "level", level, "hp", hp, "hp_max", hpMax, mp ? "mp" : "sp", spMp, mp ? "mp_max" : "sp_max", 100,
				"spd", 10 + Tables.Int("db_hero", code, "spd") / 3, "x", x, "y", y);
		}

		static XElement TeamSide(string side, Account a, Team t, Func<Hero, int> hp = null) => X("team", "side", side,
			t.Heroes.Select(d => (d, h: a.Heroes.FirstOrDefault(h => h.Id == d.Id))).Where(p => p.h != null).Select(p =>
				BtHero(p.h.Id.ToString(), p.h.Code, p.h.Level, hp == null ? p.h.Hp : hp(p.h), Tables.HpMax(p.h), UsesMp(p.h.Code) ? p.h.Mp : p.h.Sp, side == "left" ? p.d.X : 6 - p.d.X, p.d.Y)));

		// The monsters of a map (or expedition stage) power: the table's later heroes, stronger with it
		// (hp is also their hp max; sp is their sp or mp).
		static IEnumerable<(string Iid, uint Code, int Level, int Hp, int Sp, int X, int Y)> Monsters(int power, int count) => Enumerable.Range(0, count).Select(n =>
		{
			int level = Math.Max(1, power);
			return ((kFirstMonsterIid + n).ToString(), Tables.HeroCodes[(2 + n) % Tables.HeroCodes.Length], level, 40 + level * 8, 25, 4 + n % 2, n % 3);
		});

		static XElement MonsterSide(int power, int count) => X("team", "side", "right", Monsters(power, count).Select(m => BtHero(m.Iid, m.Code, m.Level, m.Hp, m.Hp, m.Sp, m.X, m.Y)));

		static XElement BattleStart(XElement left, XElement right) =>
			X("node_battle_start", X("config", X("mode", "normal")), X("init_stat", "user_side", "left", left, right));

		// The battle result the client sent, read for the side the battle start gave the user: Win when
		// not given up and the result's winner is that side; End, that side's heroes in the fin_stat.
		static (bool Win, List<XElement> End) Outcome(Ctx c)
		{
			string side = (string)c.In.Descendants("init_stat").FirstOrDefault()?.Attribute("user_side") ?? "left";
			XElement result = c.In.Element("battle_result");
			string winner = (string)result?.Descendants("winner").FirstOrDefault()?.Attribute("team");
			List<XElement> end = result?.Descendants("team").Where(t => (string)t.Attribute("side") == side).Descendants("hero").ToList() ?? new List<XElement>();
			return (c.S("giveup") != "1" && winner != null && winner == side, end);
		}

		// A hero's hp at the end of the battle (not in end: kept on a win, 0 on a loss).
		static int EndHp(List<XElement> end, Hero h, bool win) => (int?)end.FirstOrDefault(x => (string)x.Attribute("iid") == h.Id.ToString())?.Attribute("hp") ?? (win ? h.Hp : 0);

		static List<Hero> TeamHeroes(Account a, Team t) => t == null ? new List<Hero>() : a.Heroes.Where(h => t.Heroes.Any(d => d.Id == h.Id)).ToList();

		// The battle's heroes get exp (and the user gold on a win); the reply's node_battle_end holds
		// the result that all battle end pages read.
		static XElement BattleEnd(Ctx c, bool win, List<Hero> heroes, int exp, int gold, Func<Hero, XElement> heroNode = null)
		{
			foreach (Hero h in heroes)
				Tables.GiveExp(h, win ? exp : exp / 5);
			if (win)
				c.A.Gold += gold;
			return X("node_battle_end", X("battle_result", X("result", win ? "win" : "lose"), X("gold", win ? gold : 0), HeroList(heroes, heroNode)));
		}

		static string Dice() => string.Concat(Enumerable.Range(0, 10).Select(n => Random.Shared.Next(1, 7).ToString("00")));

		// ---- map and node battles -----------------------------------------------------------------

		static int MapId(Ctx c) => c.I("map_id", c.I("map", kShippedMap));

		// Only map 1010 ships with the client; any other is refused before food is taken.
		static void MapInitialize(Ctx c)
		{
			if (MapId(c) != kShippedMap)
				c.Fail("invalid_map");
			else if (Pay(c, "food", kMapFood))
			{
				c.A.Heroes.ForEach(Tables.Heal);
				c.Add(X("map_initialize", "map_id", MapId(c), "dice", Dice(), HeroList(c.A.Heroes)));
			}
		}

		// A history's maps by the best step cleared (0: not cleared).
		static XElement MapHistory(int index, List<int> steps) => X("history", "index", index, steps.Select(s => X("map", "step", s)));

		// <map_clear map_id step/>: map 1010 is history 1, map 0; the best step is kept.
		static void MapClear(Ctx c)
		{
			int id = MapId(c), history = id / 1000, index = id % 1000 / 10 - 1, step = Math.Clamp(c.I("step", 1), 1, 2);
			if (index < 0)
			{
				c.Fail("invalid_map");
				return;
			}
			if (!c.A.Maps.TryGetValue(history, out List<int> steps))
				c.A.Maps[history] = steps = new List<int>();
			while (steps.Count <= index)
				steps.Add(0);
			steps[index] = Math.Max(steps[index], step);
			c.Add(X("map_info", MapHistory(history, steps)));
		}

		static Team UserTeam(Ctx c) => c.A.Teams.FirstOrDefault(t => t.Id == c.U("team_id")) ?? c.A.Teams.FirstOrDefault(t => t.Heroes.Count > 0);

		static void NodeBattleStart(Ctx c)
		{
			Team t = UserTeam(c);
			if (t == null || t.Heroes.Count == 0)
				c.Fail("invalid_team");
			else
			{
				int id = MapId(c);
				c.Add(BattleStart(TeamSide("left", c.A, t), MonsterSide(id / 1000 * 2 + id % 1000 / 10, 2)));
			}
		}

		static void NodeBattleEnd(Ctx c)
		{
			var (win, end) = Outcome(c);
			List<Hero> heroes = TeamHeroes(c.A, UserTeam(c));
			foreach (Hero h in heroes)
				h.Hp = Math.Max(win ? 1 : 0, EndHp(end, h, win));
			c.Add(BattleEnd(c, win, heroes, 50 * c.A.Level, 20 + 5 * c.A.Level), X("dice", Dice()));
			c.Add(HeroList(heroes));
		}

		// ---- PvP --------------------------------------------------------------------------------

		static int Rank(Account a) => 1 + S.Accounts.Count(b => b.Sid.Length > 0 && b.PvpScore > a.PvpScore);

		static long NextSeason() => (Tables.Now / (7 * 86400) + 1) * 7 * 86400;

		static XElement PvpInfo(Account a) => X("pvp_info", "ticket", a.PvpTicket, "max_ticket", kPvpMax, "interval", kPvpInterval, "last_update", a.PvpTime,
			"next_season", NextSeason(), "rank", Rank(a), "score", a.PvpScore);

		static XElement Target(Account b) => X("target", "user_id", b.Nid, "username", b.Sid, "level", b.Level, "person_code", LeaderPerson(b), "score", b.PvpScore, "rank", Rank(b));

		// <pvp_battle_start target_id/> takes a PvP life; the target's first team defends.
		static void PvpBattleStart(Ctx c)
		{
			Account b = S.ByNid(c.S("target_id", c.S("user_id")));
			Team mine = UserTeam(c), theirs = b?.Teams.FirstOrDefault(t => t.Heroes.Count > 0);
			if (b == null || b == c.A || theirs == null || mine == null)
				c.Fail("invalid_target");
			else if (c.A.PvpTicket <= 0)
				c.Fail("not_enough_ticket");
			else
			{
				// (From a full count the timer starts now: Regen has set it for this call.)
				c.A.PvpTicket--;
				c.A.PvpTarget = b.Nid;
				XElement right = TeamSide("right", b, theirs, h => Tables.HpMax(h));
				foreach (XElement e in right.Elements("hero"))
					e.SetAttributeValue("iid", 100000 + (int)e.Attribute("iid"));
				c.Add(X("pvp_battle_start", Target(b)), BattleStart(TeamSide("left", c.A, mine, h => Tables.HpMax(h)), right), PvpInfo(c.A));
			}
		}

		// The week's rewards by score: start, end (0: open), silver, item code.
		static readonly int[][] kWeekRewards = { new[] { 1200, 0, 5000, 60101 }, new[] { 1000, 1199, 2000, 10201 }, new[] { 0, 999, 500, 10101 } };

		// A win takes 20 score from the target and gives 10 friend points; a loss gives it 10.
		static void PvpBattleEnd(Ctx c)
		{
			Account b = S.ByNid(c.A.PvpTarget);
			if (b == null)
			{
				c.Fail("invalid_battle");
				return;
			}
			bool win = Outcome(c).Win;
			int delta = win ? 20 : -10;
			c.A.PvpScore = Math.Max(0, c.A.PvpScore + delta);
			b.PvpScore = Math.Max(0, b.PvpScore - delta);
			c.A.PvpTarget = "";
			int fp = win ? Math.Min(kFpMax - c.A.FriendPoint, 10) : 0;
			c.A.FriendPoint += fp;
			c.Add(BattleEnd(c, win, TeamHeroes(c.A, UserTeam(c)), 20 * b.Level, 0), X("pvp_battle_end", "score_diff", delta, PvpInfo(c.A),
				X("prize", X("pvp_score", c.A.PvpScore), fp > 0 ? X("friend_point", fp) : null)));
		}

		// ---- expedition ---------------------------------------------------------------------------

		static int ExpHp(Account a, Hero h) => a.ExpHp.TryGetValue(h.Id, out int hp) ? hp : Tables.HpMax(h);

		static XElement ExpHeroNode(Account a, Hero h)
		{
			XElement e = HeroNode(h);
			e.SetAttributeValue("hp", ExpHp(a, h));
			return e;
		}

		// The members with their expedition hp and the stages: stage n's monsters grow with n and the
		// expedition level; the first leads them.
		static XElement Expedition(string name, Account a) => X(name, "id", 1, "level", a.ExpLevel, "last_clear_stage", a.ExpLastStage,
			HeroList(a.Heroes.Where(h => a.ExpHeroes.Contains(h.Id)), h => ExpHeroNode(a, h)),
			X("stages", Enumerable.Range(1, kStages).Select(n => X("stage", "id", n, X("monster_team", "leader_hero_id", kFirstMonsterIid, Monsters(a.ExpLevel * 3 + n * 2, 2).Select(m =>
				X("hero", "id", m.Iid, "code", m.Code, "level", m.Level, "x", m.X, "y", m.Y, "hp", m.Hp, "hp_max", m.Hp, "mp", m.Sp, "sp", m.Sp)))))));

		static void ExpeditionStart(Ctx c)
		{
			List<uint> ids = c.Ids("hero");
			if (ids.Count == 0 || ids.Any(id => c.A.Heroes.All(h => h.Id != id)))
			{
				c.Fail("invalid_hero");
				return;
			}
			c.A.ExpHeroes = ids;
			c.A.ExpHp.Clear();
			c.A.ExpLastStage = 0;
			c.A.ExpLevel = Math.Max(1, c.A.Level / 5);
			c.Add(Expedition("expedition_start", c.A));
		}

		// The next stage only, with members still standing.
		static void ExpeditionBattleStart(Ctx c)
		{
			Team t = ReadTeam(c.In.Element("team"));
			int stage = c.I("stage");
			if (stage != c.A.ExpLastStage + 1 || stage > kStages)
				c.Fail("invalid_stage");
			else if (t.Heroes.Count == 0 || t.Heroes.Any(d => !c.A.ExpHeroes.Contains(d.Id)) || t.Heroes.All(d => c.A.ExpHp.GetValueOrDefault(d.Id, 1) <= 0))
				c.Fail("invalid_team");
			else
			{
				c.A.ExpTeam = t.Heroes.Select(d => d.Id).ToList();
				c.Add(BattleStart(TeamSide("left", c.A, t, h => ExpHp(c.A, h)), MonsterSide(c.A.ExpLevel * 3 + stage * 2, 2)));
			}
		}

		static void ExpeditionBattleEnd(Ctx c)
		{
			int stage = c.I("stage");
			if (stage != c.A.ExpLastStage + 1)
			{
				c.Fail("invalid_stage");
				return;
			}
			var (win, end) = Outcome(c);
			List<Hero> heroes = c.A.Heroes.Where(h => c.A.ExpTeam.Contains(h.Id)).ToList();
			foreach (Hero h in heroes)
				c.A.ExpHp[h.Id] = win ? Math.Max(1, EndHp(end, h, true)) : 0;
			if (win)
				c.A.ExpLastStage = stage;
			c.Add(BattleEnd(c, win, heroes, 30 * stage, 10 * stage, h => ExpHeroNode(c.A, h)), X("expedition_battle_end", "stage", stage, "last_clear_stage", c.A.ExpLastStage));
		}

		// A cleared stage's prize: 20 gold a stage, once.
		static void ExpeditionPrize(Ctx c)
		{
			int stage = c.I("stage");
			if (stage < 1 || stage > c.A.ExpLastStage)
				c.Fail("not_cleared");
			else if (c.A.ExpPrizes.Contains(stage))
				c.Fail("already_acquired");
			else
			{
				c.A.ExpPrizes.Add(stage);
				c.A.Gold += 20 * stage;
				c.Add(X("expedition_prize_acquire", "stage", stage, PrizeNode(new Prize { Code = 1, Count = 20 * stage })));
			}
		}
	}
}
