/*
 * Outside PvP, each compose grants soul scaled by the squared grade of the resulting character.
 * The amount is shown on a pooled coin above that character. InGameInit stores level *
 * pointPerUnit and subscribes AtkPowerUp to the compose event.
 */
using UnityEngine;

public class SP_GetSoulWhenCompose : SkillPointBase
{
    public int    pointPerUnit;

    private MySecurityInt _value;
#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetSoulWhenComposeText"), pointPerUnit * level, pointPerUnit));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        BaseInGameInit();
        
        _value = new MySecurityInt(level * pointPerUnit, MySecurity.MySecurityType.none);
        PlayManager.Instance.ac_np_ComposeBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character charac, int preCharacId)
    {
        // Soul is grade squared times (stored value + skill bonus), rounded. Grade 3 with a value
        // of 4 and a bonus of 0 gives 36.
        int soul = Mathf.RoundToInt(charac.grade * charac.grade * (_value.Value * 1f + SkillBonus.SkillBonusManager.GetSkillBonus("SP_GetSoulWhenCompose")));
        PlayManager.Instance.AddSoul(soul);

        // When Pop returns null, only the coin display is skipped; the soul has already been
        // added.
        ObjBase coin = BaseObjPoolManager.Pop("coin", null);

        if (coin != null)
        {
            coin.pos = charac.myPos + new Vector2(0, charac.height * 0.75f);
            coin.GetComp<CoinAnimation>("CoinAnimation").Number(soul);
        }
    }

#endregion
}
