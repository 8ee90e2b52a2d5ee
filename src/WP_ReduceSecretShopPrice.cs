/*
 * Adds a stat-scaled sale fraction to the SecretShopManager when the first-start event fires,
 * outside PvP only. InGameInit stores the value as a fraction, and it is multiplied back to a
 * percent only for display.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_ReduceSecretShopPrice : WeaponBase
{
	public float basePercent_100;

	public float interpolateValueUnit;

	private MySecurityFloat _resultPercent;

	public override int Init(int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		}
		if (mustClassType < 10)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		}
		string arg;
		if (stat >= 0)
		{
			stat *= 40;
			arg = (basePercent_100 + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			// Both ends are floats formatted without decimals, and the upper end adds round(step ×
			// 10000).
			arg = basePercent_100.ToString("0") + "~" + (basePercent_100 + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString("0");
		}
		informStringList.Add(string.Format(Localization.Get("@WP_ReduceSecretShopPriceText"), arg));
		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		if (isPvp)
		{
			Object.Destroy(this);
			return;
		}
		informStringList = new List<string>();
		int num = _stat * 40;
		// Example: base 5, step 0.001 and stat 10 give 0.05 + 0.01 × 0.4 = 0.054, shown as 5.4.
		_resultPercent = new MySecurityFloat(0.01f * basePercent_100 + 0.01f * (interpolateValueUnit * (float)num));
		if (_level.Value >= unlockLevel)
		{
			PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
			informStringList.Add(string.Format(Localization.Get("@WP_ReduceSecretShopPriceText"), (_resultPercent.Value * 100f).ToString("0.0")));
			InitAddGrade(num);
		}
	}

	private void MyStart(Character c)
	{
		// Nothing happens if no SecretShopManager exists. A null priceSalePercent is created from
		// this value; otherwise the value is added to it, so several such effects stack.
		if (Singleton<SecretShopManager>.Instance != null)
		{
			if (Singleton<SecretShopManager>.Instance.priceSalePercent == null)
			{
				Singleton<SecretShopManager>.Instance.priceSalePercent = new MySecurityFloat(_resultPercent.Value);
			}
			else
			{
				Singleton<SecretShopManager>.Instance.priceSalePercent.Value += _resultPercent.Value;
			}
		}
	}
}
