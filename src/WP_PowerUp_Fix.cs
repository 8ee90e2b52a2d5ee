/*
 * Adds a stat-scaled bonus to the fixed-damage skill buff for all targets while the component
 * exists. The value is kept as a fraction in _resultPercent and applied ×100 through AddStageBuf
 * in InGameInit. OnDestroy withdraws the negated amount, but only if InGameInit passed the unlock
 * check.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_PowerUp_Fix : WeaponBase
{
	public int percent;
	public float interpolateValueUnit;
	
	private MySecurityFloat _resultPercent;

	private bool _isInited;
	private bool _isPvp;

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
			s = (percent + interpolateValueUnit * stat).ToString("0.0");
		}
		else
			s = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		informStringList.Add(string.Format(Localization.Get("@WP_FixPowerUpText"), s));

		if (stat >= 0)
			return InitAddGrade(stat);
		return 0;
	}

	void OnDestroy ()
	{
		if (_isInited)
		{
			_isInited = false;
			if (PlayerData.Instance != null)
				PlayerData.Instance.AddStageBuf(EvolveBuffTarget.all, EvolveBuffType.skill_FixDam, -(_resultPercent.Value * 100f), 0, _isPvp);
		}
	}

	public override void InGameInit (bool isPvp = false)
	{
		_isPvp = isPvp;
		
		informStringList = new List<string>();

		if (_level.Value >= unlockLevel)
		{
			_isInited = true;

			int stat = _stat * 40;
			_resultPercent = new MySecurityFloat(percent * 0.01f + interpolateValueUnit * stat * 0.01f);
			// The buff is in percent points while the field is a fraction, so OnDestroy must undo
			// it with the same ×100 factor.
			PlayerData.Instance.AddStageBuf(EvolveBuffTarget.all, EvolveBuffType.skill_FixDam, _resultPercent.Value * 100, 0, isPvp);

			informStringList.Add(string.Format(Localization.Get("@WP_FixPowerUpText"), (_resultPercent.Value * 100).ToString("0.0")));

			InitAddGrade(stat);
		}
	}
}
