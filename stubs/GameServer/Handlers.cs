// Stand-in for the game's server: one handler a call, each reading its input element and the kept
// state, changing the state and adding the reply nodes that the client's ProcessOutput reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		public static State S;
		public static readonly Dictionary<string, Tuple<string, Action<Ctx>>> Table = new Dictionary<string, Tuple<string, Action<Ctx>>>();

		const int kFoodMax = 100, kFoodInterval = 300, kFoodBuyInterval = 3600, kFpMax = 100, kFriendMax = 30, kPvpMax = 5, kPvpInterval = 1800;

		// name: the php name answered by fn; outType null: "<name>_output".
		static void R(string name, string outType, Action<Ctx> fn) => Table[name] = Tuple.Create(outType ?? name + "_output", fn);

		static Handlers()
		{
			R("member_login", null, MemberLogin);
			R("member_signup", null, MemberSignup);
			R("member_platform_change", null, PlatformChange);
			R("username_register", null, UsernameRegister);
			R("symbol_select", null, c => { if (c.I("index", -1) < 0) c.Fail("invalid_symbol"); else c.A.Symbol = c.I("index"); });
			R("camp_initialize", null, CampInitialize);
			R("purchase_check", null, c => c.Add(X("purchase_check", "product_id", "")));
			R("tutorial_info", null, c => c.Add(X("tutorial", "state", c.A.Tutorial)));
			R("server_time_info", null, c => c.Add(X("server_time_info", "time", Tables.Now)));
			R("secure_type_report", null, c => { });
			R("client_step_report", null, c => { });
			R("event_notice_info", null, c => { });
			R("event_bonus_info", null, c => c.Add(X("event_bonus_info", S.Events.Select(e => X("event", "silver_rate", e[0], "exp_rate", e[1], "start_time", e[2], "end_time", e[3])))));
			R("event_prize_acquire", null, EventPrizeAcquire);
			R("item_list", null, ItemList);
			R("item_sell", null, ItemSell);
			R("item_melt", null, ItemMelt);
			R("item_upgrade", null, ItemUpgrade);
			R("item_polish", null, ItemPolish);
			R("item_stock_buy", "item_stock_output", StockBuy);
			R("card_sell", null, CardSell);
			R("food_buy", null, FoodBuy);
			R("silver_buy", null, c => { if (Pay(c, "gold", c.I("gold", 10))) c.A.Silver += c.I("gold", 10) * 100; });
			R("marker_buy", null, c => { int n = c.I("count", 1); if (Pay(c, "gold", 10 * n)) c.Add(X("marker_buy", "count", c.A.Markers += n)); });
			R("scoch_stone_buy", null, c => { int n = c.I("count", 1); if (Pay(c, "gold", 20 * n)) c.A.Stone += n; });
			foreach (string p in new[] { "gold_buy", "daily_gold_buy", "limited_sale_buy" })
			{
				// The store receipt can't be checked here (the billing stand-in never pays): a purchase
				// opens, but its confirming steps are refused and nothing is granted.
				R(p + "_step1", null, c => c.Add(X(p, "product_id", c.S("product_id"))));
				R(p + "_step2", null, c => c.Fail("not_available"));
				R(p + "_step3", null, c => c.Fail("not_available"));
			}
			R("hero_update", null, HeroUpdate);
			R("hero_develop_exp", null, HeroDevelopExp);
			R("hero_equip", null, HeroEquip);
			R("hero_unequip", null, HeroUnequip);
			R("hero_delete", null, HeroDelete);
			R("heropic2_list", "heropic_list_output", c => c.Add(X("heropic_list", c.A.Pics.Select(PicNode))));
			R("heropic2_consume", null, HeroPicConsume);
			R("heropic2_use", null, HeroPicUse);
			R("herobook_info", null, HeroBookInfo);
			R("herobook_page_prize", null, HeroBookPrize);
			R("team_info", null, TeamInfo);
			R("friend2_list", "friend_list_output", c => c.Add(X("friend_list", "max", kFriendMax, Users(c.A.Friends).Select(b => FriendNode(b, c.A)))));
			R("friend2_find", "friend_find_output", FriendFind);
			R("friend2_request", "friend_request_output", FriendRequest);
			R("friend2_request_list", "friend_request_list_output", c => c.Add(X("friend_request_list", Users(c.A.Requests).Select(b => FriendNode(b, null)))));
			R("friend_accept", null, FriendAccept);
			R("friend2_deny", "friend_deny_output", FriendDeny);
			R("friend2_break", "friend_break_output", FriendBreak);
			R("friend2_point_give", "friend_point_give_output", FriendPointGive);
			R("friend2_point_take", "friend_point_take_output", FriendPointTake);
			R("friend2_recommend_list", "friend_recommend_list_output", c => c.Add(X("friend_recommend_list", S.Accounts.Where(b => b != c.A && b.Sid.Length > 0 && !c.A.Friends.Contains(b.Nid) && !b.Requests.Contains(c.A.Nid)).Take(10).Select(b => FriendNode(b, null)))));
			R("friend_team", null, FriendTeam);
			R("external_friend_invite", null, ExternalFriendInvite);
			R("message_list", null, MessageList);
			R("message_acquire", null, MessageAcquire);
			R("event_attendance_check", null, AttendanceCheck);
			R("map_info", null, c => c.Add(X("map_info", c.A.Maps.Select(kv => MapHistory(kv.Key, kv.Value)))));
			RegisterBattles();
		}

		public static XElement X(string name, params object[] a)
		{
			XElement e = new XElement(name);
			for (int i = 0; i < a.Length; ++i)
			{
				if (a[i] is string s && i + 1 < a.Length && !(a[i + 1] is XObject) && !(a[i + 1] is IEnumerable<XElement>))
					e.SetAttributeValue(s, a[++i]);
				else
					e.Add(a[i]);
			}
			return e;
		}

		// ---- shared nodes --------------------------------------------------------------------

		public static XElement UserNode(Account a) => X("user", "nid", a.Nid, "sid", a.Sid, "level", a.Level, "gold", a.Gold, "silver", a.Silver,
			"food", a.Food, "food_max", kFoodMax, "food_update_time", a.FoodTime, "food_update_interval", kFoodInterval, "scoch_stone", a.Stone, "symbol", a.Symbol,
			new XElement("cherry", State.Cherries.Select(k => new XAttribute(k, a.Cherry.GetValueOrDefault(k)))),
			X("food_buy", "last_time", a.FoodBuyTime, "interval", kFoodBuyInterval),
			X("friend_point", "cur", a.FriendPoint, "max", kFpMax));

		public static XElement HeroNode(Hero h) => X("hero", "id", h.Id, "code", h.Code, "level", h.Level, "exp", h.Exp, "next_exp", Tables.NextExp(h.Level), "get_exp", h.GetExp,
			"grade_exp", h.GradeExp, "next_grade_exp", 100, "hp", h.Hp, "hp_max", Tables.HpMax(h), "mp", h.Mp, "sp", h.Sp, "dispatch_slot_id", 0, "irregular", 0,
			X("cherry_bonus", "str", h.Str, "spd", h.Spd, "spr", h.Spr, "int", h.Int, "vit", h.Vit));

		// node: how a hero is written (HeroNode if not given).
		public static XElement HeroList(IEnumerable<Hero> heroes, Func<Hero, XElement> node = null) => X("herolist", heroes.Distinct().Select(node ?? HeroNode));

		static XElement ItemNode(Item i) => X("item", "id", i.Id, "code", i.Code, "level", i.Level, "hero_id", i.HeroId, "part", i.Part, "lock", i.Lock ? 1 : 0,
			i.Polish.Select(p => X("polish", "type", p[0], "value", p[1], "grade", p[2])));

		static XElement ItemList(IEnumerable<Item> items) => X("itemlist", items.Select(ItemNode));

		static XElement CardList(Account a, IEnumerable<uint> codes) => X("cardlist", codes.Distinct().Select(k => X("card", "code", k, "count", a.Cards.GetValueOrDefault(k))));

		// A team of a's (its heroes are a's: a hero in a team can't be released).
		static XElement TeamNode(Account a, Team t) => X("team", "id", t.Id, "leader_hero_id", t.Leader,
			t.Heroes.Select(d => X("hero", "id", d.Id, "code", a.Heroes.First(h => h.Id == d.Id).Code, "x", d.X, "y", d.Y)));

		static XElement Teams(Account a) => X("teams", a.Teams.Select(t => TeamNode(a, t)));

		// <team id leader_hero_id><hero id x y/>..</team>; none: an empty team 0.
		static Team ReadTeam(XElement te)
		{
			Team t = new Team { Id = (uint?)te?.Attribute("id") ?? 0, Leader = (uint?)te?.Attribute("leader_hero_id") ?? 0 };
			foreach (XElement he in te?.Elements("hero") ?? Enumerable.Empty<XElement>())
				t.Heroes.Add(new TeamHero { Id = (uint?)he.Attribute("id") ?? 0, X = (int?)he.Attribute("x") ?? 0, Y = (int?)he.Attribute("y") ?? 0 });
			return t;
		}

		static XElement PicNode(Pic p) => X("pic", "id", p.Id, "hero_code", p.Code);

		static XElement PrizeNode(Prize p) => X("prize", "code", p.Code, "count", p.Count, "param1", p.Param1);

		static XElement MsgNode(Message m) => X("message", "id", m.Id, "expired_date", m.Expire, X("title", "code", m.Title, "param1", m.P1, "param2", m.P2), PrizeNode(m.Prize));

		static IEnumerable<Account> Users(IEnumerable<string> nids) => nids.Select(S.ByNid).Where(b => b != null).ToList();

		static Hero MyHero(Ctx c, string attr) => c.A.Heroes.FirstOrDefault(h => h.Id == c.U(attr));

		static Item MyItem(Ctx c, uint id) => c.A.Items.FirstOrDefault(i => i.Id == id);

		// Takes the price in gold, silver or friend points; too little gives not_enough_<what>.
		static bool Pay(Ctx c, string what, int price)
		{
			Account a = c.A;
			int have = what == "gold" ? a.Gold : what == "silver" ? a.Silver : what == "food" ? a.Food : a.FriendPoint;
			if (price <= 0)
				return c.Fail("invalid_" + what);
			if (have < price)
				return c.Fail("not_enough_" + what);
			if (what == "gold") a.Gold -= price;
			else if (what == "silver") a.Silver -= price;
			else if (what == "food") a.Food -= price;
			else a.FriendPoint -= price;
			return true;
		}

		// Food and PvP life come back one a fixed interval up to their max.
		public static void Regen(Account a)
		{
			long now = Tables.Now;
			Refill(ref a.Food, ref a.FoodTime, kFoodMax, kFoodInterval, now);
			Refill(ref a.PvpTicket, ref a.PvpTime, kPvpMax, kPvpInterval, now);
		}

		// One a whole interval since time, up to max; at max the time is now (the next interval starts there).
		static void Refill(ref int have, ref long time, int max, int interval, long now)
		{
			if (have >= max)
				time = now;
			else
			{
				int n = (int)((now - time) / interval);
				have = Math.Min(max, have + n);
				time = have >= max ? now : time + n * interval;
			}
		}

		// Gives a prize (CommonPrize codes); the heroes, items and cards it adds go in the lists.
		static void Grant(Account a, Prize p, List<Hero> heroes, List<Item> items, List<uint> cards)
		{
			switch (p.Code)
			{
			case 1: a.Gold += p.Count; break;
			case 2: a.Silver += p.Count; break;
			case 3: a.Food += p.Count; break;
			case 4: a.FriendPoint = Math.Min(kFpMax, a.FriendPoint + p.Count); break;
			case 5: a.Stone += p.Count; break;
			case 6: string k = State.Cherries[Math.Clamp(p.Param1, 0, State.Cherries.Length - 1)]; a.Cherry[k] = a.Cherry.GetValueOrDefault(k) + p.Count; break;
			case 7: a.Cards[(uint)p.Param1] = a.Cards.GetValueOrDefault((uint)p.Param1) + p.Count; cards.Add((uint)p.Param1); break;
			case 201: for (int n = 0; n < Math.Max(1, p.Count); ++n) S.AddPic(a, (uint)p.Param1); break;
			case 301: for (int n = 0; n < Math.Max(1, p.Count); ++n) items.Add(S.AddItem(a, (uint)p.Param1)); break;
			case 348: heroes.Add(S.AddHero(a, (uint)p.Param1)); break;
			}
		}

		static void GrantAll(Ctx c, IEnumerable<Prize> prizes)
		{
			List<Hero> heroes = new List<Hero>();
			List<Item> items = new List<Item>();
			List<uint> cards = new List<uint>();
			foreach (Prize p in prizes)
				Grant(c.A, p, heroes, items, cards);
			if (heroes.Count > 0) c.Add(HeroList(heroes));
			if (items.Count > 0) c.Add(ItemList(items));
			if (cards.Count > 0) c.Add(CardList(c.A, cards));
		}

		// ---- member ----------------------------------------------------------------------------

		// By account and password hash (test login), stored platform login data, or Hive vid.
		static void MemberLogin(Ctx c)
		{
			Account a;
			if (c.S("account").Length > 0)
				a = S.Accounts.FirstOrDefault(x => x.Name == c.S("account") && x.Pwd.Length > 0 && x.Pwd == c.S("pwd"));
			else if (c.S("vid").Length > 0)
			{
				// The Hive sign-in vouches for the vid with its session token; a new vid is a new member.
				a = c.S("session_token").Length == 0 ? null : S.Accounts.FirstOrDefault(x => x.Platform == "hive" && x.MemberId == c.S("vid"));
				if (a == null && c.S("session_token").Length > 0)
				{
					a = S.NewAccount();
					a.Platform = "hive";
					a.MemberId = c.S("vid");
				}
			}
			else
				a = S.Accounts.FirstOrDefault(x => x.Platform == c.S("platform") && x.MemberId.Length > 0 && x.MemberId == c.S("id") && x.Secure == c.S("secure"));
			if (a == null)
			{
				c.Fail("verify_fail");
				return;
			}
			a.Token = State.RandomHex(32);
			a.LastLogin = Tables.Now;
			c.A = a;
			Regen(a);
			c.Add(X("member_login", "token", a.Token));
		}

		// Platform 1 is a guest (a new 128-character id), 2 Facebook and 3 Google (by platform token
		// or id); a member already known answers duplicated with its login data.
		static void MemberSignup(Ctx c)
		{
			string p = c.S("platform"), id = c.S("id"), token = c.S("token");
			Account a = null;
			if (p == "2" || p == "3")
			{
				if (token.Length == 0)
				{
					c.Fail("invalid_token");
					return;
				}
				a = S.Accounts.FirstOrDefault(x => x.Platform == p && (id.Length > 0 && x.MemberId == id || x.PlatformToken == token));
				if (a != null)
				{
					c.Result = "duplicated";
					if (id.Length > 0) a.MemberId = id;
				}
			}
			else if (p != "1")
			{
				c.Fail("invalid_platform");
				return;
			}
			if (a == null)
			{
				a = S.NewAccount();
				a.Platform = p;
				a.MemberId = p == "1" ? State.RandomHex(128) : id.Length > 0 ? id : token;
				a.Secure = State.RandomHex(64);
			}
			if (p != "1") a.PlatformToken = token;
			c.Add(X("member_signup", "platform", a.Platform, "id", a.MemberId, "secure", a.Secure));
		}

		static void PlatformChange(Ctx c)
		{
			string p = c.S("platform"), token = c.S("token");
			if (p != "2" && p != "3" || token.Length == 0)
			{
				c.Fail("invalid_token");
				return;
			}
			if (S.Accounts.Any(x => x != c.A && x.Platform == p && x.PlatformToken == token))
			{
				c.Fail("duplicated");
				return;
			}
			c.A.Platform = p;
			c.A.MemberId = c.A.PlatformToken = token;
			c.A.Secure = State.RandomHex(64);
			c.Add(X("member_platform_change", "platform", p, "id", c.A.MemberId, "secure", c.A.Secure));
		}

		static void UsernameRegister(Ctx c)
		{
			string name = c.S("username").Trim();
			if (c.A.Sid.Length > 0)
				c.Fail("already_registered");
			else if (name.Length == 0)
				c.Fail("invalid_username");
			else if (S.Accounts.Any(x => string.Equals(x.Sid, name, StringComparison.OrdinalIgnoreCase)))
				c.Fail("duplicated");
			else
				c.A.Sid = name;
		}

		static void CampInitialize(Ctx c)
		{
			c.Add(HeroList(c.A.Heroes), Teams(c.A), X("dispatch_list"));
			if (S.SaleStart <= Tables.Now && Tables.Now < S.SaleEnd)
				c.Add(X("limited_sale", "start_date", S.SaleStart, "end_date", S.SaleEnd, "cur_purchase_count", c.A.SaleCount,
					X("packages", S.SalePackages.Select(kv => X("package", "id", kv.Key, X("prizes", kv.Value.Select(PrizeNode)))))));
		}

		static void EventPrizeAcquire(Ctx c)
		{
			int id = c.I("event_id");
			if (c.A.EventPrizes.Contains(id))
				c.Result = "already_acquired";
			else
			{
				c.A.EventPrizes.Add(id);
				GrantAll(c, new[] { new Prize { Code = 1, Count = 10 } });
			}
			c.Add(X("event_prize_acquire", "event_id", id));
		}

		// ---- items and cards -------------------------------------------------------------------

		static void ItemList(Ctx c)
		{
			if (c.S("equip", "1") == "1")
				c.Add(X("itemlist", "stock_slot", c.A.StockSlot, c.A.Items.Select(ItemNode)),
					X("item_stocks", Enumerable.Range(1, 8).Select(n => X("item_stock", "number", n, "gold", Tables.StockGold(n)))));
			if (c.S("card", "1") == "1")
				c.Add(CardList(c.A, c.A.Cards.Keys));
		}

		static List<Item> PickItems(Ctx c)
		{
			List<uint> ids = c.Ids("item");
			if (c.U("id") > 0) ids.Add(c.U("id"));
			List<Item> items = ids.Select(id => MyItem(c, id)).ToList();
			if (ids.Count == 0 || items.Any(i => i == null))
				c.Fail("invalid_item");
			else if (items.Any(i => i.HeroId != 0 || i.Lock))
				c.Fail("item_in_use");
			else
				return items;
			return null;
		}

		// The picked items leave for what gain gives for each; the reply node lists their ids.
		static void TakeItems(Ctx c, string reply, Action<Item> gain)
		{
			List<Item> items = PickItems(c);
			if (items == null) return;
			foreach (Item i in items)
			{
				gain(i);
				c.A.Items.Remove(i);
			}
			c.Add(X(reply, items.Select(i => X("item", "id", i.Id))));
		}

		static void ItemSell(Ctx c) => TakeItems(c, "item_sell", i => c.A.Silver += Tables.ItemPrice(i.Code));

		// Extraction breaks the items into scoch stones, one for each grade step.
		static void ItemMelt(Ctx c) => TakeItems(c, "item_melt", i => c.A.Stone += 1 + Tables.Int("db_itemBase", i.Code, "grade"));

		// One level up for silver; the top level is the last one db_itemUpgrade holds (10 without it).
		static void ItemUpgrade(Ctx c)
		{
			Item i = MyItem(c, c.U("id"));
			if (i == null)
			{
				c.Fail("invalid_item");
				return;
			}
			var t = Tables.Get("db_itemUpgrade");
			bool top = t.Count > 0 ? !t.ContainsKey(i.Code + "_" + (i.Level + 1)) : i.Level >= 10;
			if (top)
				c.Fail("max_level");
			else if (Pay(c, "silver", 100 * (i.Level + 1)))
			{
				i.Level++;
				c.Add(ItemList(new[] { i }));
			}
		}

		static void ItemPolish(Ctx c)
		{
			Item i = MyItem(c, c.U("id"));
			if (i == null)
				c.Fail("invalid_item");
			else if (Pay(c, "silver", 200))
			{
				Random r = new Random();
				int grade = r.Next(1, 4);
				i.Polish = new List<int[]> { new[] { c.I("type", r.Next(1, 6)), grade * r.Next(1, 6), grade } };
				c.Add(ItemList(new[] { i }));
			}
		}

		// The gold sent must be the price of the next 5 slots.
		static void StockBuy(Ctx c)
		{
			int price = Tables.StockGold((c.A.StockSlot - 20) / 5 + 1);
			if (c.I("gold", -1) != price)
				c.Fail("invalid_gold");
			else if (Pay(c, "gold", price))
			{
				c.A.StockSlot += 5;
				c.Add(X("item_stock", "stock_slot", c.A.StockSlot));
			}
		}

		static void CardSell(Ctx c)
		{
			uint code = c.U("code");
			int n = c.I("count");
			if (n <= 0 || c.A.Cards.GetValueOrDefault(code) < n)
				c.Fail("not_enough_card");
			else
			{
				c.A.Cards[code] -= n;
				c.A.Silver += n * Tables.Int("db_tactical_card", code, "price", 50);
				c.Add(CardList(c.A, new[] { code }));
			}
		}

		// A full food refill: 10 gold, or 10 friend points once an interval (too early by the
		// server's clock is a time_mismatch).
		static void FoodBuy(Ctx c)
		{
			bool fpoint = c.In.Attribute("friend_point") != null;
			int price = fpoint ? c.I("friend_point", -1) : c.I("gold", -1);
			if (price != 10)
				c.Fail(fpoint ? "invalid_friend_point" : "invalid_gold");
			else if (fpoint && Tables.Now < c.A.FoodBuyTime + kFoodBuyInterval)
				c.Fail("time_mismatch");
			else if (Pay(c, fpoint ? "friend_point" : "gold", price))
			{
				c.A.Food = Math.Max(c.A.Food, kFoodMax);
				if (fpoint) c.A.FoodBuyTime = Tables.Now;
			}
		}

		// ---- heroes -----------------------------------------------------------------------------

		static bool UseCherry(Ctx c, string cherry)
		{
			if (!State.Cherries.Contains(cherry))
				return c.Fail("invalid_cherry");
			if (c.A.Cherry.GetValueOrDefault(cherry) <= 0)
				return c.Fail("not_enough_cherry");
			c.A.Cherry[cherry]--;
			return true;
		}

		static void HeroUpdate(Ctx c)
		{
			Hero h = MyHero(c, "id");
			string stat = c.S("stat");
			if (h == null)
				c.Fail("invalid_hero");
			else if (stat != "exp1" && stat != "exp2" && stat != "exp3" && UseCherry(c, stat))
			{
				switch (stat)
				{
				case "str": h.Str++; break;
				case "spd": h.Spd++; break;
				case "spr": h.Spr++; break;
				case "int": h.Int++; break;
				case "vit": h.Vit++; h.Hp = Tables.HpMax(h); break;
				}
				c.Add(HeroList(new[] { h }));
			}
			else if (c.Result == "success")
				c.Fail("invalid_cherry");
		}

		static void HeroDevelopExp(Ctx c)
		{
			Hero h = MyHero(c, "id");
			string cherry = c.S("cherry");
			if (h == null)
				c.Fail("invalid_hero");
			else if (!cherry.StartsWith("exp"))
				c.Fail("invalid_cherry");
			else if (UseCherry(c, cherry))
			{
				Tables.GiveExp(h, cherry == "exp1" ? 1000 : cherry == "exp2" ? 10000 : 100000);
				Tables.Heal(h);
				c.Add(HeroList(new[] { h }));
			}
		}

		static void HeroEquip(Ctx c)
		{
			Hero h = MyHero(c, "hero_id");
			Item i = MyItem(c, c.U("item_id"));
			string part = c.S("part");
			if (h == null || i == null || part.Length == 0)
				c.Fail("invalid_item");
			else
			{
				foreach (Item old in c.A.Items.Where(o => o.HeroId == h.Id && o.Part == part))
					old.HeroId = 0;
				i.HeroId = h.Id;
				i.Part = part;
			}
		}

		static void HeroUnequip(Ctx c)
		{
			Item i = MyItem(c, c.U("item_id"));
			if (i == null || i.HeroId != c.U("hero_id"))
				c.Fail("invalid_item");
			else
				i.HeroId = 0;
		}

		// A released hero leaves its items and gives exp cherries for its level.
		static void HeroDelete(Ctx c)
		{
			Hero h = MyHero(c, "id");
			if (h == null)
				c.Fail("invalid_hero");
			else if (c.A.Teams.Any(t => t.Heroes.Any(d => d.Id == h.Id)))
				c.Fail("hero_in_use");
			else
			{
				c.A.Heroes.Remove(h);
				foreach (Item i in c.A.Items.Where(i => i.HeroId == h.Id))
					i.HeroId = 0;
				int exp = HtCore.Eval_exp_cherry_for_delete(h.Level);
				c.A.Cherry["exp1"] = c.A.Cherry.GetValueOrDefault("exp1") + exp;
				c.Add(X("hero_delete", X("prize", X("cherry", "exp", exp))));
			}
		}

		static Pic MyPic(Ctx c) => c.A.Pics.FirstOrDefault(p => p.Id.ToString() == c.S("pic_id"));

		// Any picture the user holds raises the hero's grade exp, as the client offers them all.
		static void HeroPicConsume(Ctx c)
		{
			Hero h = MyHero(c, "hero_id");
			Pic p = MyPic(c);
			if (h == null || p == null)
				c.Fail("invalid_pic");
			else
			{
				c.A.Pics.Remove(p);
				h.GradeExp += 50;
				c.Add(HeroList(new[] { h }));
			}
		}

		// A picture calls its hero when no hero of that person is owned.
		static void HeroPicUse(Ctx c)
		{
			Pic p = MyPic(c);
			if (p == null)
				c.Fail("invalid_pic");
			else if (c.A.Heroes.Any(h => h.Code / 100 == p.Code / 100))
				c.Fail("already_owned");
			else
			{
				c.A.Pics.Remove(p);
				c.Add(HeroList(new[] { S.AddHero(c.A, p.Code) }));
			}
		}

		// Collection pages from db_book_hero_collection (page id, person codes); a page's prize is 100 gold a page id.
		static Dictionary<string, List<int>> BookPages()
		{
			var pages = Tables.Get("db_book_hero_collection").Values.GroupBy(r => r.GetValueOrDefault("id", "1")).ToDictionary(g => g.Key, g => g.Select(r => int.TryParse(r.GetValueOrDefault("hero_code"), out int n) ? n : 0).ToList());
			return pages.Count > 0 ? pages : new Dictionary<string, List<int>> { { "1", Tables.HeroCodes.Take(2).Select(Tables.PersonCode).ToList() } };
		}

		static int BookGold(string page) => 100 * (int.TryParse(page, out int n) ? n : 1);

		static void HeroBookInfo(Ctx c)
		{
			c.Add(X("herobook_info", c.A.Heroes.Select(h => Tables.PersonCode(h.Code)).Distinct().Select(p => X("hero", "person_code", p)),
				BookPages().Keys.Select(p => X("page", "id", p, "prize_acquired", c.A.BookPrizes.Contains(p) ? 1 : 0, "prize_gold", BookGold(p)))));
		}

		static void HeroBookPrize(Ctx c)
		{
			string page = c.S("page");
			var pages = BookPages();
			if (!pages.ContainsKey(page))
				c.Fail("invalid_page");
			else if (c.A.BookPrizes.Contains(page))
				c.Fail("already_acquired");
			else if (!pages[page].All(p => c.A.Heroes.Any(h => Tables.PersonCode(h.Code) == p)))
				c.Fail("not_collected");
			else
			{
				c.A.BookPrizes.Add(page);
				c.A.Gold += BookGold(page);
				c.Add(X("herobook_page_prize", X("page", "id", page, "prize_gold", BookGold(page))));
			}
		}

		// The target user's (or own) first team, its heroes and the items they wear.
		static void TeamInfo(Ctx c)
		{
			Account b = c.S("target_id").Length > 0 ? S.ByNid(c.S("target_id")) : c.A;
			Team t = b?.Teams.FirstOrDefault();
			if (t == null)
			{
				c.Fail("invalid_target");
				return;
			}
			List<Hero> heroes = TeamHeroes(b, t);
			c.Add(X("teams", TeamNode(b, t)), HeroList(heroes), X("item_hero", b.Items.Where(i => heroes.Any(h => h.Id == i.HeroId)).Select(ItemNode)));
		}

		// ---- friends ----------------------------------------------------------------------------

		static int LeaderPerson(Account b)
		{
			Team t = b.Teams.FirstOrDefault();
			Hero h = b.Heroes.FirstOrDefault(x => t != null && x.Id == t.Leader) ?? b.Heroes.FirstOrDefault();
			return h == null ? 0 : Tables.PersonCode(h.Code);
		}

		static XElement FriendNode(Account b, Account me) => X("friend", "nid", b.Nid, "sid", b.Sid, "person_code", LeaderPerson(b), "level", b.Level, "last_login_date", b.LastLogin,
			"last_point_send", me == null ? null : (object)me.PointSent.GetValueOrDefault(b.Nid), "has_received_point", me == null ? null : (object)(me.PointsFrom.Contains(b.Nid) ? 1 : 0));

		static Account Target(Ctx c)
		{
			string nid = c.All("friend").Select(e => (string)e.Attribute("nid")).FirstOrDefault() ?? c.S("nid");
			return nid == c.A.Nid ? null : S.ByNid(nid);
		}

		static void FriendFind(Ctx c)
		{
			Account b = S.Accounts.FirstOrDefault(x => x != c.A && x.Sid.Length > 0 && string.Equals(x.Sid, c.S("sid"), StringComparison.OrdinalIgnoreCase));
			if (b == null)
				c.Fail("invalid username");
			else
				c.Add(X("friend_find", FriendNode(b, null)));
		}

		static void FriendRequest(Ctx c)
		{
			Account b = Target(c);
			if (b == null)
				c.Fail("invalid username");
			else if (c.A.Friends.Contains(b.Nid))
				c.Fail("already_friend");
			else if (b.Requests.Contains(c.A.Nid))
				c.Fail("already_request");
			else
			{
				b.Requests.Add(c.A.Nid);
				c.Add(X("friend_request", X("friend", "nid", b.Nid)));
			}
		}

		static void FriendAccept(Ctx c)
		{
			Account b = Target(c);
			if (b == null || !c.A.Requests.Contains(b.Nid) && !c.A.Friends.Contains(b.Nid))
				c.Fail("not_requested");
			else if (c.A.Friends.Contains(b.Nid))
				c.Fail("already_friend");
			else if (c.A.Friends.Count >= kFriendMax)
				c.Fail("not_enough_friend_slot");
			else if (b.Friends.Count >= kFriendMax)
				c.Fail("not_enough_opponent_friend_slot");
			else
			{
				c.A.Requests.Remove(b.Nid);
				b.Requests.Remove(c.A.Nid);
				c.A.Friends.Add(b.Nid);
				b.Friends.Add(c.A.Nid);
				c.Add(X("friend_accept", FriendNode(b, c.A)));
			}
		}

		static void FriendDeny(Ctx c)
		{
			Account b = Target(c);
			if (b == null || !c.A.Requests.Remove(b.Nid))
				c.Fail("not_requested");
			else
				c.Add(X("friend_deny", X("friend", "nid", b.Nid)));
		}

		static void FriendBreak(Ctx c)
		{
			Account b = Target(c);
			if (b == null || !c.A.Friends.Remove(b.Nid))
				c.Fail("not_friend");
			else
			{
				b.Friends.Remove(c.A.Nid);
				c.Add(X("friend_break", X("friend", "nid", b.Nid)));
			}
		}

		// One point a friend a day; the friend takes it later (10 friend points).
		static void FriendPointGive(Ctx c)
		{
			Account b = Target(c);
			long now = Tables.Now;
			if (b == null || !c.A.Friends.Contains(b.Nid))
				c.Fail("not_friend");
			else if (c.A.PointSent.GetValueOrDefault(b.Nid) / 86400 == now / 86400)
				c.Fail("already_sent");
			else
			{
				c.A.PointSent[b.Nid] = now;
				if (!b.PointsFrom.Contains(c.A.Nid)) b.PointsFrom.Add(c.A.Nid);
				c.Add(X("friend_point_give", X("friend", "nid", b.Nid, "last_point_send", now)));
			}
		}

		static void FriendPointTake(Ctx c)
		{
			List<string> from = c.A.PointsFrom.ToList();
			if (c.S("all") != "1")
			{
				string one = Target(c)?.Nid;
				from.RemoveAll(n => n != one);
			}
			if (from.Count == 0)
			{
				c.Fail("no_point");
				return;
			}
			foreach (string n in from)
				c.A.PointsFrom.Remove(n);
			c.A.FriendPoint = Math.Min(kFpMax, c.A.FriendPoint + 10 * from.Count);
			c.Add(X("friend_point_take", from.Select(n => X("friend", "nid", n))));
		}

		static void FriendTeam(Ctx c)
		{
			Account b = Target(c);
			if (b == null || b.Teams.Count == 0)
			{
				c.Fail("invalid username");
				return;
			}
			c.Add(X("friend_team", X("teams", Teams(b).Elements(), X("team_ace", "id", b.Teams[0].Id)),
				X("heroes", b.Heroes.Select(h => X("hero", "id", h.Id, "code", h.Code, "level", h.Level)))));
		}

		// Invites are counted: 10 a day, 100 in all; each gives a message with 5 friend points.
		static void ExternalFriendInvite(Ctx c)
		{
			Account a = c.A;
			long today = Tables.Now / 86400;
			if (a.InviteDay != today)
			{
				a.InviteDay = today;
				a.InvitesToday = 0;
			}
			if (c.S("id").Length == 0)
				c.Fail("invalid_id");
			else if (a.InvitesTotal >= 100)
				c.Result = "total_invite_limit";
			else if (a.InvitesToday >= 10)
				c.Result = "daily_invite_limit";
			else
			{
				a.InvitesToday++;
				a.InvitesTotal++;
				Message m = S.AddMessage(a, 3, "invite", c.S("id"), new Prize { Code = 4, Count = 5 });
				c.Add(X("external_friend_invite", "platform", c.S("platform"), "id", c.S("id"), "daily_count", a.InvitesToday, "total_count", a.InvitesTotal), X("messages", MsgNode(m)));
			}
		}

		// ---- messages and attendance -------------------------------------------------------------

		static void MessageList(Ctx c)
		{
			c.A.Messages.RemoveAll(m => m.Expire < Tables.Now);
			c.Add(X("messages", c.A.Messages.Select(MsgNode)));
		}

		// <message_acquire id/> or <message_acquire><message id/>..</message_acquire>.
		static void MessageAcquire(Ctx c)
		{
			List<int> ids = c.All("message").Select(e => (int?)e.Attribute("id") ?? 0).ToList();
			if (c.I("id") > 0) ids.Add(c.I("id"));
			List<Message> msgs = c.A.Messages.Where(m => ids.Contains(m.Id)).ToList();
			if (msgs.Count == 0 || msgs.Count < ids.Distinct().Count())
			{
				c.Fail("invalid_message");
				return;
			}
			foreach (Message m in msgs)
				c.A.Messages.Remove(m);
			GrantAll(c, msgs.Select(m => m.Prize));
			c.Add(X("message_acquire", msgs.Select(m => X("message", "id", m.Id, PrizeNode(m.Prize)))));
		}

		static Prize AttendPrize(int day) => day % 7 == 0 ? new Prize { Code = 1, Count = 50 } : new Prize { Code = 2, Count = 500 * day };

		// Once a (UTC) day; day N of a 7-day round sends its prize as a message.
		static void AttendanceCheck(Ctx c)
		{
			long today = Tables.Now / 86400;
			if (c.A.LastAttend == today)
			{
				c.Fail("already_attend");
				return;
			}
			c.A.LastAttend = today;
			c.A.AttendDay = c.A.AttendDay % 7 + 1;
			Message m = S.AddMessage(c.A, 2, "attendance", c.A.AttendDay.ToString(), AttendPrize(c.A.AttendDay));
			c.Add(X("event_attendance_check", "last_day", c.A.AttendDay,
				X("attendance_prizes", Enumerable.Range(1, 7).Select(d => X("attendance_prize", "day", d, PrizeNode(AttendPrize(d))))),
				X("messages", MsgNode(m))));
		}
	}
}
