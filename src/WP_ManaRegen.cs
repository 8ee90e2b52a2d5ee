/*
 * Adds mana regeneration per ten seconds in normal play, scaled by the item stat, and removes
 * itself in PvP. Init builds preview text or a range from the same formula. InGameInit adds the
 * rounded amount unless the game is loading in-game, then records the text and calls InitAddGrade.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_ManaRegen : WeaponBase
{
	public int amount;
	public float interpolateValueUnit;
	
	private MySecurityFloat _resultAmount;

    public override int Init (int type, int stat)
    {
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < 10)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		
		string s;
		if (stat >= 0)
		{
			stat *= 40;
			s = (amount + interpolateValueUnit * stat).ToString("0.0");
		}
		else
			s = amount.ToString() + "~" + (amount + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		informStringList.Add(string.Format(Localization.Get("@WP_ManaRegenText"), s));

		if (stat >= 0)
			return InitAddGrade(stat);
		return 0;
    }

	public override void InGameInit (bool isPvp = false)
	{
		if (isPvp)
		{
			Destroy(this);
			return;
		}
		
		informStringList = new List<string>();

		if (_level.Value >= unlockLevel)
		{
			int stat = _stat * 40;
			_resultAmount = new MySecurityFloat(amount + interpolateValueUnit * stat);
			if (!GameManager.Instance.isLoadingIngame)
				PlayManager.Instance.item_manaRegenBonusForTenSeconds += Mathf.RoundToInt(_resultAmount.Value);
			informStringList.Add(string.Format(Localization.Get("@WP_ManaRegenText"), _resultAmount.Value.ToString("0.0")));

			InitAddGrade(stat);
		}
	}
}
