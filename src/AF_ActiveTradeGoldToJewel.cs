/*
 * Converts Soul into one DarkSoul when fired. Start sets the cost to baseAmount plus skillLevel
 * times bonusAmount. Each fixed update, the Soul check is folded into the same isEmptyMana flag as
 * the mana check. Fire checks Soul again before spending it, and shows either the success effect
 * or the fail effect at the cast point.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveTradeGoldToJewel : ArtifactSkillBase
{
    public int baseAmount;
    public int bonusAmount;

    GameObject successEffect;
    GameObject failEffect;

    int _sumAmount;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveTradeGoldToJewelText"), (baseAmount + bonusAmount * level)));
    }
    // Use this for initialization
    void Awake()
    {
        BaseAwake();

        successEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/successEffect") as GameObject);
        successEffect.SetActive(false);

        failEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
        failEffect.SetActive(false);
    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    void Start()
    {
        BaseStart();

        artifactSkill += Fire;

        // For example, 100 + 3 × 20 = 160 Soul buys one DarkSoul.
        _sumAmount = baseAmount + skillLevel * bonusAmount;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();

        // The flag is set if either Soul or mana falls short, so one shortage alone is enough.
        if (PlayManager.Instance.Soul >= _sumAmount && (ManaManager.Instance.Mana >= needManaAmount))
        {
            isEmptyMana = false;
        }
        else
        {
            isEmptyMana = true;
        }
    }

    void Fire(Vector2 myPos)
    {
        var pos = (Vector3)myPos;
        pos.z += -20f;

        // Soul is checked again because it can change between the last fixed update and this call.
        // When the check fails, nothing is spent.
        if (PlayManager.Instance.Soul >= _sumAmount)
        {
            successEffect.transform.position = pos;
            successEffect.SetActive(true);
            // The DarkSoul is granted first and the Soul deducted second, both within this call.
            PlayManager.Instance.AddDarkSoul(1);
            PlayManager.Instance.AddSoul(-_sumAmount);
        }
        else
        {
            failEffect.transform.position = pos;
            failEffect.SetActive(true);
        }
    }
}
