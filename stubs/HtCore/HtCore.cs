// Stands in for HtCore, the game's native battle core library: a plain turn-based battle
// computed from the XML its callers pass, with no fixed answers.
//
// IN  InitBattle init doc (BtUtil.MakeBattleInitDoc; any root, found by .//init_stat):
//   <init_stat user_side="left"> <team side="left|right"> <hero iid code level class hp hp_max
//     sp sp_max (class 1,2) | mp mp_max (class 3,4) phy_atk phy_def mag_atk mag_def spr_atk spr_def
//     spd x y skill_code skill_cost/> </team> <walls>..</walls> </init_stat>
//   optional <leader_skill ../> (copied out) and .//battle_sequence total_cnt idx.
//   class 1,2 fight with phy_*, 3 with mag_*, 4 heals with spr_atk (no class: 3 if only mp is given,
//   else 1); missing stats come from level; x 0-6, y 0-2 (default: left x 2..0, right x 4..6).
//   skill doc (db_skill_htcore): res/table/row skill_code step target; a class 4 skill heals one
//   ally when its step 0 target is "team front:1", "team !player front:1" or "team most_damaged",
//   else every ally. Other skills hit one foe for double damage; skill 0 of class 3,4 restores mp.
//   previous result (a GetBattleResult doc): user-side heroes keep its hp, sp, mp.
// OUT status: <battle_status battle_order> <init_stat user_side><team side><hero iid code level
//   hp hp_max sp sp_max|mp mp_max x y/></team><walls/></init_stat> leader_skill* <turn_list> (the
//   same battle played through by the core's own choices) </battle_status>
// PrepareTurn (manual only): <prepared_turn turn_count> <action_order iid_list/> <actor iid sp|mp>
//   <action skill_code [is_mp_recovery]> <targets actor_x actor_y><target iid/></targets>* </action>*
// ProcessTurn in: <user_selection turn_count><actor iid><action skill_code><targets ..><target iid/>
//   out: <turn_result><turn_list><turn count><action_order iid_list/> <action iid skill_code sp|mp>
//   <target step="0" range><hero iid damage|heal hp/></target></action></turn></turn_list></turn_result>
// GetBattleResult: <battle battle_order turn_count><fin_stat><winner team/><team side><hero iid code
//   hp hp_max sp|mp/></team>*</fin_stat><turn_list>turns so far</turn_list></battle>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

public static class HtCore
{
	const int kMaxTurn = 200, kSpCost = 100, kSpGain = 25;
	static readonly string[] kSingleHeal = { "team front:1", "team !player front:1", "team most_damaged" };

	class Hero
	{
		public string Iid, Side;
		public int Code, Level, Cls, Hp, HpMax, Sp, SpMax, Atk, Def, Spd, X, Y, Skill, Cost;
		public double Next;
		public bool Mp => Cls >= 3;
		public bool Alive => Hp > 0;
	}

	class Battle
	{
		public List<Hero> Heroes = new List<Hero>();
		public string UserSide;
		public int Order, Turn;
		public XElement Status, TurnList = new XElement("turn_list");
		public Dictionary<int, string> SkillTarget = new Dictionary<int, string>();
		public bool Over => Turn >= kMaxTurn || !Heroes.Any(h => h.Alive && h.Side == "left") || !Heroes.Any(h => h.Alive && h.Side == "right");
	}

	static Battle _b;

	public static int GetVersion() { return 1; }

	static int I(XElement e, string n, int def = 0)
	{
		XAttribute a = e?.Attribute(n);
		return a != null && int.TryParse(a.Value, out int v) ? v : def;
	}

	static XDocument Doc(StringBuilder sb) { return sb == null || sb.Length == 0 ? null : XDocument.Parse(sb.ToString()); }

