// Stand-in for the game's server: the one account it keeps in memory, and the plainest game data
// it serves (a few characters, weapons and artifacts of each grade, one per job, every monster id,
// stages built from their id). Currencies are keyed by the RewardType names ConnectServer reads.
using System;
using System.Collections.Generic;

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

		public string userId = "1001";
		public string name;
		public uint tutoLevel;
		public readonly Dictionary<string, int> money = new Dictionary<string, int>();
		public int level, maxExp, maxHeart, heartPassTime, stageLevel, manaLevel, abyssLevel, chapterReward;
		public uint everydayQuest;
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
		public readonly HashSet<string> usedOrders = new HashSet<string>();
		int _nextTableId;

		public Account(bool returningPlayer)
		{
			Reset();
			if (returningPlayer)
			{
				name = "Player";
				tutoLevel = ReturningTutoLevel;
			}
		}

		// A new account: no name, tutorial level 0, a starting set of one character and weapon per
		// job, two artifacts, a few items and one post.
		public void Reset()
		{
			name = string.Empty;
			tutoLevel = 0;
			money.Clear();
			money["gold"] = 10000; money["jewel"] = 500; money["powder"] = 100; money["medal"] = 20; money["ticket"] = 5; money["exp"] = 0; money["heart"] = 30;
			level = 1; maxExp = 100; maxHeart = 30; heartPassTime = 0; stageLevel = 0; manaLevel = 0; abyssLevel = 1000; chapterReward = 0;
			everydayQuest = 0; attendanceDay = 0; attendanceDate = DateTime.MinValue;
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
			weapons.Add(NewWeapon(GradeBase[2]));
			magics.Add(NewMagic(0));
			magics.Add(NewMagic(1));
			items[100000] = 3; items[100004] = 2; items[100005] = 1; items[110001] = 1; items[101001] = 6;
			goddess.Add(new[] { 0, 1, 0 });
			goddess.Add(new[] { 1, 1, 0 });
			for (int t = 0; t < 3; t++)
				temples.Add(new[] { t, 1, 0, Now, 0, 0, 0 });
			Post(5004, 100);
		}

		static int[] Filled(int count, int val)
		{
			int[] arr = new int[count];
			for (int i = 0; i < count; i++) arr[i] = val;
			return arr;
		}

		public static int Now
		{
			get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		public Dictionary<string, object> NewWeapon(int weaponId)
		{
			return new Dictionary<string, object> { { "tableId", _nextTableId++ }, { "weaponId", weaponId }, { "level", 1 }, { "exp", 0 },
				{ "type", new[] { 0, 1, 2, 3 } }, { "stat", new[] { 10, 5, 3, 1 } }, { "transcend", 0 }, { "transcendExp", 0 } };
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

		// Grade of a character or weapon id, as the game reads it (1 for ids 0-9, 2 for 10-49, ...).
		public static int Grade(int id)
		{
			int g = 1;
			while (g + 1 < GradeBase.Length && id >= GradeBase[g + 1]) g++;
			return g;
		}

		public static Dictionary<string, object> Stage(int stageId)
		{
			int chapter = stageId / 10 + 1;
			return new Dictionary<string, object> {
				{ "heart_bundleId", new[] { 5, 0 } }, { "tw_ml_wmc_if", new[] { 10, 60, 10, 60 } }, { "waveExp", 10 * chapter }, { "waveGold", 50 * chapter },
				{ "clearConditionType", new[] { 0, 1, 2 } }, { "rewardId", new[] { 5000, 5004, 5001 } }, { "rewardCount", new[] { 500 * chapter, 10, 50 * chapter } },
				{ "clearConditionIdx", new[] { 0, 1, 2 } }, { "clearCount", 0 }, { "firstBonusCount", 2 }, { "special", new int[0][] }, { "bossSkills", new int[0][] },
				{ "waveTimer", Filled(10, 1800) }, { "bossWave", new[] { 9 } }, { "startGenCharacs", new int[0] },
				{ "monPath", new[] { new[] { -300, 200, 300, 200, 300, -200, -300, -200, -300, 200 } } },
				{ "characPos", new[] { -100, 50, 0, 50, 100, 50, -100, -50, 0, -50, 100, -50 } } };
		}
	}
}
