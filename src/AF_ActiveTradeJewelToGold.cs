/*
 * Converts one DarkSoul into Soul when fired, the reverse of the gold-to-jewel trade. Start
 * computes the payout from skillLevel. Each fixed update, the need for at least one DarkSoul is
 * folded into isEmptyMana alongside the mana check. Fire checks again, then either swaps the
 * currencies with the success effect or shows only the fail effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveTradeJewelToGold : ArtifactSkillBase
{
    public int baseAmount;
    public int bonusAmount;

    GameObject successEffect;
    GameObject failEffect;

    int _sumAmount;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveTradeJewelToGoldText"), (baseAmount + bonusAmount * level)));
    }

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

        // For example, 100 + 3 × 20 means one DarkSoul yields 160 Soul.
        _sumAmount = baseAmount + skillLevel * bonusAmount;

    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();

        // The flag is true whenever DarkSoul is below 1 or mana is below needManaAmount.
        if ((PlayManager.Instance.DarkSoul >= 1) && (ManaManager.Instance.Mana >= needManaAmount))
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
                // DarkSoul is checked again because it may have changed since the last fixed
                // update. On failure, no currency moves.
                if (PlayManager.Instance.DarkSoul >= 1)
        {
            successEffect.transform.position = pos;
            successEffect.SetActive(true);

            PlayManager.Instance.AddDarkSoul(-1);
            PlayManager.Instance.AddSoul(_sumAmount);
        }
        else
        {
            failEffect.transform.position = pos;
            failEffect.SetActive(true);
        }
    }
}
