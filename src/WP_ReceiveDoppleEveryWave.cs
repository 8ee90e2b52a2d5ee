/*
 * Gives a per-wave chance to call PlayManager.PopCharacter, outside PvP only. Init builds the
 * preview text. InGameInit fixes the chance from the stat and hooks the wave-bonus event once the
 * level requirement is met.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_ReceiveDoppleEveryWave : WeaponBase
{
	public int percent;

	public float interpolateValueUnit;

	private MyRan myRan;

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
			// The stat is scaled by 40 before the step applies: base 5, step 0.001 and stat 10
			// give 5 + 0.001 × 400 = 5.4.
			stat *= 40;
			arg = (percent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			// The range runs from the base to base + round(step × 10000), which is the value at
			// stat 250 after the ×40 scaling.
			arg = percent + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000f));
		}
		informStringList.Add(string.Format(Localization.Get("@WP_ReceiveDoppleEveryWaveText"), arg));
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
			// In PvP the component removes itself and registers nothing.
			Object.Destroy(this);
			return;
		}
		myRan = RandomManager.GetRan();
		informStringList = new List<string>();
		int num = _stat * 40;
		_resultPercent = new MySecurityFloat(percent + interpolateValueUnit * (float)num);
		if (_level.Value >= unlockLevel)
		{
			PlayManager.Instance.ac_np_waveBonus += AtkPowerUp;
			informStringList.Add(string.Format(Localization.Get("@WP_ReceiveDoppleEveryWaveText"), _resultPercent.Value.ToString("0.0")));
			BaseInGameInit();
			InitAddGrade(num);
		}
	}

	private void AtkPowerUp(int a, int restSecs)
	{
		// Both event arguments are ignored; each wave rolls once against the stored percent.
		if (myRan.Ran(0, 100) < _resultPercent.Value)
		{
			PlayManager.Instance.PopCharacter(s_Inform, 508, Vector3.zero);
		}
	}
}