	static Battle Build(XDocument init, XDocument prev, XDocument skills)
	{
		XElement stat = init.Descendants("init_stat").FirstOrDefault();
		if (stat == null) return null;
		Battle b = new Battle { UserSide = (string)stat.Attribute("user_side") ?? "left" };
		XElement prevRoot = prev?.Root;
		b.Order = prevRoot != null ? I(prevRoot, "battle_order") + 1 : I(init.Descendants("battle_sequence").FirstOrDefault(), "idx");
		if (skills != null)
			foreach (XElement r in skills.Descendants("row").Where(r => (string)r.Attribute("step") == "0"))
				b.SkillTarget[I(r, "skill_code")] = (string)r.Attribute("target") ?? "";
		foreach (XElement team in stat.Elements("team"))
		{
			string side = (string)team.Attribute("side");
			int i = 0;
			foreach (XElement e in team.Elements("hero"))
			{
				Hero h = new Hero { Iid = (string)e.Attribute("iid"), Side = side, Code = I(e, "code"), Level = Math.Max(1, I(e, "level", 1)), Cls = I(e, "class", e.Attribute("sp") == null && e.Attribute("mp") != null ? 3 : 1) };
				string p = h.Cls == 3 ? "mag" : h.Cls == 4 ? "spr" : "phy";
				h.HpMax = I(e, "hp_max", 50 + 10 * h.Level);
				h.Hp = I(e, "hp", h.HpMax);
				h.Sp = I(e, h.Mp ? "mp" : "sp");
				h.SpMax = I(e, h.Mp ? "mp_max" : "sp_max", 100);
				h.Atk = I(e, p + "_atk", 10 + 2 * h.Level);
				h.Def = I(e, p + "_def", 5 + h.Level);
				h.Spd = Math.Max(1, I(e, "spd", 10));
				h.X = I(e, "x", side == "left" ? 2 - i / 3 : 4 + i / 3);
				h.Y = I(e, "y", i % 3);
				h.Skill = I(e, "skill_code");
				h.Cost = h.Mp ? I(e, "skill_cost", 30) : kSpCost;
				XElement old = prevRoot?.Element("fin_stat")?.Descendants("hero").FirstOrDefault(o => (string)o.Attribute("iid") == h.Iid);
				if (old != null && side == b.UserSide)
				{
					h.Hp = I(old, "hp", h.Hp);
					h.Sp = I(old, h.Mp ? "mp" : "sp", h.Sp);
				}
				h.Next = 100.0 / h.Spd;
				b.Heroes.Add(h);
				i++;
			}
		}
		if (!b.Heroes.Any(h => h.Side == "left") || !b.Heroes.Any(h => h.Side == "right")) return null;
		b.Status = new XElement("init_stat", new XAttribute("user_side", b.UserSide),
			b.Heroes.GroupBy(h => h.Side).Select(g => new XElement("team", new XAttribute("side", g.Key), g.Select(h => HeroEl(h, true)))),
			stat.Element("walls"));
		return b;
	}

	static XElement HeroEl(Hero h, bool full)
	{
		XElement e = new XElement("hero", new XAttribute("iid", h.Iid), new XAttribute("code", h.Code));
		if (full) e.Add(new XAttribute("level", h.Level));
		e.Add(new XAttribute("hp", h.Hp), new XAttribute("hp_max", h.HpMax), new XAttribute(h.Mp ? "mp" : "sp", h.Sp));
		if (full) e.Add(new XAttribute(h.Mp ? "mp_max" : "sp_max", h.SpMax), new XAttribute("x", h.X), new XAttribute("y", h.Y));
		return e;
	}

	public static int InitBattle(StringBuilder initBattleDoc, StringBuilder previousBattleResult, StringBuilder skillEffectDoc, int atkDir, int isUnitTest, StringBuilder resultBattleStatus, StringBuilder resultBattleLog)
	{
		XDocument init = Doc(initBattleDoc), prev = Doc(previousBattleResult), skills = Doc(skillEffectDoc);
		_b = init == null ? null : Build(init, prev, skills);
		if (_b == null) return -1;
		Battle sim = Build(init, prev, skills);
		while (!sim.Over) Process(sim, null);
		XElement status = new XElement("battle_status", new XAttribute("battle_order", _b.Order), _b.Status, init.Root.Elements("leader_skill"), sim.TurnList);
		resultBattleStatus?.Append(status.ToString(SaveOptions.DisableFormatting));
		resultBattleLog?.Append(string.Format("battle {0}: {1} heroes, {2} turns played through\n", _b.Order, _b.Heroes.Count, sim.Turn));
		return _b.Order;
	}

	static List<Hero> Alive(Battle b, string side) { return b.Heroes.Where(h => h.Alive && h.Side == side).ToList(); }

	static string Foe(string side) { return side == "left" ? "right" : "left"; }

	static Hero Actor(Battle b) { return b.Heroes.Where(h => h.Alive).OrderBy(h => h.Next).ThenBy(h => h.Side != "left").ThenBy(h => h.Iid).First(); }

