// Stand-in for the game's server: the one account it keeps in memory, and the plainest game data
// it serves (a few characters, weapons and artifacts of each grade, one per job, every monster id,
// stages built from their id). Currencies are keyed by the RewardType names ConnectServer reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class Account
	{
		// Grade g of characters and weapons starts at id GradeBase[g] (grade 1 at 0, ...); each has
		// one entry per job, 8 jobs.
		public static readonly int[] GradeBase = { 0, 0, 10, 50, 100, 200, 300 };
		public const int Jobs = 8;
		// Tutorial level of a player who has finished every tutorial (top four bits: serve
		// tutorials).
		public const uint ReturningTutoLevel = 0xF0000000u | 100u;
		// The game's transcend table (its WeaponDataManager): a transcend's gold and the points it
		// needs by the count it starts from, and the points a try gives.
		public static readonly int[] TranscendPrices = { 50000, 65000, 84500, 110000, 143000, 186250 };
		public static readonly int[] TranscendMaxPoints = { 1000, 1111, 1330, 2000, 2500, 3000 };
		public const int TranscendPoint = 1000;

		// The goods the guerrilla shop draws its list of three from: item id, count, cost type,
		// cost, discount rate.
		public static readonly int[][] GuerrillaGoods = {
			new[] { 101001, 1, 5000, 1000, 0 }, new[] { 101002, 1, 5004, 10, 10 }, new[] { 101003, 1, 5000, 2000, 0 },
			new[] { 101000, 2, 5000, 1500, 0 }, new[] { 110001, 5, 5004, 20, 20 }, new[] { 100004, 1, 5004, 30, 0 } };
		// The weapon and artifact tables the game keeps in its inspector (the start gives it these):
		// powder per grade, weapon value per grade, weapon price per level, the sell percent and the
		// powder range percent.
		public static readonly int[] PowderValue = { 10, 20, 30, 40, 50, 60, 70, 80 };
		public static readonly int[] WeaponValue = { 100, 200, 300, 400, 500, 600, 700, 800 };
		public static readonly int[] WeaponLevelPrice = Enumerable.Range(1, 50).Select(lv => 10 * lv).ToArray();
		public const int SellPercent = 50, PowderPercent = 10;
		// The weapon exp each level needs, the grade-up gold per grade and the level-up exp percent.
		public static readonly int[] WeaponNeedExp = Enumerable.Range(1, 50).Select(lv => 100 * lv).ToArray();
		public static readonly int[] WeaponGradeUpPrices = Enumerable.Range(1, 7).Select(g => 1000 * g).ToArray();
		public const int FcExpPercent = 100;

		public string userId = "1001";
		public string name;
		public uint tutoLevel;
		public readonly Dictionary<string, int> money = new Dictionary<string, int>();
		public int level, maxExp, maxHeart, heartPassTime, heartTime, stageLevel, manaLevel, abyssLevel, chapterReward;
		public uint everydayQuest;
		// Paid refreshes of the guerrilla shop's current list, and that list: item id, count,
		// cost type, cost, discount rate, bought (1).
		public int guerrillaResets;
		public readonly List<int[]> guerrillaItems = new List<int[]>();
		public int attendanceDay;
		public DateTime attendanceDate;
		public long[] abillity;
		public int weaponGroup, magicGroup;
		public int[] weaponEquip, magicEquip;
		public readonly List<Dictionary<string, object>> weapons = new List<Dictionary<string, object>>();
		public readonly List<Dictionary<string, object>> magics = new List<Dictionary<string, object>>();
		public readonly Dictionary<int, int> items = new Dictionary<int, int>();
		public readonly Dictionary<int, int> characs = new Dictionary<int, int>();
		public readonly Dictionary<int, int[]> skills = new Dictionary<int, int[]>();
		public readonly Dictionary<int, int> stageClears = new Dictionary<int, int>();
		public readonly Dictionary<int, int> stageBestSecs = new Dictionary<int, int>();
		public readonly List<int[]> goddess = new List<int[]>();
		public readonly List<int[]> temples = new List<int[]>();
		public readonly List<int[]> posts = new List<int[]>();
		// Achievements: category, index, count (-1: reward received), count to reach, reward type and count.
		public readonly List<int[]> achieves = new List<int[]>();
		public readonly HashSet<string> usedOrders = new HashSet<string>();
		// The server's notice (empty: none) and its web view event's seconds left (0: none).
		public string notice;
		public int webviewEventSeconds;
		// The best climb-top run (its score columns as ClimbScoreInform reads them; null: none) and
		// the abyss's summed play seconds.
		public int[] climbScore;
		public int abyssPlayTime;
		// The schedule, each [start (server seconds), hours, stage id]: the special dungeons that
		// run (a daily 500-599, a descend 10000-) and the events whose banner popup the lobby
		// shows (banner page "<id>.txt": 0 and the event's link).
		public readonly List<int[]> descends = new List<int[]>();
		public readonly List<int[]> events = new List<int[]>();
		int _nextTableId;

		public Account(bool returningPlayer)
		{
			Reset();
			if (returningPlayer)
			{
				name = GooglePlayGames.PlayGamesPlatform.PlayerIdSetting;
				tutoLevel = ReturningTutoLevel;
				PlayedAWhile();
				// the temples of chapters 1 to 3 (a temple's id is its chapter), last collected an hour
				// ago (a new player has none: the world map's chapter leads into its stages)
				for (int t = 1; t <= 3; t++)
					temples.Add(new[] { t, 1, 0, Now - 3600, 0, 0, 0 });
			}
		}

		// A player who has played a while: stages 1 to 76 cleared (the temples open, SelectStageItem),
		// a climb-top run and an abyss floor, a max-level red weapon pair and the gold of its first
		// transcend, a max-level artifact pair (grade-up), goddess 2 with her exp full and her
		// quest's materials and the gold temple's first level-up materials (the game's tables),
		// medals for skill points.
		void PlayedAWhile()
		{
			for (int s = 1; s <= 76; s++) { stageClears[s] = 1; stageBestSecs[s] = 300; }
			// stage 1's heroes, Valkyrie (100), bought in Tuto3, and the units stages 3 and 4 lead
			// to compose (10, 22, 50, 100; 11): a unit not owned is not composed into
			foreach (int c in TutoHeroes.Concat(new[] { 100, 10, 22, 11 })) characs[c] = 10;
			stageLevel = 76;
			climbScore = new[] { 0, 30, 600, 100, 10, 50, 0, 0 };
			abyssLevel = 1001; abyssPlayTime = 600;
			for (int i = 0; i < 2; i++)
			{
				Dictionary<string, object> wd = NewWeapon(300); wd["level"] = 40; weapons.Add(wd);
				Dictionary<string, object> md = NewMagic(2); md["level"] = 5; magics.Add(md);
			}
			GoddessLobby table = (GoddessLobby)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GoddessLobby));
			goddess.Add(new[] { 2, 1, table.GetGoddessNeedExp(2, 1) });
			money["gold"] += TranscendPrices[0];
			WorldMapLobby temple = (WorldMapLobby)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(WorldMapLobby));
			foreach (int[] mats in new[] { table.GetNeedQuestMats(2, 1), temple.GetTempleNeedLevelUpMats(1, 1) })
				for (int i = 0; i + 1 < mats.Length; i += 2)
					if (mats[i] == 5000) money["gold"] += mats[i + 1];
					else items[mats[i]] = (items.TryGetValue(mats[i], out int n) ? n : 0) + mats[i + 1];
			money["medal"] = 100;
		}

		// A new account: no name, tutorial level 0, a starting set of one character and weapon per
		// job (and the 10 the first tutorial composes), two artifacts, a few items and one post.
		public void Reset()
		{
			name = string.Empty;
			tutoLevel = 0;
			money.Clear();
			money["gold"] = 10000; money["jewel"] = 500; money["powder"] = 100; money["medal"] = 20; money["ticket"] = 5; money["exp"] = 0; money["heart"] = 30;
			level = 1; maxExp = 100; maxHeart = 30; heartPassTime = 0; heartTime = Now; stageLevel = 0; manaLevel = 0; abyssLevel = 1000; chapterReward = 0;
			climbScore = null; abyssPlayTime = 0;
			everydayQuest = 0; attendanceDay = 0; attendanceDate = DateTime.MinValue;
			guerrillaResets = 0;
			NewGuerrillaList(GuerrillaGoods);
			abillity = new long[] { 1, 3, 0, 0, 0 };
			weaponGroup = 0; magicGroup = 0;
			weaponEquip = Filled(24, -1);
			magicEquip = Filled(9, -1);
			weapons.Clear(); magics.Clear(); items.Clear(); characs.Clear(); skills.Clear();
			stageClears.Clear(); stageBestSecs.Clear(); goddess.Clear(); temples.Clear(); posts.Clear();
			_nextTableId = 1;
			for (int job = 0; job < Jobs; job++)
			{
				characs[job] = 10;
				weapons.Add(NewWeapon(job));
			}
			characs[TutoComposed] = 10;
			weapons.Add(NewWeapon(GradeBase[2]));
			// Two first-grade weapons at their max level (5), which grade up together.
			for (int id = 0; id < 2; id++) { Dictionary<string, object> wd = NewWeapon(id); wd["level"] = 5; weapons.Add(wd); }
			magics.Add(NewMagic(0));
			magics.Add(NewMagic(1));
			items[100000] = 3; items[100004] = 2; items[100005] = 1; items[110001] = 12; items[101001] = 6; items[190008] = 1;
			goddess.Add(new[] { 0, 1, 0 });
			goddess.Add(new[] { 1, 1, 0 });
			Post(5004, 100);
			achieves.Clear();
			achieves.Add(new[] { 0, 1100, 10, 10, 5004, 10 });
			achieves.Add(new[] { 1, 1200, 0, 5, 5000, 500 });
			// This week's notice and web view event, and a daily, a descend dungeon and an event
			// running since an hour ago for three days.
			notice = "Maintenance on Thursday 04:00-06:00";
			webviewEventSeconds = 3 * 86400;
			descends.Clear(); events.Clear();
			descends.Add(new[] { Now - 3600, 72, 501 });
			descends.Add(new[] { Now - 3600, 72, 10005 });
			events.Add(new[] { Now - 3600, 72, 7001 });
		}

		static int[] Filled(int count, int val)
		{
			int[] arr = new int[count];
			for (int i = 0; i < count; i++) arr[i] = val;
			return arr;
		}

		// The server's clock (unix seconds) runs with the engine's time, as the client counts its
		// own, from the process's start; the time before an engine reset (a restart) counts too.
		static readonly long Epoch = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		public static int Now
		{
			get { return (int)(Epoch + (long)UnityEngine.UnityPlayer.processClock); }
		}

		// Hearts come back as the client counts them (HeartData.UpdateHeartTimer): one for each 180
		// seconds past once more than 180 have passed, up to maxHeart; time past a full stock is lost.
		public void CountHearts()
		{
			int now = Now;
			heartPassTime += now - heartTime;
			heartTime = now;
			if (heartPassTime > 180)
			{
				int add = heartPassTime / 180;
				heartPassTime -= 180 * add;
				money["heart"] += Math.Min(add, Math.Max(maxHeart - money["heart"], 0));
			}
		}

		// Five options, one for each unlock level 10 to 50 (a red weapon's fifth counts from its
		// third transcend).
		public Dictionary<string, object> NewWeapon(int weaponId)
		{
			return new Dictionary<string, object> { { "tableId", _nextTableId++ }, { "weaponId", weaponId }, { "level", 1 }, { "exp", 0 },
				{ "type", new[] { 0, 1, 2, 3, 4 } }, { "stat", new[] { 10, 5, 3, 1, 1 } }, { "transcend", 0 }, { "transcendExp", 0 } };
		}

		// The guerrilla shop's list: the first three of the goods given, none bought.
		public void NewGuerrillaList(IEnumerable<int[]> goods)
		{
			guerrillaItems.Clear();
			guerrillaItems.AddRange(goods.Take(3).Select(g => g.Concat(new[] { 0 }).ToArray()));
		}

		// A post of a reward (a RewardType or an item id) kept for a day.
		public void Post(int type, int count)
		{
			posts.Add(new[] { _nextTableId++, 0, type, count, 86400 });
		}

		public Dictionary<string, object> NewMagic(int itemId)
		{
			return new Dictionary<string, object> { { "tableId", _nextTableId++ }, { "itemId", itemId }, { "level", 0 }, { "exp", 0 } };
		}

		// Grade of a character id (and of a weapon below 390), the game's GameManager.GetCharacGrade
		// (a GameManager made without its constructor); a weapon's is WeaponDataManager.GetWeaponGrade.
		static readonly GameManager CharacTable = (GameManager)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GameManager));
		public static int Grade(int id) { return CharacTable.GetCharacGrade(id); }

		// Stage 1, the first tutorial's stage, also gives the three characters the next tutorial
		// (Tuto3) needs owned to sell Valkyrie (100) for gold: her compose chart row, 50, and her
		// materials, 61 and 52 (ComposeChartManager), 10 souls each (owned).
		static readonly int[] TutoHeroes = { 50, 61, 52 };
		// The first tutorial (Stage1) has the unit 1 it brings out composed with a 3 into 10
		// (ComposeChartManager): stage 1 opens with a 3, and a new player's book has 10 grown. Its
		// last wave is 3, whose timer it holds (Stage1._BlockGameOver) for the field to be cleared.
		const int TutoComposed = 10, TutoWaves = 3;
		// The second tutorial's stage (Stage2) waits for wave 11 (its last step, CheckBoss).
		const int Tuto2Waves = 11;

		// The stages' opening units, as units 100 + id: 0, 0, 1 and 2 (key 0); the tutorial stages'
		// with the units their scripts lead: stage 1 a 3 (Stage1 composes it), stage 2 its unit 6
		// (Stage2), stages 3 and 4 also the materials of the units they lead the player to compose
		// (Stage3: 1+3, 6+3, 10+22+6, 50+61+52; Stage4: 1+4).
		static readonly Dictionary<int, int[]> TutoUnits = new Dictionary<int, int[]> { { 0, new[] { 100, 100, 101, 102 } }, { 1, new[] { 100, 103, 101, 102 } },
			{ 2, new[] { 100, 100, 101, 106 } }, { 3, new[] { 100, 100, 101, 102, 103, 106, 103, 106, 161, 152 } }, { 4, new[] { 100, 100, 101, 102, 104 } } };
		// The bosses' skills, each as PlayManager.GetMonSkillFromArrayData reads it (its id, then its
		// values: frames, percents, counts, a BuffType or DebuffType; a monster's haste, defence and
		// magic resistance are debuffs of a negative level), in the order its switch lists them;
		// from stage 11 on (after the tutorial stages) wave 5's and wave 10's bosses carry them
		// in turn, two a stage (stages 11 to 30 carry each).
		static readonly int[][] BossSkills = {
			new[] { 901 }, new[] { 902, 1200, 2 }, new[] { 903, 50, -50 }, new[] { 904, 50, 50 }, new[] { 905, 30, 600 }, new[] { 906, 2 }, new[] { 907, 30, 600 },
			new[] { 908, 30, 5 }, new[] { 909, 7, 20 }, new[] { 910, 3, 20 }, new[] { 911, 21, 20 }, new[] { 912, 23, 20 }, new[] { 913, 11, 20 }, new[] { 914, 19, 20 },
			new[] { 915, 600, 10, 1 }, new[] { 916, 20 }, new[] { 917 }, new[] { 918, 900, 1, 120 }, new[] { 919, 900 }, new[] { 920 }, new[] { 921, 8, -20 }, new[] { 922 },
			new[] { 926, 8 }, new[] { 307, 1 }, new[] { 308, -20 }, new[] { 309, -20 }, new[] { 306, -20 }, new[] { 313 }, new[] { 314 }, new[] { 315 }, new[] { 317 },
			new[] { 318 }, new[] { 319 }, new[] { 320 }, new[] { 985, 7, 10, 20 }, new[] { 986, 7, 10, 20 }, new[] { 987, 3, 10, 20 }, new[] { 988, 3, 10, 20 }, new[] { 989, 17, 10, 20 } };
		// The special dungeons' rules (a daily 500-599, a descend 10000-), as SpecialStageManager reads
		// them: at most 8 units and the grade upgrade 20% cheaper (1), knights' attack +10 (2), and
		// from wave 1 every second wave's monsters elite with hp regen (3).
		static readonly string[][] Specials = { new[] { "1", "1,8", "3,20" }, new[] { "2", "3,1,10" }, new[] { "3", "1,1,2,7,50" } };

		// A stage costs 5 hearts, a climb-top stage (600-699) 20.
		public static Dictionary<string, object> Stage(int stageId)
		{
			int chapter = stageId / 10 + 1;
			int[] heroes = stageId == 1 ? TutoHeroes : new int[0];
			int waves = stageId == 1 ? TutoWaves : stageId == 2 ? Tuto2Waves : 10;
			return new Dictionary<string, object> {
				{ "heart_bundleId", new[] { stageId / 100 == 6 ? 20 : 5, 0 } }, { "tw_ml_wmc_if", new[] { waves, 60, 10, 60 } }, { "waveExp", 10 * chapter }, { "waveGold", 50 * chapter },
				{ "clearConditionType", new[] { 0, 1, 2 }.Concat(heroes.Select(h => 0)).ToArray() }, { "rewardId", new[] { 5000, 5004, 5001 }.Concat(heroes).ToArray() },
				{ "rewardCount", new[] { 500 * chapter, 10, 50 * chapter }.Concat(heroes.Select(h => 10)).ToArray() },
				{ "clearConditionIdx", new[] { 0, 1, 2 }.Concat(heroes.Select(h => 0)).ToArray() }, { "clearCount", 0 }, { "firstBonusCount", 2 },
				{ "special", stageId / 100 == 5 || stageId / 10000 == 1 ? Specials : new string[0][] },
				{ "bossSkills", stageId > 10 && stageId < 500 ? new[] { 0, 1 }.Select(b => BossSkills[(2 * (stageId - 11) + b) % BossSkills.Length]).ToArray() : new int[0][] },
				{ "waveTimer", Filled(waves, 40) }, { "bossWave", new[] { 4, 9 } }, { "startGenCharacs", TutoUnits.TryGetValue(stageId, out int[] units) ? units : TutoUnits[0] },
				{ "monPath", new[] { new[] { -300, 200, 300, 200, 300, -200, -300, -200, -300, 200 } } },
				{ "characPos", new[] { -100, 50, 0, 50, 100, 50, -100, -50, 0, -50, 100, -50 } },
				// one monster a wave: index (wave - 1), id (its index: the row PvP looks a monster up by, as
				// PvpMonsterManager does), attribute, scale%, lift%, shadow%, hp, def, speed%, gold;
				// an abyss floor (1000-1999) adds its nucleus (390, AbyssStageManager's) at index 10;
				// hp is 100 * chapter at the first wave and grows 10 * chapter * (id's last digit + 1) a wave
				// (the chapter's last stage, id 9, 19, ..., 100 * chapter a wave), so the early stages are easier
				{ "monsters", Enumerable.Range(0, stageId / 1000 == 1 ? 11 : waves).Select(w => new[] { w, stageId / 1000 == 1 && w == 10 ? 390 : w, w % 3, 100, 675, 80, 10 * chapter * (10 + (stageId % 10 + 1) * w), w, 250, 10 }) } };
		}
	}
}
