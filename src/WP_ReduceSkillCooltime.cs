/*
 * A weapon effect that changes skill cooldown for one character class by a percentage. Init builds
 * the description text and returns a grade value. InGameInit adds the percentage as a stage buff
 * and subscribes FF2, which subtracts the same amount once the scene-move event fires.
 */
using System.Collections.Generic;

using UnityEngine;

// 나이트 - 스킬 쿨감10-15
public class WP_ReduceSkillCooltime : WeaponBase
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
			// The stat is multiplied by 40 for both the text and the grade. For example, stat 100
			// becomes 4000, which InitAddGrade rates B. With percent 10 and unit 0.001, the text
			// reads 14.0.
			stat = stat * 40;
			str = (percent + (interpolateValueUnit * stat)).ToString("0.0");
		}
		else
		{
			// A negative stat shows the range from percent to percent plus unit times 10000, and
			// returns 0 instead of a grade.
			str = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		}

		informStringList.Add(string.Format(Localization.Get("@WP_ReduceSkillCooltimeText0"), str));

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
		// Computed before the level check, so FF2 always has a value to remove.
		_resultPercent = new MySecurityFloat(percent + (interpolateValueUnit * statRatio));
		if (_level.Value >= unlockLevel)
		{
			PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + _classType), EvolveBuffType.skillCooltime, _resultPercent.Value, 0, isPvp);

			PlayManager.Instance.ac_np_MovSceneBonus += FF2;

			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_ReduceSkillCooltimeText1"), _resultPercent.Value));

			InitAddGrade(statRatio);
		}
	}

	// 플레이어데이터에 쿨타임 증감 추가했으니, 스테이지가 넘어가졌을 때 감소치 다시 원위치 시키기 위함.
	void FF2(int a)
	{
		// Unsubscribes first so the buff is reversed only once, then applies the negated
		// percentage with the same pvp flag used when it was added.
		PlayManager.Instance.ac_np_MovSceneBonus -= FF2;
		PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + _classType), EvolveBuffType.skillCooltime, -_resultPercent.Value, 0, _isPvp);
	}
}
