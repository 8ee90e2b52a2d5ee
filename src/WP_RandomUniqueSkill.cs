/*
 * Wraps one unique effect, chosen by the skillType field, whose strength tier depends on the
 * transcend count. The tier passed to GetOption is max(0, transcend − 4): counts up to 4 give 0, 5
 * gives 1 and 6 gives 2. Init previews the effect only from transcend 1, using a throwaway
 * GameObject, and adds a condition line in front when transcend is below 3. InGameInit installs
 * the effect on this weapon only from transcend 3. GetOption turns the tier into each effect's
 * base and step values.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_RandomUniqueSkill : WeaponBase
{
	public int skillType;

	/// <summary>
	/// skillType picks the effect, not the type argument; type and stat are only forwarded to the
	/// effect's own Init.
	/// </summary>
	public override int Init(int type, int stat)
	{
		// A null counter is replaced with a zero one so the checks below can read Value. At zero
		// the method falls through to the empty result.
		if (_transcendCount == null)
		{
			_transcendCount = new MySecurityInt(0);
		}
		if (stat >= 0 && _transcendCount.Value >= 1)
		{
			GameObject gameObject = new GameObject();
			WeaponBase option = GetOption(gameObject, skillType, Mathf.Max(0, _transcendCount.Value - 4));
			int result = option.Init(type, stat);
			informStringList = option.informStringList;
			Object.Destroy(gameObject);
			// At transcend 1 or 2, every text line containing ", " is dropped and a condition line
			// is put first. From transcend 3 the effect's text is kept unchanged.
			if (_transcendCount.Value < 3)
			{
				for (int i = 0; i < informStringList.Count; i++)
				{
					if (informStringList[i].Contains(", "))
					{
						// The i-- step re-tests the same index after RemoveAt shifts the next line
						// into it, so consecutive matching lines are all removed.
						informStringList.RemoveAt(i--);
					}
				}
				informStringList.Insert(0, Localization.Get("@WP_RandomUniqueSkillCondition"));
			}
			return result;
		}
		// Reached with a negative stat or a transcend count below 1: the text is empty and the
		// result is 0.
		informStringList = new List<string>();
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		// Below transcend 3 nothing is attached, and informStringList is left as it was.
		if (_transcendCount.Value >= 3)
		{
			WeaponBase option = GetOption(base.gameObject, skillType, Mathf.Max(0, _transcendCount.Value - 4));
			CopyBaseTo(option);
			option.InGameInit(isPvp);
			informStringList = option.informStringList;
		}
	}

	/// <summary>
	/// Sixteen effects, 0 to 15, with null for any other index. Several values are written as
	/// formulas in level; for example, 1 + 2 × level gives 1, 3 and 5 for levels 0 to 2. A ternary
	/// testing level == 2 gives the other value to every other level. A chain testing 0 and then 1
	/// gives its last value to level 2 and above.
	/// </summary>
	private WeaponBase GetOption(GameObject go, int idx, int level)
	{
		switch (idx)
		{
		case 0:
		{
			WP_GetDarksoulWhenKill wP_GetDarksoulWhenKill = go.AddComponent<WP_GetDarksoulWhenKill>();
			CopyBaseTo(wP_GetDarksoulWhenKill);
			wP_GetDarksoulWhenKill.unlockLevel = unlockLevel;
			wP_GetDarksoulWhenKill.mustClassType = mustClassType;
			// Levels 0, 1 and 2 give 0.1, 0.2 and 0.3.
			wP_GetDarksoulWhenKill.percent = 0.1f + (float)level * 0.1f;
			wP_GetDarksoulWhenKill.interpolateValueUnit = ((level == 2) ? 0.00004f : 0.00003f);
			return wP_GetDarksoulWhenKill;
		}
		case 1:
		{
			WP_ReducePriceOfLuckCard wP_ReducePriceOfLuckCard = go.AddComponent<WP_ReducePriceOfLuckCard>();
			CopyBaseTo(wP_ReducePriceOfLuckCard);
			wP_ReducePriceOfLuckCard.unlockLevel = unlockLevel;
			wP_ReducePriceOfLuckCard.mustClassType = mustClassType;
			wP_ReducePriceOfLuckCard.percent = 1 + level * 2;
			wP_ReducePriceOfLuckCard.interpolateValueUnit = 0.0004f + (float)level * 0.0003f;
			return wP_ReducePriceOfLuckCard;
		}
		case 2:
		{
			WP_GenLackOfUnit wP_GenLackOfUnit = go.AddComponent<WP_GenLackOfUnit>();
			CopyBaseTo(wP_GenLackOfUnit);
			wP_GenLackOfUnit.unlockLevel = unlockLevel;
			wP_GenLackOfUnit.mustClassType = mustClassType;
			// 20, 40 and 60 for levels 0 to 2, with a fixed step.
			wP_GenLackOfUnit.percent = 20 + level * 20;
			wP_GenLackOfUnit.interpolateValueUnit = 0.006f;
			return wP_GenLackOfUnit;
		}
		case 3:
		{
			WP_ReduceItemCooltime wP_ReduceItemCooltime = go.AddComponent<WP_ReduceItemCooltime>();
			CopyBaseTo(wP_ReduceItemCooltime);
			wP_ReduceItemCooltime.unlockLevel = unlockLevel;
			wP_ReduceItemCooltime.mustClassType = mustClassType;
			// 5 × (level + 1) gives 5, 10 and 15.
			wP_ReduceItemCooltime.percent = 5 * (level + 1);
			wP_ReduceItemCooltime.interpolateValueUnit = ((level == 2) ? 0.0015f : 0.001f);
			return wP_ReduceItemCooltime;
		}
		case 4:
		{
			WP_BossBonusJewel wP_BossBonusJewel = go.AddComponent<WP_BossBonusJewel>();
			CopyBaseTo(wP_BossBonusJewel);
			wP_BossBonusJewel.unlockLevel = unlockLevel;
			wP_BossBonusJewel.mustClassType = mustClassType;
			// Quadratic in level: 5, 10 and 25 for levels 0 to 2.
			wP_BossBonusJewel.percent = 5 + level * level * 5;
			wP_BossBonusJewel.interpolateValueUnit = ((level == 2) ? 0.0015f : 0.0005f);
			return wP_BossBonusJewel;
		}
		case 5:
		{
			WP_GetSoulWhenCompose wP_GetSoulWhenCompose = go.AddComponent<WP_GetSoulWhenCompose>();
			CopyBaseTo(wP_GetSoulWhenCompose);
			wP_GetSoulWhenCompose.unlockLevel = unlockLevel;
			wP_GetSoulWhenCompose.mustClassType = mustClassType;
			// Only level 0 differs: it gets 5, and level 1 and above get 10.
			wP_GetSoulWhenCompose.percent = ((level == 0) ? 5 : 10);
			wP_GetSoulWhenCompose.interpolateValueUnit = ((level == 2) ? 0.002f : 0.001f);
			return wP_GetSoulWhenCompose;
		}
		case 6:
		{
			WP_GetLuckcardWhenKillBoss wP_GetLuckcardWhenKillBoss = go.AddComponent<WP_GetLuckcardWhenKillBoss>();
			CopyBaseTo(wP_GetLuckcardWhenKillBoss);
			wP_GetLuckcardWhenKillBoss.unlockLevel = unlockLevel;
			wP_GetLuckcardWhenKillBoss.mustClassType = mustClassType;
			wP_GetLuckcardWhenKillBoss.percent = 1 + level * 2;
			wP_GetLuckcardWhenKillBoss.interpolateValueUnit = ((level == 0) ? 0.0004f : ((level == 1) ? 0.0006f : 0.001f));
			return wP_GetLuckcardWhenKillBoss;
		}
		case 7:
		{
			WP_GetDarksoulWhenCompose wP_GetDarksoulWhenCompose = go.AddComponent<WP_GetDarksoulWhenCompose>();
			CopyBaseTo(wP_GetDarksoulWhenCompose);
			wP_GetDarksoulWhenCompose.unlockLevel = unlockLevel;
			wP_GetDarksoulWhenCompose.mustClassType = mustClassType;
			wP_GetDarksoulWhenCompose.percent = 1 + level * 2;
			wP_GetDarksoulWhenCompose.interpolateValueUnit = ((level == 2) ? 0.0005f : 0.0004f);
			return wP_GetDarksoulWhenCompose;
		}
		case 8:
		{
			WP_PowerUp_Dot wP_PowerUp_Dot = go.AddComponent<WP_PowerUp_Dot>();
			CopyBaseTo(wP_PowerUp_Dot);
			wP_PowerUp_Dot.unlockLevel = unlockLevel;
			wP_PowerUp_Dot.mustClassType = mustClassType;
			// 100 and 150 for levels 0 and 1, then 250 for level 2 and above.
			wP_PowerUp_Dot.percent = ((level == 0) ? 100 : ((level == 1) ? 150 : 250));
			wP_PowerUp_Dot.interpolateValueUnit = 0.02f;
			return wP_PowerUp_Dot;
		}
		case 9:
		{
			WP_GetSoulWhenComposeDoppel wP_GetSoulWhenComposeDoppel = go.AddComponent<WP_GetSoulWhenComposeDoppel>();
			CopyBaseTo(wP_GetSoulWhenComposeDoppel);
			wP_GetSoulWhenComposeDoppel.unlockLevel = unlockLevel;
			wP_GetSoulWhenComposeDoppel.mustClassType = mustClassType;
			wP_GetSoulWhenComposeDoppel.percent = 1 + level * 2;
			wP_GetSoulWhenComposeDoppel.interpolateValueUnit = ((level == 0) ? 0.0004f : ((level == 1) ? 0.0007f : 0.0015f));
			return wP_GetSoulWhenComposeDoppel;
		}
		case 10:
		{
			WP_GetDarksoulWhenSellDoppel wP_GetDarksoulWhenSellDoppel = go.AddComponent<WP_GetDarksoulWhenSellDoppel>();
			CopyBaseTo(wP_GetDarksoulWhenSellDoppel);
			wP_GetDarksoulWhenSellDoppel.unlockLevel = unlockLevel;
			wP_GetDarksoulWhenSellDoppel.mustClassType = mustClassType;
			wP_GetDarksoulWhenSellDoppel.percent = 5 * (level + 1);
			// Both values scale with level + 1: 5, 10 and 15, with steps 0.0015, 0.003 and 0.0045.
			wP_GetDarksoulWhenSellDoppel.interpolateValueUnit = 0.0015f * (float)(level + 1);
			return wP_GetDarksoulWhenSellDoppel;
		}
		case 11:
		{
			WP_GetDoppelWhenKill wP_GetDoppelWhenKill = go.AddComponent<WP_GetDoppelWhenKill>();
			CopyBaseTo(wP_GetDoppelWhenKill);
			wP_GetDoppelWhenKill.unlockLevel = unlockLevel;
			wP_GetDoppelWhenKill.mustClassType = mustClassType;
			// 0.1, 0.15 and 0.2 across levels 0 to 2.
			wP_GetDoppelWhenKill.percent = 0.1f + (float)level * 0.05f;
			wP_GetDoppelWhenKill.interpolateValueUnit = ((level == 0) ? 0.00001f : ((level == 1) ? 0.00015f : 0.0003f));
			return wP_GetDoppelWhenKill;
		}
		case 12:
		{
			WP_ReduceSecretShopResetPrice wP_ReduceSecretShopResetPrice = go.AddComponent<WP_ReduceSecretShopResetPrice>();
			CopyBaseTo(wP_ReduceSecretShopResetPrice);
			wP_ReduceSecretShopResetPrice.unlockLevel = unlockLevel;
			wP_ReduceSecretShopResetPrice.mustClassType = mustClassType;
			wP_ReduceSecretShopResetPrice.percent = 5 * (level + 1);
			wP_ReduceSecretShopResetPrice.interpolateValueUnit = ((level == 2) ? 0.0015f : 0.001f);
			return wP_ReduceSecretShopResetPrice;
		}
		case 13:
		{
			WP_AtkPowerPercent_All wP_AtkPowerPercent_All = go.AddComponent<WP_AtkPowerPercent_All>();
			CopyBaseTo(wP_AtkPowerPercent_All);
			wP_AtkPowerPercent_All.unlockLevel = unlockLevel;
			wP_AtkPowerPercent_All.mustClassType = mustClassType;
			// 5, 10 and 15 across levels 0 to 2.
			wP_AtkPowerPercent_All.atkPowerPercent = 5 + 5 * level;
			wP_AtkPowerPercent_All.interpolateValueUnit = ((level == 2) ? 0.0015f : 0.001f);
			return wP_AtkPowerPercent_All;
		}
		case 14:
		{
			WP_SpringOfLuckCard wP_SpringOfLuckCard = go.AddComponent<WP_SpringOfLuckCard>();
			CopyBaseTo(wP_SpringOfLuckCard);
			wP_SpringOfLuckCard.unlockLevel = unlockLevel;
			wP_SpringOfLuckCard.mustClassType = mustClassType;
			// 1 at level 0, and 5 from level 1 up.
			wP_SpringOfLuckCard.percent = ((level == 0) ? 1 : 5);
			wP_SpringOfLuckCard.interpolateValueUnit = ((level == 0) ? 0.0009f : ((level == 1) ? 0.001f : 0.0015f));
			return wP_SpringOfLuckCard;
		}
		case 15:
		{
			WP_GetDarksoulWhenSell wP_GetDarksoulWhenSell = go.AddComponent<WP_GetDarksoulWhenSell>();
			CopyBaseTo(wP_GetDarksoulWhenSell);
			wP_GetDarksoulWhenSell.unlockLevel = unlockLevel;
			wP_GetDarksoulWhenSell.mustClassType = mustClassType;
			wP_GetDarksoulWhenSell.percent = 1 + level * 2;
			wP_GetDarksoulWhenSell.interpolateValueUnit = ((level == 0) ? 0.0004f : ((level == 1) ? 0.0007f : 0.0015f));
			return wP_GetDarksoulWhenSell;
		}
		default:
			return null;
		}
	}
}
