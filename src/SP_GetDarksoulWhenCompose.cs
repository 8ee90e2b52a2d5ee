/*
 * Outside PvP, on every compose, rolls a chance scaled by the result's grade, and a win grants one
 * dark soul with a jewel pickup above the character. The per-grade percent is level *
 * percentPerUnit plus the shared bonus that SP_GetDarksoulWhenComposeHelper adds under the same
 * key.
 */
using UnityEngine;

public class SP_GetDarksoulWhenCompose : SkillPointBase //합성 시 1퍼 * 합성결과등급 * 스킬포인트 수치만큼 확률로 다크소울 하나 획득
{
    public float percentPerUnit;

    MySecurityFloat _value;

    MyRan myRan;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetDarksoulWhenComposeText"), level * percentPerUnit));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        _value = new MySecurityFloat(level * percentPerUnit);
        PlayManager.Instance.ac_np_ComposeBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character charac, int preCharacId)
    {
        // With grade 3, level 2, percentPerUnit 0.5 and a helper bonus of 1, the chance is 3 * (1
        // + 1) = 6 percent; the bonus is read on each compose, so it includes bonuses added after
        // InGameInit.
        float realPercent = charac.grade * (_value.Value + SkillBonus.SkillBonusManager.GetSkillBonus("SP_GetDarksoulWhenCompose"));

        if (myRan.Ran(0, 100) < realPercent)
        {
            PlayManager.Instance.AddDarkSoul(1);
            ObjBase p = BaseObjPoolManager.Pop("jewel");
            if (p != null)
            {
                // The jewel pops at 0.85 of the character's height above its position; if the pool
                // returns null, the soul is still added.
                p.pos = charac.myPos + new Vector2(0f, charac.height * 0.85f);
                p.GetComp<CoinAnimation>("CoinAnimation").Number(1);
            }
        }
    }
}
