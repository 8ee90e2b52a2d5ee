/// <summary>
/// Delegates for confirm prompts, shop responses, magic steps, character release and component or
/// object creation, plus the attack values a skill exposes.
/// </summary>
public delegate void ConfirmCallback(RewardType priceType, int price, int val);

public delegate void GuerrillaShopCallback(System.Collections.Generic.Dictionary<string, object> res);

/// <summary>
/// The ref parameter lets a handler replace or clear the caller's stored MagicAction while it runs.
/// </summary>
public delegate bool MagicAction(ref MagicAction action, int magicId, float time);

public delegate void ReleaseCharacAction();

public delegate void SuccessGenComp(UnityEngine.Component comp);

public delegate void SuccessGenObj(UnityEngine.GameObject go);

public interface ISkillAttack
{
    float OriginAtkPower { get; }
    float BaseAtkPower { get; }
    float OriginAtkPercent { get; }
    float BaseAtkPercent { get; }
    Srlz_SkillInform MySkillInform { get; }
}
