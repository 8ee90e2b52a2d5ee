// Stand-in for the game's server: the protocols ConnectServer sends, each answering from and
// changing the Account. Spending answers 701 (errorcode 101) when the account has too little, an
// unknown good 700, an unpaid receipt 702; an unknown protocol answers 404, which NetworkInform
// shows.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class Handlers
	{
		public class Fail : Exception
		{
			public readonly int code;
			public Fail(int code_) { code = code_; }
		}

		// Shop goods: id (tab = id / 1000 - 1), cost type, cost, reward key, reward count, store id.
		static readonly object[][] Goods = {
			new object[] { 1001, 5010, 1200, "jewel", 100, "jewel_100" },
			new object[] { 2001, 5004, 10, "gold", 1000, null },
			new object[] { 2002, 5004, 10, "heart", 10, null },
			new object[] { 3001, 5000, 1000, "weapon", 1, null },
			new object[] { 3002, 5004, 50, "weapon", 1, null },
			new object[] { 3003, 5004, 450, "weapon", 10, null },
		};
		// Ability id -> the legend weapon it gives.
		static readonly Dictionary<int, int> LegendWeapons = new Dictionary<int, int> { { 4, 391 }, { 14, 394 }, { 18, 390 }, { 28, 393 }, { 34, 396 }, { 49, 395 } };
		// The game's temple table (WorldMapLobby: reward, level-up materials and minutes), an object
		// made without its constructor, which would take the lobby's world map over.
		static readonly WorldMapLobby TempleTable = Table<WorldMapLobby>();
		// The game's weapon, artifact, item and stage tables (WeaponDataManager with the inspector's
		// tables the start gives it, MagicDataManager, InventoryDataManager, StageInformLobby's ticket
		// count), made the same way.
		static readonly WeaponDataManager WeaponTable = WeaponTableOf();
		static readonly MagicDataManager MagicTable = Table<MagicDataManager>();
		static readonly InventoryDataManager ItemTable = Table<InventoryDataManager>();
		static readonly StageInformLobby StageTable = Table<StageInformLobby>();
		// The game's ability slot table (AbillityLobby: unlock conditions and materials) and climb-top
		// rank floors (ClimbTopLobby), made the same way.
		static readonly AbillityLobby SlotTable = Table<AbillityLobby>();
		static readonly ClimbTopLobby ClimbTable = Table<ClimbTopLobby>();
		// The game's story-stage table (WorldMapLobby's, which its Init fills as it takes over the
		// lobby's world map): the lobby's own, kept from a request sent while it lives, as a copy
		// (the lobby's OnDestroy clears its fields, DestroyLink) taken once a live lobby.
		static WorldMapLobby Story, StoryOf;
		static readonly System.Reflection.MethodInfo KeptCopy = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		static readonly Dictionary<string, int> Coupons = new Dictionary<string, int> { { "WELCOME", 100 } };

		readonly Account a;
		readonly Dictionary<string, Func<Dictionary<string, string>, Dictionary<string, object>>> _routes;
		readonly Random _ran = new Random(1);

		public Handlers(Account account)
		{
			a = account;
			_routes = new Dictionary<string, Func<Dictionary<string, string>, Dictionary<string, object>>> {
				{ "ReqLogin", r => D("userId", a.userId, "session", "s" + a.userId, "abType", "") },
				{ "ReqResourceLog", r => D() },
				{ "ReqPurchaseLog", r => D() },
				{ "ReqSuccessEffectPreCheck", r => D() },
				// Every character of grades 1-6 (0-389, GameManager.GetCharacGrade) has its evolve lines and
				// prices, also those outside the grade ranges below that a stage gives (61) or the book lists.
				{ "ReqGetCharacEvolveData", r => D("evolve", Enumerable.Range(0, 390).Select(id => Enumerable.Repeat("1\t1\t1", 5).ToArray())) },
				{ "ReqGetCharacWeaponMagicData", r => D(
					"weapons", Table().Select(id => new[] { id, 100 * Account.Grade(id), 10 }).Concat(Enumerable.Range(390, 7).Select(id => new[] { id, 700, 10 })),
					"characPrices", Enumerable.Range(0, 390).Select(CharacPrices),
					"characGrades", Enumerable.Range(0, 7).Select(g => new[] { Account.GradeBase[g], Account.GradeBase[g] + Account.Jobs - 1, Account.GradeBase[g] + Account.Jobs }),
					"weaponGrades", Enumerable.Range(0, 7).Select(g => new[] { Account.GradeBase[g], Account.GradeBase[g] + Account.Jobs - 1 }),
					"magicGrades", Enumerable.Range(0, 6).Select(g => new[] { Math.Max(g - 1, 0) * 100, Math.Max(g - 1, 0) * 100 + 4 })) },
				// The characters of each grade and the compose chart's two menu entries, 407 and 408.
				// every character id the game names (0-389, as the compose chart), the grade-1 specials and the shops
				{ "ReqGetCharacData", r => D("characs", Enumerable.Range(0, 390).Concat(new[] { 407, 408, 409, 450, 451, 452, 453 }).Select(id => new[] { id, id % Account.Jobs, id % 3, id % 2, 0, id % 5, 100, 2000, 100, 250, 60, 20, 0, 30, 1000 * Account.Grade(id), 5 })) },
				{ "ReqGetMonsterInform", r => D("monsters", Enumerable.Range(0, 500).Select(id => new[] { id, 100, 100 })) },
				{ "ReqGetMyData", r => Merge(State(), D("name", a.name, "gold", a.money["gold"], "jewel", a.money["jewel"], "powder", a.money["powder"],
					"medal", a.money["medal"], "ticket", a.money["ticket"], "everydayQuest", a.everydayQuest, "monthlyCard", 0,
					"weapons", a.weapons, "magics", a.magics, "items", Pairs(a.items), "characs", Pairs(a.characs),
					"weaponGroup", a.weaponGroup, "weaponEquip", a.weaponEquip, "magicGroup", a.magicGroup, "magicEquip", a.magicEquip,
					"skills", a.skills.Values, "achieves", a.achieves,
					"climbRank", ClimbRank(), "descendTimeTable", a.descends, "eventTimeTable", a.events)) },
				{ "ReqGetTempleInforms", r => D("temples", a.temples, "dailyClearCount", 0, "chapterFirstReward", a.chapterReward) },
				{ "ReqEnterLobbyCheck", r => Merge(State(), D("boosts", new object[0], "events", new object[0], "attendanceDay", Attend(), "attendanceRewards", Attendance, "dailyQuests", DailyQuestList())) },
				{ "ReqGetPostList", r => D("posts", a.posts) },
				{ "ReqRecvPost", r => {
					List<int[]> recv = a.posts.Where(p => Int(r, "postId") < 0 || p[0] == Int(r, "postId")).ToList();
					a.posts.RemoveAll(recv.Contains);
					return D("rewards", Give(recv.SelectMany(p => Key(p[2]) == "item" ? new object[] { "item", new[] { p[2], p[3] } } : new object[] { Key(p[2]), p[3] }).ToArray())); } },
				{ "ReqGetNotice", r => D("notice", a.notice) },
				// The event's seconds left (0: none) and its page (null: the game's own web view page).
				{ "ReqCheckWebviewEvent", r => D("startTime", 0, "endTime", a.webviewEventSeconds, "url", null) },
				{ "ReqGetCoupon", r => {
					int jewel;
					if (!Coupons.TryGetValue(r["coupon"], out jewel) || !a.usedOrders.Add("coupon:" + r["coupon"])) throw new Fail(701);
					a.Post(5004, jewel);
					return D(); } },
				{ "ReqChangeNickname", r => {
					if (string.IsNullOrEmpty(r["name"])) throw new Fail(700);
					// A rename takes a change pass; the first name is the tutorial's naming step and
					// moves the tutorial level on.
					if (!string.IsNullOrEmpty(a.name)) Take("item", new[] { 100005, 1 });
					else a.tutoLevel++;
					a.name = r["name"];
					return D("restTicket", Have(100005), "tutoLevel", a.tutoLevel); } },
				{ "ReqUpdateTutoLevel", r => { a.tutoLevel = uint.Parse(r["tutoLevel"]); return D("tutoLevel", a.tutoLevel); } },
				{ "ReqResetUserdata", r => { a.Reset(); return D(); } },
				{ "ReqCompleteEverydayQuest", r => {
					// Only a reached quest not yet received pays (701), an unknown one 700.
					int[] q = DailyQuests.FirstOrDefault(x => x[0] == Int(r, "idx")) ?? throw new Fail(700);
					if (!Reached(q[0]) || (a.everydayQuest >> q[0] & 1u) != 0) throw new Fail(701);
					a.everydayQuest |= 1u << q[0];
					return D("everydayQuest", a.everydayQuest, "rewards", Give(Key(q[1]), q[2]), "dailyQuests", DailyQuestList()); } },
				{ "ReqCompleteAchieve", r => {
					// Only a reached one not yet received (count -1) pays (701), an unknown one 700.
					int[] ach = a.achieves.FirstOrDefault(x => x[1] == Int(r, "index")) ?? throw new Fail(700);
					if (ach[2] < ach[3]) throw new Fail(701);
					ach[2] = -1;
					return D("rewards", Give(Key(ach[4]), ach[5])); } },
				{ "ReqGetShopData", r => D("version", 1, "tabs", D("1", "@ShopTab0", "2", "@ShopTab1", "3", "@ShopTab2"),
					"goods", Goods.Select(g => D("id", g[0], "name", "@Goods" + g[0], "desc", "@GoodsDesc" + g[0], "atlas", "Shop", "image", "goods" + g[0], "cost", g[2], "costType", g[1], "iabId", g[5]))) },
				{ "ReqBuyChest", r => Buy(Good(Int(r, "goodsId"))) },
				{ "ReqBuyResource", r => Buy(Good(Int(r, "goodsId"))) },
				{ "ReqBuyMana", r => { Dictionary<string, object> uses = Take("gold", Int(r, "price")); a.manaLevel++; return D("uses", uses, "manaLevel", a.manaLevel); } },
				{ "ReqBuyCharac", r => {
					// The table's price in the currency asked (700 when it has none).
					int price = CharacPrices(Int(r, "characId")).Skip(1).Select(p => Int(r, "priceType") == (p >= 200000000 ? 5006 : p >= 100000000 ? 5004 : 5000) ? p % 100000000 : -1).FirstOrDefault(p => p >= 0, -1);
					if (price < 0) throw new Fail(700);
					return D("uses", Take(Key(Int(r, "priceType")), price), "rewards", Give("charac", new[] { Int(r, "characId"), 10 })); } },
				{ "ReqCheckBuy", r => { Good(r["productId"]); return D(); } },
				{ "ReqCheckReceipt", r => {
					// Only a purchased state (0) with a token delivers (702 otherwise), once per order
					// (1000, nothing to do, for an order already delivered).
					if (r["purchaseState"] != "0" || string.IsNullOrEmpty(r["purchaseToken"])) throw new Fail(702);
					if (!a.usedOrders.Add(r["orderId"])) throw new Fail(1000);
					object[] g = Good(r["productId"]);
					return D("rewards", Give(g[3], g[4])); } },
				{ "ReqCheckGuerrillaShop", r => D("endTime", Account.Now + 3600, "resetCount", a.guerrillaResets, "itemList", GuerrillaList()) },
				{ "ReqGuerrillaShopBuyItem", r => {
					// The slot's good at the slot's cost, once (701 for a slot already bought).
					int[] g = a.guerrillaItems[Int(r, "index")];
					if (g[5] != 0) throw new Fail(701);
					Dictionary<string, object> uses = Take(Key(g[2]), g[3]);
					g[5] = 1;
					return D("errorcode", 0, "uses", uses, "rewards", Reward(g[0], g[1])); } },
				{ "ReqGuerrillaShopRefresh", r => {
					// A refresh costs 50, 100, 200, then 300 jewels, as the shop window shows.
					Dictionary<string, object> uses = Take("jewel", new[] { 50, 100, 200, 300 }[Math.Min(a.guerrillaResets, 3)]);
					a.guerrillaResets++;
					a.NewGuerrillaList(Account.GuerrillaGoods.OrderBy(g => _ran.Next()));
					return D("errorcode", 0, "resetCount", a.guerrillaResets, "itemList", GuerrillaList(), "rewards", uses); } },
				{ "ReqUseInventoryItem", r => {
					// The game's usable item that sends a present: the prize ticket (190008).
					if (Int(r, "itemId") != 190008) throw new Fail(700);
					Dictionary<string, object> uses = Take("item", new[] { Int(r, "itemId"), 1 });
					a.Post(5000, 1000);
					return D("presentChest", 1, "uses", uses); } },
				{ "ReqSellInventoryItem", r => D("uses", Take("item", new[] { Int(r, "itemId"), Int(r, "count") }), "rewards", Give("gold", ItemTable.GetItemPrice(Int(r, "itemId")) * Int(r, "count"))) },
				{ "ReqComposeRune", r => {
					// Runes and powder a compose takes, as the game's table: by the rune's tier (its
					// thousands digit, 1-4, else 0); exp stone pieces (99999) take 10 and 500.
					int mat = Int(r, "matId"), n = Int(r, "count"), t = (mat - 110000) / 1000;
					if (t < 1 || t > 4) t = 0;
					int need = mat == 99999 ? 10 : new[] { 10, 3, 5, 7, 9 }[t], powder = mat == 99999 ? 500 : new[] { 100, 5, 10, 50, 100 }[t];
					return D("uses", Take("item", new[] { mat, need * n }, "powder", powder * n), "rewards", Give("item", new[] { Int(r, "resultId"), n })); } },
				{ "ReqUseSpecialExpStone", r => {
					// A special exp stone pass adds 50 exp, up to the game's cap of 255.
					Take("item", new[] { 100004, 1 });
					int pre = Have(a.characs, Int(r, "characId"));
					a.characs[Int(r, "characId")] = Math.Min(pre + 50, 255);
					return D("addExp", a.characs[Int(r, "characId")] - pre, "curExp", a.characs[Int(r, "characId")]); } },
				{ "ReqEquipWeapon", r => Equip(a.weaponEquip, Int(r, "idx"), Int(r, "tableId")) },
				{ "ReqChangeWeaponGroup", r => { a.weaponGroup = Int(r, "groupIdx"); return D("groupIdx", a.weaponGroup); } },
				{ "ReqEquipMagic", r => Equip(a.magicEquip, Int(r, "idx"), Int(r, "tableId")) },
				{ "ReqChangeMagicGroup", r => { a.magicGroup = Int(r, "groupIdx"); return D("groupIdx", a.magicGroup); } },
				{ "ReqLevelUpWeapon", r => {
					// The game's exp and gold of each material at its level (WeaponDataManager's
					// GetLevelUpMatExp, GetLevelUpMatPrice); the level and exp they bring (GetLevel,
					// GetExp), the level up to its grade's max, as the window previews.
					Dictionary<string, object> wd = Find(a.weapons, Int(r, "tableId"));
					List<Dictionary<string, object>> mats = Ints(r, "matIds").Select(id => Find(a.weapons, id)).ToList();
					int exp = mats.Sum(m => MatExp((int)m["weaponId"], (int)m["level"]));
					int gold = mats.Sum(m => WeaponTable.GetLevelUpMatPrice(WeaponTable.GetWeaponGrade((int)m["weaponId"]), (int)m["level"]));
					Dictionary<string, object> uses = Take("gold", gold, "weapon", Ints(r, "matIds"));
					WeaponData data = new WeaponData(0, (int)wd["weaponId"], (int)wd["level"], (int)wd["exp"], null, null, (int)wd["transcend"]);
					wd["exp"] = WeaponTable.GetExp(data, exp);
					wd["level"] = Math.Min(WeaponTable.GetLevel(data, exp), WeaponTable.GetMaxLevel(WeaponTable.GetWeaponGrade(data.weaponId), data.transcendCount));
					return D("uses", uses, "weapon", wd); } },
				{ "ReqGradeUpWeapon", r => {
					// The grade-up gold of the weapons' grade, as the window shows.
					int[] ids = Ints(r, "matIds");
					Dictionary<string, object> uses = Take("gold", WeaponTable.GetWeaponGradeUpPrice((int)Find(a.weapons, ids[0])["weaponId"]), "weapon", ids);
					Dictionary<string, object> wd = a.NewWeapon(Int(r, "resultId"));
					a.weapons.Add(wd);
					return D("uses", uses, "weapon", wd); } },
				{ "ReqSellWeapon", r => {
					int[] ids = Ints(r, "tableIds");
					bool isExtraction = Int(r, "isExtraction") > 0;
					int price = ids.Select(id => Find(a.weapons, id)).Sum(wd => isExtraction ? Powder(Account.PowderValue[WeaponTable.GetWeaponGrade((int)wd["weaponId"])], (int)wd["transcend"]) : SellPrice(wd));
					Dictionary<string, object> uses = Take("weapon", ids);
					return D("uses", uses, "rewards", Give(isExtraction ? "powder" : "gold", price)); } },
				{ "ReqTranscendUpWeapon", r => {
					// The gold of the base's count; the try's points and the base's transcend exp
					// out of the points that count needs are its chance; a fail keeps the try's
					// points as exp, up to a sure chance.
					Dictionary<string, object> wd = Find(a.weapons, Int(r, "tableId"));
					int t = Math.Min((int)wd["transcend"], 5), max = Account.TranscendMaxPoints[t], exp = (int)wd["transcendExp"];
					Dictionary<string, object> uses = Take("gold", Account.TranscendPrices[t], "weapon", new[] { Int(r, "matId") });
					bool success = _ran.Next(0, max) < Account.TranscendPoint + exp;
					wd["transcend"] = (int)wd["transcend"] + (success ? 1 : 0);
					wd["transcendExp"] = success ? 0 : Math.Min(exp + Account.TranscendPoint, max - Account.TranscendPoint);
					return D("success", success ? 1 : 0, "uses", uses, "weapon", wd); } },
				{ "ReqChangeWeaponOption", r => {
					Dictionary<string, object> uses = Take("item", new[] { 100000, 1 });
					Dictionary<string, object> wd = Find(a.weapons, Int(r, "tableId"));
					// new rows: a type every random bonus knows (0-6) and a stat (0-250, which the bonuses scale by 40)
					wd["type"] = Enumerable.Range(0, 4).Select(i => _ran.Next(0, 7)).ToArray();
					wd["stat"] = Enumerable.Range(0, 4).Select(i => _ran.Next(0, 251)).ToArray();
					return D("uses", uses, "weapon", wd); } },
				{ "ReqExtraction", r => SellOne(r, true) },
				{ "ReqSell", r => SellOne(r, false) },
				{ "ReqUpgradeArtifact", r => {
					// The game's price of its grade and level, and the chance the window shows
					// (MagicDataManager.GetLevelUpPercent): the exp the material's grade holds and the
					// target's stored exp, each out of what its grade needs; a fail stores the
					// material's exp. The game drops the material from its own list after the answer.
					Dictionary<string, object> md = Find(a.magics, Int(r, "tableId")), mat = Find(a.magics, Int(r, "matId"));
					int grade = MagicTable.GetGrade((int)md["itemId"]), need = MagicTable.GetNeedExp(grade), matExp = MagicTable.GetHavingExp(MagicTable.GetGrade((int)mat["itemId"]));
					Dictionary<string, object> uses = Take("gold", MagicTable.GetLevelUpPrice(grade, (int)md["level"]));
					a.magics.Remove(mat);
					bool success = _ran.Next(0, 100) < matExp * 100 / need + (int)md["exp"] * 100 / need;
					md["level"] = (int)md["level"] + (success ? 1 : 0);
					md["exp"] = success ? 0 : (int)md["exp"] + matExp;
					return D("success", success ? 1 : 0, "uses", uses, "magic", md); } },
				{ "ReqComposeArtifact", r => {
					Dictionary<string, object> uses = Take("gold", Int(r, "price"));
					a.magics.Remove(Find(a.magics, Int(r, "matId")));
					Dictionary<string, object> md = Find(a.magics, Int(r, "tableId"));
					md["itemId"] = (int)md["itemId"] + 100; md["level"] = 0;
					return D("uses", uses, "magic", md); } },
				{ "ReqSellArtifact", r => {
					int[] ids = Ints(r, "tableIds");
					bool isExtraction = Int(r, "isExtraction") > 0;
					int price = ids.Sum(id => Price(false, Find(a.magics, id), isExtraction));
					return D("uses", Take("magic", ids), "rewards", Give(isExtraction ? "powder" : "gold", price)); } },
				{ "ReqGetCanUnlockAbillity", r => Merge(State(), D("cantUnlockSlots", Enumerable.Range(1, 24).Where(i => (a.abillity[0] & (1L << i)) == 0 && Unmet(i)))) },
				{ "ReqEquipAbillity", r => {
					int id = Int(r, "abillityId");
					// Only an owned ability equips (701).
					if ((a.abillity[id < 64 ? 1 : 2] & 1L << (id % 64)) == 0) throw new Fail(701);
					a.abillity[id < 64 ? 3 : 4] |= 1L << (id % 64);
					Dictionary<string, object> res = State();
					// Abilities that give a legend weapon or artifact, or more hearts.
					if (LegendWeapons.ContainsKey(id)) { Dictionary<string, object> wd = a.NewWeapon(LegendWeapons[id]); a.weapons.Add(wd); res["weapons"] = new[] { wd }; }
					if (id == 19) { Dictionary<string, object> md = a.NewMagic(690); a.magics.Add(md); res["magics"] = new[] { md }; }
					if (id == 32) { a.maxHeart += 5; res = State(); }
					return res; } },
				{ "ReqResetAbillity", r => {
					// The reset pass, or the 10 jewels the window shows (AbillityWindow).
					Dictionary<string, object> uses = Have(100002) > 0 ? Take("item", new[] { 100002, 1 }) : Take("jewel", 10);
					a.weapons.RemoveAll(w => LegendWeapons.Values.Contains((int)w["weaponId"]));
					a.magics.RemoveAll(m => (int)m["itemId"] == 690);
					if ((a.abillity[3] & (1L << 32)) != 0) a.maxHeart -= 5;
					a.abillity[3] = 0; a.abillity[4] = 0;
					return Merge(State(), D("uses", uses)); } },
				{ "ReqOpenSlot", r => {
					// The game's materials of the slot (none for some), once its condition is met (701).
					int slot = Int(r, "slotIdx");
					if (Unmet(slot)) throw new Fail(701);
					Dictionary<string, object> uses = Take(Mats(SlotTable.GetUnLockMats(slot)));
					a.abillity[0] |= 1L << slot;
					return Merge(State(), D("uses", uses)); } },
				{ "ReqUpdateSkillLevel", r => {
					// Only a skill the screen offers (701): none of the skills it excludes learned, those
					// it needs at their max, itself short of its max (the game's SkillPointBase).
					int id = Int(r, "skillId");
					SkillPointBase sp = Skill(id);
					if (sp.exceptSkillIds.Any(a.skills.ContainsKey) || sp.needMasterSkillIds.Any(n => Level(n) < Skill(n).maxPoint) || Level(id) >= sp.maxPoint) throw new Fail(701);
					Dictionary<string, object> uses = Take("medal", Int(r, "needPoint") * Int(r, "count"));
					a.skills[id] = new[] { id, id, Level(id) + Int(r, "count") };
					return D("uses", uses, "skill", a.skills[id]); } },
				{ "ReqResetSkillPoint", r => {
					// The reset pass, or the 50 jewels the window shows (SkillPointWindow).
					Dictionary<string, object> uses = Have(100001) > 0 ? Take("item", new[] { 100001, 1 }) : Take("jewel", 50);
					int spent = a.skills.Values.Sum(s => s[2]);
					a.skills.Clear();
					return D("uses", uses, "rewards", Give("medal", spent)); } },
				{ "ReqGetGoddessInform", r => D("goddess", a.goddess) },
				{ "ReqPresentGoddess", r => {
					int[] items = Ints(r, "items");
					Dictionary<string, object> uses = Take("item", items);
					int[] gd = a.goddess.First(g => g[0] == Int(r, "goddessId"));
					// Each rune's exp for this goddess, as the game's table gives it; the level rises
					// through the goddess's quest.
					for (int i = 0; i + 1 < items.Length; i += 2) gd[2] += items[i + 1] * new GoddessLobby().GetRuneExpForGoddess(gd[0], items[i]);
					return D("uses", uses, "goddessData", gd); } },
				{ "ReqQuestGoddess", r => {
					// Once her exp is full, the quest takes the materials the game's table asks at her
					// level (items, currencies, weapons as 1000 + id) and raises her level.
					int[] gd = a.goddess.First(g => g[0] == Int(r, "goddessId"));
					GoddessLobby table = new GoddessLobby();
					int need = table.GetGoddessNeedExp(gd[0], gd[1]);
					if (gd[2] < need) throw new Fail(701);
					int[] mats = table.GetNeedQuestMats(gd[0], gd[1]);
					List<int> items = new List<int>(), weapons = new List<int>();
					List<object> take = new List<object>();
					for (int i = 0; i + 1 < mats.Length; i += 2)
						if (mats[i] >= 100000) items.AddRange(new[] { mats[i], mats[i + 1] });
						else if (mats[i] >= 5000) take.AddRange(new object[] { Key(mats[i]), mats[i + 1] });
						else
						{
							int[] ids = a.weapons.Where(w => (int)w["weaponId"] == mats[i] - 1000 && !weapons.Contains((int)w["tableId"])).Take(mats[i + 1]).Select(w => (int)w["tableId"]).ToArray();
							if (ids.Length < mats[i + 1]) throw new Fail(701);
							weapons.AddRange(ids);
						}
					take.AddRange(new object[] { "item", items.ToArray(), "weapon", weapons.ToArray() });
					Dictionary<string, object> uses = Take(take.ToArray());
					gd[1]++; gd[2] -= need;
					// and gives the ability her new level shows (GoddessLevelUpWindow)
					int ab = (gd[0] - 1) * 5 + gd[1] - 1;
					a.abillity[ab < 64 ? 1 : 2] |= 1L << (ab % 64);
					return Merge(State(), D("uses", uses, "goddessData", gd)); } },
				{ "ReqGetStageData", r => StageOf(Int(r, "stageId")) },
				// A resumed run (isLoad) and an abyss floor already cleared cost nothing, as the lobby's
				// continue and the abyss window show.
				{ "ReqEnterStage", r => { Dictionary<string, object> stage = StageOf(Int(r, "stageId")); return Merge(stage, D("uses", Take("heart", Int(r, "isLoad") > 0 || Int(r, "stageId") / 1000 == 1 && Int(r, "stageId") <= a.abyssLevel ? 0 : ((int[])stage["heart_bundleId"])[0]))); } },
				{ "ReqFastDefence", r => {
					// The stage's hearts and the tickets the game asks for them.
					Dictionary<string, object> stage = Account.Stage(Int(r, "stageId"));
					int hearts = ((int[])stage["heart_bundleId"])[0];
					Dictionary<string, object> uses = Take("heart", hearts, "ticket", StageTable.GetNeedTicketCount(Int(r, "stageId") >= 20000 ? IngameStageType.hidden : IngameStageType.normal, hearts));
					return Merge(D("uses", uses, "rewards", Give("gold", (int)stage["waveGold"] * Int(r, "totalWave"), "exp", (int)stage["waveExp"] * Int(r, "totalWave"))), State()); } },
				{ "ReqGetStageRewards", r => StageRewards(r) },
				{ "ReqGetChapterReward", r => { a.chapterReward |= 1 << Int(r, "chapter"); return D("chapterFirstReward", a.chapterReward, "rewards", Give("jewel", 50)); } },
				{ "ReqLevelUpTemple", r => {
					int[] td = a.temples.First(t => t[0] == Int(r, "templeId"));
					// The materials (currencies and items) and build minutes of the temple's level, as
					// the game's table gives them.
					int[] mats = TempleTable.GetTempleNeedLevelUpMats(td[0], td[1]);
					List<object> take = new List<object>();
					List<int> items = new List<int>();
					for (int i = 0; i + 1 < mats.Length; i += 2)
						if (mats[i] >= 100000) items.AddRange(new[] { mats[i], mats[i + 1] });
						else take.AddRange(new object[] { Key(mats[i]), mats[i + 1] });
					take.AddRange(new object[] { "item", items.ToArray() });
					Dictionary<string, object> uses = Take(take.ToArray());
					td[4] = 1; td[6] = 60 * TempleTable.GetTempleNeedLevelUpMinute(td[0], td[1]); td[5] = Account.Now + td[6];
					return D("uses", uses, "requireTime", td[6], "endTime", td[5]); } },
				{ "ReqSuccessTempleLvUp", r => {
					// Only a running build whose time has passed completes (701).
					int[] td = a.temples.First(t => t[0] == Int(r, "templeId"));
					if (td[4] != 1 || td[5] > Account.Now) throw new Fail(701);
					td[1]++; td[4] = 0; td[5] = 0;
					return D("level", td[1]); } },
				{ "ReqGetTempleReward", r => {
					// What the temple made since its last collection, by the game's table: its rate a
					// minute (30% more with the temple ability, 0), up to its storage.
					int[] td = a.temples.First(t => t[0] == Int(r, "templeId"));
					float perMinute = WorldMapLobby.GetTempleRewardAmount(td[0], td[1]);
					if (Ability(0)) perMinute += perMinute / 100000f * 30000;
					int now = Account.Now, made = Math.Min((int)(perMinute / 60f * (now - td[3])), WorldMapLobby.GetTempleMaxStorage(td[0], td[1]));
					td[3] = now;
					return Merge(D("lastRecvTime", td[3], "rewards", Reward(TempleTable.GetTempleResourceType(td[0]), made)), State()); } },
				{ "ReqGetClimbRewards", r => {
					// The run's score columns (last flow time, last wave, seconds, then the run's skip
					// time, compose, kill, stone and quest scores) totalled as the game does
					// (ClimbScoreInform); the best run is kept and ranked.
					int[] score = new[] { Int(r, "lastFlowTime"), Int(r, "lastWave"), Int(r, "seconds") }.Concat(Ints(r, "climbTopDatas")).Concat(new int[5]).Take(8).ToArray();
					if (a.climbScore == null || Total(score) > Total(a.climbScore)) a.climbScore = score;
					return Merge(D("rank", ClimbRank(), "score", a.climbScore, "totalScore", Total(score), "bestSecs", Int(r, "seconds"),
						"rewards", Give("medal", Int(r, "lastWave"))), State()); } },
				{ "ReqGetRanks", r => D("ranks", Int(r, "min") <= 1 && a.climbScore != null ? new[] { MyRank() } : new Dictionary<string, object>[0]) },
				{ "ReqSearchRank", r => D("ranks", r["name"] == a.name && a.climbScore != null ? new[] { MyRank() } : new Dictionary<string, object>[0]) },
				{ "ReqGetRankRewardList", r => D("rewards", new[] { new[] { 0, 1, 5004, 300, 5000, 10000 }, new[] { 0, 10, 5004, 100, 5000, 5000 }, new[] { 0, 100, 5000, 1000 } }) },
				{ "ReqGetAbyssRewardList", r => D("level", a.abyssLevel, "stageCount", 30, "rewards", Enumerable.Range(0, 30).Select(i => new[] { 5004, 10 + i, 5000, 1000 })) },
				{ "ReqRecvAbyssReward", r => {
					// The floor reached and the summed play time are kept.
					a.abyssLevel = Math.Max(a.abyssLevel, Int(r, "stageId"));
					a.abyssPlayTime += Int(r, "seconds");
					return Merge(State(), D("bestSecs", Int(r, "seconds"), "rewards", Give("jewel", 10))); } },
				// The one account, ranked once it has cleared a floor.
				{ "ReqRecvAbyssRanking", r => D("ranks", Int(r, "startRank") <= 1 && a.abyssLevel > 1000
					? new[] { D("ranking", 1, "userName", a.name, "floor", a.abyssLevel - 1000, "accuPlayTime", a.abyssPlayTime, "userLevel", a.level) } : new Dictionary<string, object>[0]) },
				{ "ReqGetMyClearData", r => D("accuSkillPoint", a.skills.Values.Sum(s => s[2]), "UserExpAccu", a.money["exp"], "stageId", a.stageClears.Keys, "count", a.stageClears.Values) },
			};
		}

		public Dictionary<string, object> Call(string protocol, Dictionary<string, string> req)
		{
			Func<Dictionary<string, string>, Dictionary<string, object>> route;
			if (!_routes.TryGetValue(protocol, out route))
				throw new Fail(404);
			a.CountHearts();
			if (WorldMapLobby.Instance != null && WorldMapLobby.Instance != StoryOf)
				Story = (WorldMapLobby)KeptCopy.Invoke(StoryOf = WorldMapLobby.Instance, null);
			return route(req);
		}

		static Dictionary<string, object> D(params object[] kv)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			for (int i = 0; i < kv.Length; i += 2)
				d[(string)kv[i]] = kv[i + 1];
			return d;
		}

		static Dictionary<string, object> Merge(Dictionary<string, object> d, Dictionary<string, object> more)
		{
			foreach (KeyValuePair<string, object> kv in more) d[kv.Key] = kv.Value;
			return d;
		}

		static int Int(Dictionary<string, string> r, string key) { return int.Parse(r[key]); }
		static int[] Ints(Dictionary<string, string> r, string key)
		{
			return string.IsNullOrEmpty(r[key]) ? new int[0] : r[key].Split(',').Select(int.Parse).ToArray();
		}
		static IEnumerable<int[]> Pairs(Dictionary<int, int> d) { return d.Select(kv => new[] { kv.Key, kv.Value }); }
		static IEnumerable<int> Table() { return Enumerable.Range(1, 6).SelectMany(g => Enumerable.Range(Account.GradeBase[g], Account.Jobs)); }
		static string Key(int rewardType) { return rewardType == 5000 ? "gold" : rewardType == 5001 ? "exp" : rewardType == 5002 ? "ticket" : rewardType == 5003 ? "heart" : rewardType == 5004 ? "jewel" : rewardType == 5005 ? "medal" : rewardType == 5006 ? "powder" : "item"; }
		// Whether the account misses an ability slot's unlock condition (the game's table): a level,
		// a character, a goddess, a climb-top rank floor, a package (none is sold), a stage's clears,
		// the skill points spent.
		bool Unmet(int slot)
		{
			UnLockCondition c = SlotTable.GetUnLockCondition(slot);
			int floor = ClimbTable.GetRankFloor(ClimbRank()[0], ClimbRank()[1]);
			return c.unLockType switch {
				UnLockType.reachExpRank => a.level < c.value,
				UnLockType.ownCharac => !a.characs.ContainsKey(c.value),
				UnLockType.ownGoddess => a.goddess.All(g => g[0] != c.value),
				UnLockType.reachBestClimbTopRank => floor < 1 || floor > c.value,
				UnLockType.clearSpecificStageCount => Have(a.stageClears, c.value) < c.value2,
				UnLockType.accuSkillPoint => a.skills.Values.Sum(s => s[2]) < c.value,
				_ => c.unLockType == UnLockType.checkBoughtPackage };
		}
		// A game table's materials (pairs of a RewardType or an item id and a count; null: none) as
		// Take's pairs.
		static object[] Mats(int[] mats)
		{
			IEnumerable<int> at = Enumerable.Range(0, (mats ?? new int[0]).Length / 2).Select(i => i * 2);
			return at.Where(i => mats[i] < 100000).SelectMany(i => new object[] { Key(mats[i]), mats[i + 1] })
				.Concat(new object[] { "item", at.Where(i => mats[i] >= 100000).SelectMany(i => new[] { mats[i], mats[i + 1] }).ToArray() }).ToArray();
		}
		// A skill's data prefab, as the game loads it, and the account's level of that skill.
		static SkillPointBase Skill(int id) { return ((UnityEngine.GameObject)UnityEngine.Resources.Load("SkillPoints/Prefabs/" + id)).GetComponent<SkillPointBase>(); }
		int Level(int id) { return a.skills.ContainsKey(id) ? a.skills[id][2] : 0; }
		bool Ability(int id) { return (a.abillity[id < 64 ? 3 : 4] & 1L << (id % 64)) != 0; }
		// A reward of a type (a RewardType or an item id) and count.
		Dictionary<string, object> Reward(int type, int count) { return Key(type) == "item" ? Give("item", new[] { type, count }) : Give(Key(type), count); }
		int Have(int itemId) { return Have(a.items, itemId); }
		static int Have(Dictionary<int, int> d, int id) { int n; return d.TryGetValue(id, out n) ? n : 0; }
		// A weapon's sale: its level's gold at the sell percent plus its grade's value, 20% more a
		// transcend (rounded each time), as the game's sell window shows.
		static int SellPrice(Dictionary<string, object> wd)
		{
			return Transcend(Account.WeaponLevelPrice.Take((int)wd["level"]).Sum() * Account.SellPercent / 100 + Account.WeaponValue[WeaponTable.GetWeaponGrade((int)wd["weaponId"])], (int)wd["transcend"]);
		}
		// A game class's object made without its constructor (a MonoBehaviour's would register it
		// with the engine), for its tables.
		static T Table<T>() { return (T)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(T)); }
		static WeaponDataManager WeaponTableOf()
		{
			WeaponDataManager t = Table<WeaponDataManager>();
			t.needExp = Account.WeaponNeedExp; t.price = Account.WeaponLevelPrice; t.weaponValue = Account.WeaponValue; t.gradeUpPrices = Account.WeaponGradeUpPrices;
			return t;
		}
		// A material's level-up exp as WeaponDataManager.GetLevelUpMatExp counts it (whose exp
		// weapon check needs the lobby's WeaponLobby): its grade's value and the exp of its levels
		// at the exp percent, half again for an exp weapon (490-499).
		static int MatExp(int weaponId, int level)
		{
			int exp = (WeaponTable.GetWeaponValue(WeaponTable.GetWeaponGrade(weaponId)) + Account.WeaponNeedExp.Take(level).Sum()) * Account.FcExpPercent / 100;
			return weaponId >= 490 && weaponId < 500 ? UnityEngine.Mathf.RoundToInt(exp * 1.5f) : exp;
		}
		// A character's prices: gold, and jewels marked as the game reads them (100000000 + jewels).
		static int[] CharacPrices(int id) { return new[] { id, 1000 * Account.Grade(id), 100000000 + 10 * Account.Grade(id) }; }
		// The server keeps no play progress: only the free heart quests (29, 30) are reached.
		static bool Reached(int quest) { return quest == 29 || quest == 30; }
		// A climb-top run's score as the game totals it.
		static int Total(int[] score) { ClimbScoreInform s = new ClimbScoreInform(score); return s.timeScore + s.totalBonusScore; }
		// The climb-top rank and the ranked players: the one account, ranked once it has a run.
		int[] ClimbRank() { return new[] { a.climbScore != null ? 1 : -1, 1 }; }
		static Dictionary<string, object> Find(List<Dictionary<string, object>> list, int tableId) { return list.FirstOrDefault(x => (int)x["tableId"] == tableId) ?? throw new Fail(701); }

		// The account values ConnectServer.SetAccount reads.
		Dictionary<string, object> State()
		{
			return D("userLevel", new[] { a.money["exp"], a.maxExp, a.level }, "heart", D("passTime", a.heartPassTime, "curHeart", a.money["heart"], "maxHeart", a.maxHeart), "abillity", a.abillity,
				"stageLevel", a.stageLevel, "manaLevel", a.manaLevel, "tutoLevel", a.tutoLevel, "curTime", Account.Now);
		}

		// Adds to the account; the answer is the "rewards" ConnectServer.GetResource applies.
		// Pairs of key and amount; "weapon"/"magic" take a count (new ones, random id),
		// "item"/"charac" an [id, count] array.
		Dictionary<string, object> Give(params object[] kv)
		{
			Dictionary<string, object> got = new Dictionary<string, object>();
			for (int i = 0; i < kv.Length; i += 2)
			{
				string key = (string)kv[i];
				if (key == "weapon" || key == "magic")
				{
					List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
					for (int n = 0; n < Convert.ToInt32(kv[i + 1]); n++)
					{
						int id = _ran.Next(0, Account.Jobs);
						Dictionary<string, object> x = key == "weapon" ? a.NewWeapon(id) : a.NewMagic(id % 5);
						(key == "weapon" ? a.weapons : a.magics).Add(x);
						list.Add(x);
					}
					Add(got, key, list);
				}
				else if (key == "item" || key == "charac")
				{
					int[] idCount = (int[])kv[i + 1];
					Dictionary<int, int> d = key == "item" ? a.items : a.characs;
					d[idCount[0]] = Have(d, idCount[0]) + idCount[1];
					Add(got, key, new List<int[]> { idCount });
				}
				else
				{
					a.money[key] += Convert.ToInt32(kv[i + 1]);
					got[key] = (got.ContainsKey(key) ? (int)got[key] : 0) + Convert.ToInt32(kv[i + 1]);
				}
			}
			while (a.money["exp"] >= a.maxExp) { a.money["exp"] -= a.maxExp; a.level++; }
			return got;
		}

		static void Add<T>(Dictionary<string, object> d, string key, List<T> vals)
		{
			if (d.ContainsKey(key)) ((List<T>)d[key]).AddRange(vals); else d[key] = vals;
		}

		// Spends from the account, all or nothing (701 when short); the answer is the "uses"
		// ConnectServer.UseResource applies. "weapon"/"magic" take table ids, "item" [id, count]
		// pairs.
		Dictionary<string, object> Take(params object[] kv)
		{
			Dictionary<string, object> used = new Dictionary<string, object>();
			for (int i = 0; i < kv.Length; i += 2)
			{
				string key = (string)kv[i];
				if (key == "weapon" || key == "magic")
				{
					int[] ids = (int[])kv[i + 1];
					List<Dictionary<string, object>> list = key == "weapon" ? a.weapons : a.magics;
					if (ids.Any(id => !list.Any(x => (int)x["tableId"] == id))) throw new Fail(701);
					used[key] = ids;
				}
				else if (key == "item")
				{
					int[] idCounts = (int[])kv[i + 1];
					for (int j = 0; j < idCounts.Length; j += 2)
						if (Have(idCounts[j]) < idCounts[j + 1]) throw new Fail(701);
					used[key] = Enumerable.Range(0, idCounts.Length / 2).Select(j => new[] { idCounts[j * 2], idCounts[j * 2 + 1] }).ToArray();
				}
				else
				{
					if (a.money[key] < Convert.ToInt32(kv[i + 1])) throw new Fail(701);
					used[key] = kv[i + 1];
				}
			}
			foreach (KeyValuePair<string, object> kv2 in used)
			{
				if (kv2.Key == "weapon" || kv2.Key == "magic")
					(kv2.Key == "weapon" ? a.weapons : a.magics).RemoveAll(x => ((int[])kv2.Value).Contains((int)x["tableId"]));
				else if (kv2.Key == "item")
					foreach (int[] idCount in (int[][])kv2.Value)
					{
						a.items[idCount[0]] -= idCount[1];
						if (a.items[idCount[0]] <= 0) a.items.Remove(idCount[0]);
					}
				else
					a.money[kv2.Key] -= Convert.ToInt32(kv2.Value);
			}
			return used;
		}

		// A week of attendance rewards [type, count]; the first lobby entry of a day posts that
		// day's reward and answers the day (0 when already counted today).
		static readonly int[][] Attendance = { new[] { 5000, 1000 }, new[] { 5004, 10 }, new[] { 5000, 2000 }, new[] { 5004, 20 }, new[] { 5000, 3000 }, new[] { 5004, 30 }, new[] { 5004, 100 } };

		// The day's quests: index (a bit of everydayQuest once received), reward type and count.
		static readonly int[][] DailyQuests = { new[] { 29, 5003, 15 }, new[] { 30, 5003, 15 }, new[] { 0, 5002, 3 }, new[] { 1, 5000, 1500 }, new[] { 2, 5004, 5 } };

		IEnumerable<int[]> DailyQuestList()
		{
			return DailyQuests.Select(q => new[] { q[0], (a.everydayQuest >> q[0] & 1u) != 0 ? -1 : 0 });
		}

		int Attend()
		{
			if (a.attendanceDate == DateTime.UtcNow.Date) return 0;
			a.attendanceDate = DateTime.UtcNow.Date;
			int[] reward = Attendance[a.attendanceDay % Attendance.Length];
			a.Post(reward[0], reward[1]);
			return ++a.attendanceDay;
		}

		static object[] Good(int id) { object[] g = Goods.FirstOrDefault(x => (int)x[0] == id); if (g == null) throw new Fail(700); return g; }
		static object[] Good(string iabId) { object[] g = Goods.FirstOrDefault(x => (string)x[5] == iabId); if (g == null) throw new Fail(700); return g; }

		// In-app goods (cost type koreanDollor) are only delivered through ReqCheckReceipt.
		Dictionary<string, object> Buy(object[] g)
		{
			if ((int)g[1] == 5010) throw new Fail(702);
			Dictionary<string, object> uses = Take(Key((int)g[1]), g[2]);
			return D("uses", uses, "rewards", Give(g[3], g[4]));
		}

		Dictionary<string, object> Equip(int[] equip, int idx, int tableId)
		{
			int pre = equip[idx];
			equip[idx] = tableId;
			return D("idx", idx, "preTableId", pre);
		}

		// The game's prices (ExtractionWindow, WeaponDataManager, MagicDataManager): powder of the
		// grade (30% more with the extraction ability, 17), a random amount of the range the window
		// shows; a weapon sells for its level prices' sell percent and its grade's value, an
		// artifact by its grade and level; a weapon's transcends add 20% each.
		Dictionary<string, object> SellOne(Dictionary<string, string> r, bool isExtraction)
		{
			bool isWeapon = Int(r, "isWeapon") > 0;
			int price = Price(isWeapon, Find(isWeapon ? a.weapons : a.magics, Int(r, "tableId")), isExtraction);
			Dictionary<string, object> uses = Take(isWeapon ? "weapon" : "magic", new[] { Int(r, "tableId") });
			return D("uses", uses, "rewards", Give(isExtraction ? "powder" : "gold", price));
		}

		int Price(bool isWeapon, Dictionary<string, object> x, bool isExtraction)
		{
			int itemId = (int)x[isWeapon ? "weaponId" : "itemId"], transcend = isWeapon ? (int)x["transcend"] : 0;
			int grade = isWeapon ? WeaponTable.GetWeaponGrade(itemId) : MagicTable.GetGrade(itemId);
			if (isExtraction)
			{
				int v = Account.PowderValue[grade];
				if (Ability(17)) v += (int)Math.Round(v * (30000 / 100000f));
				return Powder(v, transcend);
			}
			return isWeapon ? SellPrice(x) : MagicTable.GetSellPrice(grade, (int)x["level"]);
		}

		// Powder of a value, 20% more a transcend, a random amount of the range the windows show.
		int Powder(int v, int transcend)
		{
			v = Transcend(v, transcend);
			return _ran.Next(v - (int)Math.Ceiling(v * Account.PowderPercent / 100f), v + v * Account.PowderPercent / 100 + 1);
		}

		static int Transcend(int price, int transcend)
		{
			for (int i = 0; i < transcend; i++) price = (int)Math.Round(price * 1.2f);
			return price;
		}

		// The account's list as the game reads it: a comma list a column.
		Dictionary<string, object> GuerrillaList()
		{
			Func<int, string> col = c => string.Join(",", a.guerrillaItems.Select(g => g[c]));
			return D("itemIds", col(0), "itemCounts", col(1), "resourceTypes", col(2), "itemCosts", col(3), "discountRates", col(4), "isBuy", col(5));
		}

		Dictionary<string, object> StageOf(int stageId)
		{
			Dictionary<string, object> stage = Account.Stage(stageId);
			stage["clearCount"] = Have(a.stageClears, stageId);
			return stage;
		}

		// A stage's reward adds its gold and exp per wave reached; a clear adds the clear rewards
		// the lobby lists (all but the gold and exp of condition 0, which the waves give) and
		// records the stage.
		Dictionary<string, object> StageRewards(Dictionary<string, string> r)
		{
			int stageId = Int(r, "stageId"), waves = Int(r, "lastWave"), secs = Int(r, "seconds");
			Dictionary<string, object> stage = Account.Stage(stageId);
			bool isClear = Int(r, "isClear") > 0;
			List<object> got = new List<object> { "gold", (int)stage["waveGold"] * waves, "exp", (int)stage["waveExp"] * waves };
			int[] ids = (int[])stage["rewardId"], counts = (int[])stage["rewardCount"], conditions = (int[])stage["clearConditionIdx"];
			for (int i = 0; isClear && i < ids.Length; i++)
				if (conditions[i] != 0 || (ids[i] != 5000 && ids[i] != 5001)) got.AddRange(ids[i] < 500 ? new object[] { "charac", new[] { ids[i], counts[i] } } : new object[] { Key(ids[i]), counts[i] });
			Dictionary<string, object> rewards = Give(got.ToArray());
			bool isFinal = false;
			if (isClear)
			{
				a.stageClears[stageId] = Have(a.stageClears, stageId) + 1;
				a.stageBestSecs[stageId] = a.stageBestSecs.ContainsKey(stageId) ? Math.Min(a.stageBestSecs[stageId], secs) : secs;
				isFinal = stageId >= a.stageLevel;
				a.stageLevel = Math.Max(a.stageLevel, stageId);
				// A clear of the tutorial level's story stage (where it has none, of any stage) moves the
				// level on to the next one the game's story table gives a story stage, top bits kept.
				int lv = (int)(a.tutoLevel & 0x0FFFFFFF), next = lv + 1;
				if (lv >= 2 && lv < 100 && stageId >= Story.GetStageIdForGenStory(lv))
				{
					while (next < 100 && Story.GetStageIdForGenStory(next) == 0) next++;
					a.tutoLevel += (uint)(next - lv);
				}
			}
			return Merge(State(), D("isFinalStageClear", isFinal ? 1 : 0, "bestSecs", Have(a.stageBestSecs, stageId), "rewards", rewards));
		}

		Dictionary<string, object> MyRank()
		{
			return D("rank", 1, "name", a.name, "level", a.level, "characId", new[] { 0, 1, 2, 3 }, "characRank", new[] { 1, 1, 1, 1 }, "weaponId", new[] { 0, 1, 2, 3 },
				"weaponTypes", new[] { new[] { 0 }, new[] { 0 }, new[] { 0 }, new[] { 0 } }, "weaponStats", new[] { new[] { 1 }, new[] { 1 }, new[] { 1 }, new[] { 1 } },
				"score", a.climbScore, "transcends", new int[4], "totalScore", Total(a.climbScore));
		}
	}
}