	// The next seven actors by their action times, repeats included.
	static XElement ActionOrder(Battle b)
	{
		Dictionary<Hero, double> t = b.Heroes.Where(h => h.Alive).ToDictionary(h => h, h => h.Next);
		List<string> ids = new List<string>();
		while (ids.Count < 7 && t.Count > 0)
		{
			Hero h = t.OrderBy(kv => kv.Value).ThenBy(kv => kv.Key.Side != "left").ThenBy(kv => kv.Key.Iid).First().Key;
			ids.Add(h.Iid);
			t[h] += 100.0 / h.Spd;
		}
		return new XElement("action_order", new XAttribute("iid_list", string.Join(",", ids)));
	}

	static bool IsHeal(Hero h) { return h.Cls == 4; }

	static bool SingleHeal(Battle b, int skill) { return b.SkillTarget.TryGetValue(skill, out string t) && kSingleHeal.Contains(t); }

	static bool CanSkill(Hero h) { return h.Skill != 0 && h.Sp >= h.Cost; }

	// Foes nearest first for attacks, allies by their hp ratio for heals.
	static List<Hero> Targets(Battle b, Hero a, bool heal)
	{
		return heal ? Alive(b, a.Side).OrderBy(h => (double)h.Hp / h.HpMax).ThenBy(h => h.Iid).ToList()
			: Alive(b, Foe(a.Side)).OrderBy(h => Math.Abs(h.X - a.X)).ThenBy(h => h.Y).ThenBy(h => h.Iid).ToList();
	}

	public static int PrepareTurn(int isManual, StringBuilder outPrepareTurnResult)
	{
		if (_b == null || _b.Over) return -1;
		if (isManual == 0) return _b.Turn;
		Hero a = Actor(_b);
		XElement actor = new XElement("actor", new XAttribute("iid", a.Iid), new XAttribute(a.Mp ? "mp" : "sp", a.Sp));
		Func<Hero, XElement> one = t => new XElement("targets", new XAttribute("actor_x", a.X), new XAttribute("actor_y", a.Y), t == null ? null : new XElement("target", new XAttribute("iid", t.Iid)));
		if (!a.Mp)
		{
			if (CanSkill(a)) actor.Add(new XElement("action", new XAttribute("skill_code", a.Skill), Targets(_b, a, false).Select(one)));
			actor.Add(new XElement("action", new XAttribute("skill_code", 0), Targets(_b, a, false).Select(one)));
		}
		else
		{
			actor.Add(new XElement("action", new XAttribute("skill_code", 0), new XAttribute("is_mp_recovery", a.Sp < a.SpMax ? 1 : 0), one(null)));
			if (CanSkill(a))
			{
				bool heal = IsHeal(a);
				List<Hero> ts = Targets(_b, a, heal);
				actor.Add(heal && !SingleHeal(_b, a.Skill)
					? new XElement("action", new XAttribute("skill_code", a.Skill), new XElement("targets", new XAttribute("actor_x", a.X), new XAttribute("actor_y", a.Y), ts.Select(t => new XElement("target", new XAttribute("iid", t.Iid)))))
					: new XElement("action", new XAttribute("skill_code", a.Skill), ts.Select(one)));
			}
		}
		outPrepareTurnResult.Append(new XElement("prepared_turn", new XAttribute("turn_count", _b.Turn), ActionOrder(_b), actor).ToString(SaveOptions.DisableFormatting));
		return _b.Turn;
	}

	public static int ProcessTurn(StringBuilder userSelectionResult, StringBuilder outPreparedTurnResult)
	{
		if (_b == null || _b.Over) return -1;
		XElement turn = Process(_b, Doc(userSelectionResult)?.Root);
		outPreparedTurnResult.Append(new XElement("turn_result", new XElement("turn_list", turn)).ToString(SaveOptions.DisableFormatting));
		return I(turn, "count");
	}

