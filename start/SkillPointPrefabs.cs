// The skill points' data prefabs (SkillPoints/Prefabs/<id>), which the skill point window lists by
// tab and a stage loads for the skills learned.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public partial class GameStart
{
	// One prefab a line: its id, its class, its max points, then its own values (field=value, an
	// array as a comma list). The hundreds of an id are its tab (SkillPointWindow's blocks), which
	// opens at level 5 a tab (a rank) and costs a medal more a point than the one before. The
	// battle's main skills (luck shop, secret shop, 807 and 808, StageManager.MainSkillType)
	// exclude each other; the 800s are left out of fair games (PlayManager).
	static readonly string[] SkillPointTable =
	{
		// basics: bonus exp, attack rate, the battle's shops, start soul (1000 a point), range,
		// run speed, start dark soul and mana, mana regen
		"0 SP_BonusExp 5 pointPercent=1",
		"1 SP_AtkRate 5 pointPercent=1",
		"2 SP_AddLuckShop 5 exceptSkillIds=3,807,808",
		"3 SP_AddSecretShop 5 exceptSkillIds=2,807,808",
		"4 SP_StartSoul 5 soulAmount=1000",
		"5 SP_AtkRange 5",
		"6 SP_RunSpeed 5 pointPercent=2",
		"7 SP_StartDarkSoul 5 soulAmount=1",
		"8 SP_StartMana 5 manaUnit=100",
		"9 SP_ManaRegen 5 pointPercent=1",
		// compose
		"100 SP_GetSoulWhenCompose 5 pointPerUnit=10",
		"101 SP_GetDarksoulWhenCompose 5 percentPerUnit=1",
		"102 SP_GetDarksoulWhenComposeHelper 5 percentPerUnit=1 needMasterSkillIds=101",
		"103 SP_GetCharacWhenCompose 5 composeGrade=2 resultGradeOrId=1 pointPercent=2",
		"104 SP_CompDoppelGetSameCharac 5 gradeOrId=0 pointPercent=2",
		"105 SP_CompDoppelRS 5 pointPercent=2",
		"106 SP_GetSoulWhenComposeDoppel 5 pointPercent=2 soulAmount=10",
		// gamble
		"200 SP_ExpandSoulGamble 5 pointPercent=2",
		"201 SP_GambleLevelUp 5 pointPercent=5",
		"202 SP_GamblePercentUp 5 pointPercent=1",
		"203 SP_GetCharacWhenSuccessGamble 5 resultGradeOrId=2 pointPercent=5",
		"204 SP_GetCharacWithGambleCount 5 pointPercent=10",
		"205 SP_GetSoulWhenSuccessGamble 5 pointPercent=5 soulAmount=10",
		"206 SP_GetRsWhenGambleFailed 5 pointPercent=2",
		"207 SP_ReduceGambleCharacPrice 1 percentUnit_100=1",
		// waves and kills
		"300 SP_WaveGetSoul 5 waveSoul=10 pointPercent=10",
		"301 SP_WaveGetRS 5 pointPercent=5",
		"302 SP_GetCharacWhenKill 5 gradeOrId=1 pointPercent=1",
		"303 SP_GetDoppelWhenKillBoss 5 pointPercent=10",
		"304 SP_GenLackOfUnit 5",
		"305 SP_BonusStartCharac 5 grade=1 count=1 pointPercent=20",
		// units and sales
		"400 SP_FixAtkPowerUp 5 grade=1 powerUnit=5",
		"401 SP_WeaponBasePowerUp 5 pointerPercent=2",
		"402 SP_ReceiveRSPercentWhenSell 5 pointerPercent=2",
		"403 SP_AddSystem_SellAllGrade 1",
		"404 SP_DragonGenPercentUp 5 pointPercent=10",
		// the luck shop
		"500 SP_BonusStartLuckCard 5",
		"501 SP_ReducePriceOfLuckCard 5 percentUnit_100=5",
		"502 SP_SpringOfLuckCard 5 amount=10",
		"503 SP_GetLuckCardWhenKillBoss 5 pointPercent=10",
		"504 SP_GetLuckCardWhenGamble 5 pointPercent=5",
		// the secret shop
		"600 SP_DirectMakeSecretItem 5 percentUnit_100=5",
		"601 SP_FreeSecretItem 3",
		"602 SP_GetSecretItemWhenStone 5",
		"603 SP_IncSecretShopItemCount 1",
		"604 SP_ReduceItemCooltime 5 percentUnit_100=5",
		"605 SP_ReduceSecretShopPrice 5 percentUnit_100=5",
		// rewards and quests
		"700 SP_BonusMedalPercent 5 pointPercent=2",
		"701 SP_BonusQuestRewards 5 pointerPercent=2",
		"702 SP_CollectHeart 5 percent=2",
		"703 SP_DoubleSoulstone 5 pointPercent=2",
		"704 SP_GetDoubleQuestItem 5 pointPercent=2",
		"705 SP_GetDoubleRewards 5 pointPercent=2",
		"706 SP_GetDoubleRune 5 pointPercent=2",
		"707 SP_GetJewel 5 pointPercent=2",
		"708 SP_ResultTicketPercentUp 5 percentUnit=2",
		"709 SP_ReduceQuestCondition 5 percentUnit_100=5",
		// masters
		"800 SP_ReduceAbyssHp 5 percentUnit=5",
		"801 SP_AbyssDoppelPercentUp 5 percentUnit=1",
		"802 SP_AddMaxCharac 5",
		"803 SP_DoubleSoul 5",
		"804 SP_StartGamble 1",
		"805 SP_GetDoubleSkillPoint 1",
		"806 SP_SpecialQuest 5 percentUnit=1",
		"807 SP_WaveGenCharac 5 grade=1 pointPercent=10 exceptSkillIds=2,3,808",
		"808 SP_GetAbyssDoppelWhenSell 5 pointPercent=1 exceptSkillIds=2,3,807",
	};

	// The folder holds only these, with the peak marker (a plain marker without the battle's
	// ShowPeak script).
	static void RegisterSkillPoints()
	{
		Resources.OnlyRegisteredIn("SkillPoints/Prefabs");
		Resources.RegisterPrefab("SkillPoints/Prefabs/ShowPeak", g => Object.DestroyImmediate(g.GetComponent<ShowPeak>()));
		foreach (string row in SkillPointTable)
		{
			string[] cells = row.Split(' ');
			Resources.RegisterPrefab("SkillPoints/Prefabs/" + cells[0], g =>
			{
				SkillPointBase sp = (SkillPointBase)g.AddComponent(typeof(GameManager).Assembly.GetType(cells[1]));
				sp.id = int.Parse(cells[0]);
				sp.tapIdx = sp.id / 100;
				sp.unlockLevel = sp.tapIdx * 5;
				sp.maxPoint = int.Parse(cells[2]);
				sp.needPoint = sp.tapIdx + 1;
				foreach (string[] value in cells.Skip(3).Select(c => c.Split('=')))
				{
					FieldInfo f = sp.GetType().GetField(value[0]);
					f.SetValue(sp, f.FieldType == typeof(int[]) ? value[1].Split(',').Select(int.Parse).ToArray()
						: System.Convert.ChangeType(value[1], f.FieldType, CultureInfo.InvariantCulture));
				}
			});
		}
	}
}
