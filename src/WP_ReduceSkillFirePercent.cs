/*
 * A weapon effect that changes skill fire frequency for one character class by a percentage. Init
 * writes the description and returns a grade value. InGameInit adds the percentage as a stage
 * buff, and FF2 subtracts it again on the first scene-move event after subscribing.
 */
using System.Collections.Generic;

using UnityEngine;

// 나이트 - 스킬 발사 빈도10-15
public class WP_ReduceSkillFirePercent : WeaponBase
{
	public int percent;
	public float interpolateValueUnit;

	MySecurityFloat _resultPercent;
	bool _isPvp;

	public override int Init(int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < (int)CharacterType.assassin)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

		string str;
		if (stat >= 0)
		{
			// Scaled by 40 before use. For example, stat 50 becomes 2000; with percent 10 and unit
			// 0.002 the text reads 14.0, and 2000 is rated C.
			stat = stat * 40;
			str = (percent + (interpolateValueUnit * stat)).ToString("0.0");
		}
		else
		{
			// With a negative stat, the text shows a range from percent to percent plus unit times
			// 10000, and no grade is returned.
			str = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		}

		informStringList.Add(string.Format(Localization.Get("@WP_ReduceSkillFirePercentText0"), str));

		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		else
		{
			return 0;
		}
	}


	public override void InGameInit(bool isPvp = false)
	{
		_isPvp = isPvp;
		informStringList = new List<string>();

		int statRatio = _stat * 40;
		// Set regardless of level, and reused by FF2 so the removal matches the amount added.
		_resultPercent = new MySecurityFloat(percent + (interpolateValueUnit * statRatio));
		if (_level.Value >= unlockLevel)
		{
			PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + _classType), EvolveBuffType.skillFirePercent, _resultPercent.Value, 0, isPvp);

			PlayManager.Instance.ac_np_MovSceneBonus += FF2;

			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_ReduceSkillFirePercentText1"), _resultPercent.Value));

			InitAddGrade(statRatio);
		}
	}

	// 플레이어데이터에 발사 빈도 증감 추가했으니, 스테이지가 넘어가졌을 때 다시 원위치 시키기 위함.
	void FF2(int a)
	{
		// Removing the handler inside itself keeps the reversal to one call for each buff added.
		PlayManager.Instance.ac_np_MovSceneBonus -= FF2;
		PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + _classType), EvolveBuffType.skillFirePercent, -_resultPercent.Value, 0, _isPvp);
	}
}
