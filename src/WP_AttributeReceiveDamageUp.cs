/*
 * Outside PvP, raises AddPhysicalDamagePercent and AddMagicalDamagePercent on the Hp of monsters
 * whose AttributeType equals attributeType. Once unlocked, InGameInit turns percent plus the
 * stat-scaled part into a fraction. It subscribes ReceiveDamageUp to the monster bonus event and
 * CollectReceiveDamageUp to the monster death event, so the amount added to a monster is taken off
 * again when it dies.
 */
using UnityEngine;

public class WP_AttributeReceiveDamageUp : WeaponBase
{
	public int attributeType;

	public int percent;

	public float interpolateValueUnit;

	private MySecurityFloat _resultPercent;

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
			value = ((float)percent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_AttributeReceiveDamageUpText"), value));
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
			// For example, percent 10, unit 0.005 and stat 5 give 0.1 + 0.005 * 200 * 0.01 = 0.11,
			// which is shown as 11.0.
			_resultPercent = new MySecurityFloat((float)percent * 0.01f + interpolateValueUnit * (float)num * 0.01f);
			PlayManager.Instance.ac_cp_monBonus += ReceiveDamageUp;
			PlayManager.Instance.ac_cp_monDieBonus += CollectReceiveDamageUp;
			informStringList.Add(string.Format(Localization.Get("@WP_AttributeReceiveDamageUpText"), (_resultPercent.Value * 100f).ToString("0.0")));
			InitAddGrade(num);
		}
	}

	public void ReceiveDamageUp(Character charac, int isUpdate)
	{
		// Only calls with isUpdate at zero or below add the amount; calls with a positive isUpdate
		// add nothing.
		if (isUpdate <= 0 && charac.AttributeType == attributeType)
		{
			Hp hp = charac.hp;
			hp.AddPhysicalDamagePercent += _resultPercent.Value;
			hp.AddMagicalDamagePercent += _resultPercent.Value;
		}
	}

	public void CollectReceiveDamageUp(Character charac)
	{
		// Removes the same amount without checking isUpdate. The two handlers balance only when
		// each matching monster received exactly one qualifying add.
		if (charac.AttributeType == attributeType)
		{
			Hp hp = charac.hp;
			hp.AddPhysicalDamagePercent -= _resultPercent.Value;
			hp.AddMagicalDamagePercent -= _resultPercent.Value;
		}
	}
}
