// The weapons' data prefabs (Weapons/Prefabs/<weaponId>), which the weapon screens and a stage
// load: the weapon itself (its first WeaponBase, WP_BaseAtkPower: its attack power on the heroes of
// the slot it is equipped in) and its bonuses after it.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public partial class GameStart
{
	// A weapon's bonus a line: the weapon, the bonus, its unlock level (10, 20, 30: its row of the
	// weapon's type/stat), its class (10: any slot's) and its own fields' values in their order.
	static readonly object[][] WeaponBonuses = {
		new object[] { 10, typeof(WP_AccelShootObj), 10, 10, 10, 0.001f },
		new object[] { 11, typeof(WP_AtkPowerPercent), 10, 10, 10, 0.001f },
		new object[] { 12, typeof(WP_AtkPowerPercent_All), 10, 10, 10, 0.001f },
		new object[] { 13, typeof(WP_AtkPowerUpWithSoul), 10, 3 },
		new object[] { 14, typeof(WP_AtkRangeUp), 10, 10, 10, 0.001f },
		new object[] { 15, typeof(WP_AtkRatePercent), 10, 10, 10, 0.001f },
		new object[] { 16, typeof(WP_AttributeReceiveDamageUp), 10, 10, 0, 10, 0.001f },
		new object[] { 17, typeof(WP_BonusAtkPower), 10, 10, 10, 0.001f },
		new object[] { 50, typeof(WP_BonusAttributePower), 10, 10, 10, 0.001f },
		new object[] { 51, typeof(WP_BonusDamToStone), 10, 10, 10, 0.001f },
		new object[] { 52, typeof(WP_BonusStartCharac), 10, 10, 10, 0.001f },
		new object[] { 53, typeof(WP_BossAddDamage), 10, 10, 10, 0.001f },
		new object[] { 54, typeof(WP_BossBonusJewel), 10, 10, 10, 0.001f },
		new object[] { 55, typeof(WP_BossReduceRunSpeed), 10, 10, 10, 0.001f },
		new object[] { 56, typeof(WP_Critical), 10, 10, 10, 0.001f },
		new object[] { 57, typeof(WP_DoubleSoulPercent), 10, 10, 10, 0.001f },
		new object[] { 100, typeof(WP_GamblePercentUp), 10, 10, 10, 0.001f },
		new object[] { 101, typeof(WP_GameEndBonusExp), 10, 10, 10, 0.001f },
		new object[] { 102, typeof(WP_GameEndBonusGold), 10, 10, 10, 0.001f },
		new object[] { 103, typeof(WP_GenLackOfUnit), 10, 10, 10, 0.001f },
		new object[] { 104, typeof(WP_GetDarksoulWhenCompose), 10, 10, 10, 0.001f },
		new object[] { 105, typeof(WP_GetDarksoulWhenKill), 10, 10, 10f, 0.001f },
		new object[] { 106, typeof(WP_GetDarksoulWhenSell), 10, 10, 10, 0.001f },
		new object[] { 107, typeof(WP_GetDarksoulWhenSellDoppel), 10, 10, 10, 0.001f },
		new object[] { 200, typeof(WP_GetDoppelWhenKill), 10, 10, 10f, 0.001f },
		new object[] { 201, typeof(WP_GetJewelPercentUpWhenSell), 10, 10, 10, 0.001f },
		new object[] { 202, typeof(WP_GetLuckcardWhenKillBoss), 10, 10, 10, 0.001f },
		new object[] { 203, typeof(WP_GetSoulWhenCompose), 10, 10, 10, 0.001f },
		new object[] { 204, typeof(WP_GetSoulWhenComposeDoppel), 10, 10, 10, 0.001f },
		new object[] { 205, typeof(WP_GiveKillSkill), 10, 10, new[] { 5 } },
		new object[] { 206, typeof(WP_Grade1PercentUp), 10, 10, 6, 10, 0.001f },
		new object[] { 207, typeof(WP_GradeAtkPowerPercent), 10, 10, 1, 10, 0.001f },
		new object[] { 300, typeof(WP_ExpandMaxCharacCount), 10, 10, 5, 0.001f },
		new object[] { 301, typeof(WP_IncSkillFirePercent), 10, 10, 10f },
		new object[] { 302, typeof(WP_ManaMax), 10, 10, 10, 0.001f },
		new object[] { 303, typeof(WP_ManaRegen), 10, 10, 10, 0.001f },
		new object[] { 304, typeof(WP_MedalPercentUp), 10, 10, 10, 0.001f },
		new object[] { 305, typeof(WP_PowerUp_Dot), 10, 10, 10, 0.001f },
		new object[] { 306, typeof(WP_PowerUp_Fix), 10, 10, 10, 0.001f },
		new object[] { 307, typeof(WP_PowerUp_Per), 10, 10, 10, 0.001f },
		new object[] { 390, typeof(WP_QuestPercentUp), 10, 10, 10, 0.001f },
		new object[] { 391, typeof(WP_ReceiveDoppleEveryWave), 10, 10, 10, 0.001f },
		new object[] { 392, typeof(WP_ReduceClassUpgradePrice), 10, 10, 10, 0.001f },
		new object[] { 393, typeof(WP_ReduceItemCooltime), 10, 10, 10, 0.001f },
		new object[] { 394, typeof(WP_ReduceNeedMana), 10, 10, 10, 0.001f },
		new object[] { 395, typeof(WP_ReducePriceOfLuckCard), 10, 10, 10, 0.001f },
		new object[] { 396, typeof(WP_ReduceSecretShopPrice), 10, 10, 10f, 0.001f },
		new object[] { 300, typeof(WP_RandomSkill), 20, 10 },
		new object[] { 301, typeof(WP_RandomSkill_Attack), 20, 10 },
		new object[] { 302, typeof(WP_RandomSkill_Support), 20, 10 },
		new object[] { 303, typeof(WP_RandomSpecialSkill), 20, 10 },
		new object[] { 304, typeof(WP_RandomUniqueSkill), 20, 10, 0 },
		new object[] { 305, typeof(WP_RandomSkill_Dynamic), 20, 10, 3 },
		new object[] { 306, typeof(WP_AddRandomSkill), 20, 10, new[] { 6 } },
		new object[] { 307, typeof(WP_ReduceSecretShopResetPrice), 20, 10, 10, 0.001f },
		new object[] { 390, typeof(WP_ReduceSkillAtkCountPercent), 20, 10, 10, 0.001f },
		new object[] { 391, typeof(WP_ReduceSkillCooltime), 20, 10, 10, 0.001f },
		new object[] { 392, typeof(WP_ReduceSkillFirePercent), 20, 10, 10, 0.001f },
		new object[] { 393, typeof(WP_ReduceStoneDef), 20, 10, 10, 0.001f },
		new object[] { 394, typeof(WP_RunSpeedUp), 20, 10, 10, 0.001f },
		new object[] { 395, typeof(WP_SageGivePolymorph), 20, 10 },
		new object[] { 396, typeof(WP_SpringOfLuckCard), 20, 10, 10, 0.001f },
		new object[] { 300, typeof(WP_BonusSoul), 30, 10, 10, 0.001f },
		new object[] { 301, typeof(WP_StrengthenWithAttribute), 30, 10, 0, 10, 0.001f },
	};

	/// <summary>
	/// Walks GradeBase from index 1, so entry 0 gives no weapons. For each grade it registers Jobs
	/// consecutive ids starting at that grade's base: with a base of 100 and Jobs of 8, that is 100
	/// through 107. The fixed range 390 to 396 is registered after all grades, so a grade whose
	/// range covers those ids calls Weapon twice for them.
	/// </summary>
	static void RegisterWeapons()
	{
		// Each weapon of the server stand-in's grades.
		for (int g = 1; g < GameServer.Account.GradeBase.Length; g++)
			for (int id = GameServer.Account.GradeBase[g]; id < GameServer.Account.GradeBase[g] + GameServer.Account.Jobs; id++)
				Weapon(id);
		// And the legend weapons (390-396) the abilities give, which the weapon inform window reads.
		for (int id = 390; id < 397; id++)
			Weapon(id);
	}

	/// <summary>
	/// Registers one prefab builder for the id. The builder receives the new GameObject and fills
	/// it from the rows of WeaponBonuses whose first column equals the id.
	/// </summary>
	static void Weapon(int id)
	{
		// The resource path is the folder plus the decimal id, so id 205 becomes
		// Weapons/Prefabs/205.
		Resources.RegisterPrefab("Weapons/Prefabs/" + id, g =>
		{
			// Added for every id, even one with no matching row, so such an id yields a weapon
			// with only its base attack power.
			g.AddComponent<WP_BaseAtkPower>();
			// Rows match on the id alone and are taken in table order, so id 300 gets
			// WP_ExpandMaxCharacCount at level 10, then WP_RandomSkill at 20, then WP_BonusSoul at
			// 30. Every first cell must be a boxed int, or the unboxing cast throws.
			foreach (object[] b in WeaponBonuses.Where(b => (int)b[0] == id))
			{
				// AddComponent by Type returns a Component, and the cast throws
				// InvalidCastException if a row names a type that does not derive from WeaponBase.
				WeaponBase bonus = (WeaponBase)g.AddComponent((Type)b[1]);
				// Columns 2 and 3 are unboxed as int, so a float in either cell throws
				// InvalidCastException.
				bonus.unlockLevel = (int)b[2];
				bonus.mustClassType = (int)b[3];
				// Collects the public instance fields declared on subclasses of WeaponBase,
				// leaving out those declared on WeaponBase or above it. The row's remaining cells
				// are matched to these by position, in the order GetFields returns them.
				FieldInfo[] own = ((Type)b[1]).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType.IsSubclassOf(typeof(WeaponBase))).ToArray();
				// Cell i goes to field i-4. A row shorter than the field list leaves later fields
				// at their defaults, and a longer one throws IndexOutOfRangeException. Row 13 has
				// no cells past the class, so WP_AtkPowerUpWithSoul only gets unlock level 10 and
				// class 3. Row 205 sets its first own field to the array {5}.
				for (int i = 4; i < b.Length; i++) own[i - 4].SetValue(bonus, b[i]);
			}
		});
	}
}