	// Plays the actor's turn: the user's choice when it is a valid one, else the core's own.
	static XElement Process(Battle b, XElement sel)
	{
		Hero a = Actor(b);
		bool heal = IsHeal(a);
		List<Hero> cands = Targets(b, a, heal);
		XElement selAction = sel?.Element("actor")?.Element("action");
		int skill;
		Hero target = null;
		if (selAction != null && (string)sel.Element("actor").Attribute("iid") == a.Iid)
		{
			skill = I(selAction, "skill_code");
			if (skill != 0 && (skill != a.Skill || !CanSkill(a))) skill = 0;
			string tid = (string)selAction.Descendants("target").FirstOrDefault()?.Attribute("iid");
			target = cands.FirstOrDefault(h => h.Iid == tid);
		}
		else if (!a.Mp) skill = CanSkill(a) ? a.Skill : 0;
		else skill = CanSkill(a) && (!heal || cands.Any(h => h.Hp < h.HpMax)) ? a.Skill : 0;

		XElement act = new XElement("action", new XAttribute("iid", a.Iid), new XAttribute("skill_code", skill));
		List<Hero> hits = new List<Hero>();
		if (!a.Mp || skill != 0)
			hits = heal && !SingleHeal(b, skill) ? cands : new List<Hero> { target ?? (heal ? cands[0] : cands.OrderBy(h => h.Hp).First()) };
		if (a.Mp)
			a.Sp = skill != 0 ? a.Sp - a.Cost : Math.Min(a.SpMax, a.Sp + Math.Max(1, a.SpMax / 4));
		else
			a.Sp = skill != 0 ? Math.Max(0, a.Sp - kSpCost) : Math.Min(a.SpMax, a.Sp + kSpGain);
		act.Add(new XAttribute(a.Mp ? "mp" : "sp", a.Sp));
		if (hits.Count > 0)
		{
			XElement tn = new XElement("target", new XAttribute("step", 0), new XAttribute("range", hits.Aggregate(0, (r, h) => r | 1 << (h.Y * 7 + h.X))));
			foreach (Hero t in hits)
			{
				XElement he = new XElement("hero", new XAttribute("iid", t.Iid));
				if (heal)
				{
					int v = Math.Min(t.HpMax - t.Hp, Math.Max(1, a.Atk));
					t.Hp += v;
					he.Add(new XAttribute("heal", v));
				}
				else
				{
					int v = Math.Max(1, a.Atk * a.Atk / (a.Atk + t.Def)) * (skill != 0 ? 2 : 1);
					v = Math.Min(v, t.Hp);
					t.Hp -= v;
					he.Add(new XAttribute("damage", v));
				}
				he.Add(new XAttribute("hp", t.Hp));
				tn.Add(he);
			}
			act.Add(tn);
		}
		a.Next += 100.0 / a.Spd;
		XElement turn = new XElement("turn", new XAttribute("count", b.Turn++), ActionOrder(b), act);
		b.TurnList.Add(turn);
		return turn;
	}

	static string Winner(Battle b)
	{
		bool l = Alive(b, "left").Count > 0, r = Alive(b, "right").Count > 0;
		if (l != r) return l ? "left" : "right";
		Func<string, double> rate = s => b.Heroes.Where(h => h.Side == s).Sum(h => (double)h.Hp / h.HpMax);
		return rate("left") > rate("right") ? "left" : "right";
	}

	public static void GetBattleResult(StringBuilder outResult)
	{
		if (_b == null) return;
		XElement fin = new XElement("fin_stat", new XElement("winner", new XAttribute("team", _b.Over ? Winner(_b) : Foe(_b.UserSide))),
			_b.Heroes.GroupBy(h => h.Side).Select(g => new XElement("team", new XAttribute("side", g.Key), g.Select(h => HeroEl(h, false)))));
		outResult.Append(new XElement("battle", new XAttribute("battle_order", _b.Order), new XAttribute("turn_count", _b.Turn), fin, new XElement(_b.TurnList)).ToString(SaveOptions.DisableFormatting));
	}

	public static void ClearBattle() { _b = null; }

	// 1 when the user's side won the previous battle and the sequence has a battle after it.
	public static int IsNextBattleAvailable(StringBuilder initBattleDoc, StringBuilder previousBattleResult)
	{
		XDocument init = Doc(initBattleDoc), prev = Doc(previousBattleResult);
		if (init == null || prev == null) return 0;
		string userSide = (string)init.Descendants("init_stat").FirstOrDefault()?.Attribute("user_side") ?? "left";
		string winner = (string)prev.Descendants("winner").FirstOrDefault()?.Attribute("team");
		return winner == userSide && I(prev.Root, "battle_order") + 1 < I(init.Descendants("battle_sequence").FirstOrDefault(), "total_cnt") ? 1 : 0;
	}

	public static long EvalItemPrice(int itemLevel, int itemGrade) { return 10L * Math.Max(1, itemLevel) * (Math.Max(0, itemGrade) + 1); }

	public static int Eval_exp_cherry_for_delete(int level) { return Math.Max(1, level / 2); }
}
