/*
 * Outside PvP, raises the play manager's item_attributeBonusPercent_T total by an amount kept in
 * tenths of a percent. Init builds the description and the grade; InGameInit applies the amount
 * once the weapon level reaches unlockLevel.
 */
using UnityEngine;

public class WP_BonusAttributePower : WeaponBase
{
	public int bonusPercent;

	public float interpolateValueUnit;

	private MySecurityFloat _resultBonusPercent;

	public override int Init(int type, int stat)
	{
		informStringList = new System.Collections.Generic.List<string>();
		if (unlockLevel > 0)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		}
		if (mustClassType < 10)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		}
		string value;
		if (stat >= 0)
		{
			stat *= 40;
			value = ((float)bonusPercent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = bonusPercent.ToString() + "~" + (bonusPercent + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_BonusAttributePowerText"), value));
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
		informStringList = new System.Collections.Generic.List<string>();
		if (_level.Value >= unlockLevel)
		{
			int num = _stat * 40;
			// Stored ten times larger. For example, bonusPercent 5, unit 0.01 and stat 5 give 50 +
			// 20 = 70, which is added to the total as 70 and shown as 7.0. The int cast truncates,
			// so 72.5 adds 72.
			_resultBonusPercent = new MySecurityFloat((float)bonusPercent * 10f + interpolateValueUnit * (float)num * 10f);
			// While isLoadingIngame is set, the total is left unchanged and only the text and the
			// grade are set up.
			if (!GameManager.Instance.isLoadingIngame)
			{
				PlayManager.Instance.item_attributeBonusPercent_T += (int)_resultBonusPercent.Value;
			}
			informStringList.Add(string.Format(Localization.Get("@WP_BonusAttributePowerText"), (_resultBonusPercent.Value * 0.1f).ToString("0.0")));
			InitAddGrade(num);
		}
	}
}
