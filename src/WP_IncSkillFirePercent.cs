/*
 * Adds a fixed skill-fire percent to the player's stage buffs and takes it back when the component
 * is destroyed. InGameInit sets _isInited and _isPvp, and OnDestroy uses them to decide whether to
 * subtract the same percent and with which PvP flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_IncSkillFirePercent : WeaponBase
{
	public float percent;

	private bool _isInited;
	private bool _isPvp;

    public override int Init (int type, int stat)
    {
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < 10)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		informStringList.Add(string.Format(Localization.Get("@WP_IncSkillFirePercentText"), percent));

		// Scaling a negative stat keeps it negative, so this still returns 0 without calling
		// InitAddGrade.
		stat *= 40;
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
				PlayerData.Instance.AddStageBuf(EvolveBuffTarget.all, EvolveBuffType.skillFirePercent, -percent, 0, _isPvp);
		}
	}

	public override void InGameInit (bool isPvp = false)
	{
		_isPvp = isPvp;
		
		if (_level.Value >= unlockLevel)
		{
			_isInited = true;

			informStringList = new List<string>();

			int stat = _stat * 40;
			informStringList.Add(string.Format(Localization.Get("@WP_IncSkillFirePercentText"), percent));
			InitAddGrade(stat);

			// This stays paired with the negative call in OnDestroy, which runs only when
			// _isInited was set just above.
			PlayerData.Instance.AddStageBuf(EvolveBuffTarget.all, EvolveBuffType.skillFirePercent, percent, 0, isPvp);
		}
	}
}
