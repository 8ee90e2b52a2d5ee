/*
 * Skill-point effect that speeds every character's attack by pointPercent per level, applied
 * through the character-bonus event of the PvP or normal play manager.
 */
using UnityEngine;

public class SP_AtkRate : SkillPointBase
{
    public float pointPercent;

	private MySecurityFloat _resultAtkRatePercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        var pointPercent = this.pointPercent * level;

	    informStringList.Add(string.Format(Localization.Get("@SP_AtkRateText"), (pointPercent + 0.001f), (this.pointPercent + 0.001f)));
    }

	public override void InGameInit(int level, bool isPvp = false)
	{
		_resultAtkRatePercent = new MySecurityFloat(pointPercent * level);

		if (isPvp)
			Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
		else
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
	}

	private void AtkPowerUp(Character charac)
	{
		var attack = charac.attack;
		// OriAttackRate is used as a divisor of 60. For example, rate 30 gives 2, which is raised
		// 10% to 2.2, and 60 / 2.2 rounds back to 27, a smaller rate value.
		float atkRateVal = 60.0f / attack.OriAttackRate.Value;
		atkRateVal += atkRateVal * _resultAtkRatePercent.Value * 0.01f;

		attack.OriAttackRate = new MySecurityInt(Mathf.RoundToInt(60.0f / atkRateVal), MySecurity.MySecurityType.none);
	}
}
