/*
 * Applies a skillFireCount stage buff for the weapon's class until ac_np_MovSceneBonus next fires,
 * then passes the negated value to take it back. Unlike its sibling effects it also runs in PvP.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_ReduceSkillAtkCountPercent : WeaponBase
{
	public int percent;

	public float interpolateValueUnit;

	private MySecurityFloat _resultPercent;

	/// <summary>
	/// Kept so that FF reverses the buff with the same PvP flag it was added with.
	/// </summary>
	private bool _isPvp;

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
			arg = (percent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			arg = percent + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000f));
		}
		informStringList.Add(string.Format(Localization.Get("@WP_ReduceSkillAtkCountPercentText0"), arg));
		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		_isPvp = isPvp;
		informStringList = new List<string>();
		int num = _stat * 40;
		_resultPercent = new MySecurityFloat(percent + interpolateValueUnit * (float)num);
		if (_level.Value >= unlockLevel)
		{
			// The buff target is the class type offset by 2, and the PvP flag is passed through
			// unchanged.
			PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + _classType), EvolveBuffType.skillFireCount, _resultPercent.Value, 0, isPvp);
			PlayManager.Instance.ac_np_MovSceneBonus += FF;
			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_ReduceSkillAtkCountPercentText1"), _resultPercent.Value));
			InitAddGrade(num);
		}
	}

	/// <summary>
	/// Unsubscribes itself first so it runs only once, then passes the same amount negated for the
	/// same target and type.
	/// </summary>
	private void FF(int a)
	{
		PlayManager.Instance.ac_np_MovSceneBonus -= FF;
		PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + _classType), EvolveBuffType.skillFireCount, 0f - _resultPercent.Value, 0, _isPvp);
	}
}
