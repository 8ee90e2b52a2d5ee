/*
 * Skill-point effect that widens every character's base attack range by 1% per level, hooked to
 * the character-bonus event of the PvP or normal play manager.
 */
using UnityEngine;

public class SP_AtkRange : SkillPointBase
{
	private float _resultAtkRatePercent;

	private float _atkRatePercent = 1.0f;

	public override void Init(int level)
	{
		if (!BaseInit(level))
			return;

		float pointPercent = _atkRatePercent * level;

		informStringList.Add(string.Format(Localization.Get("@SP_AtkRangeText"), pointPercent + 0.001f));
	}

	public override void InGameInit(int level, bool isPvp = false)
	{
		_resultAtkRatePercent = _atkRatePercent * level;

		if (isPvp)
			Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
		else
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
	}

	private void AtkPowerUp(Character charac)
	{
		var attack = charac.attack;
		// Example: range 5 at level 3 becomes 5 + 5 × 3 × 0.01 = 5.15.
		attack.OriAttackRange += attack.OriAttackRange * _resultAtkRatePercent * 0.01f;
	}
}
