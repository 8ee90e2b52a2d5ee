/*
 * Applies an ice debuff to every monster inside an elliptical range around the cast point. Start
 * derives the squared range and the debuff amount from skillLevel, then hooks Fire into
 * artifactSkill. Each Fire draws a fresh id from bufPIdPointer, and all of that cast's targets
 * share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveRangeIce : ArtifactSkillBase
{
    public int int_baseAmount;
    public int int_bonusAmount;

    float _range;
    float _rangePow;

    MySecurityFloat _resultAmount;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveRangeIceText"), Mathf.RoundToInt(range * 10f), (int_baseAmount + int_bonusAmount * level)));
    }

    void Awake()
    {
        BaseAwake();
        // Fixed-update registration happens once here in Awake, rather than in OnEnable as the
        // sibling skills do it.
        AddOnlyPlaySceneFixedUpdate();
    }

    void Start()
    {
        BaseStart();

        _range = range;
        _rangePow = _range * _range;

        // For example, 20 + 5 × 4 = 25, stored as a MySecurityFloat and read back through Value in
        // Fire.
        _resultAmount = new MySecurityFloat((int_baseAmount + int_bonusAmount * skillLevel));
        
        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        Vector3 pos = (Vector3)myPos;
        pos.z = 0f;

        int pId = PlayManager.Instance.bufPIdPointer++;

        var monss = MonsterManager.Instance.monsterList;
        List<Character> targetMons = new List<Character>();
        for (int i = 0; i < monss.Count; i++)
        {
            var charac = monss[i];
            if (charac == null)
            {
                continue;
            }

            var pos2 = charac.myPos;

            var dist = pos2 - myPos;
            dist.y *= 2;
            // Doubling y halves the vertical reach, so the area is an ellipse.
            if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            {
                targetMons.Add(charac);
            }
        }

        for (int i = 0; i < targetMons.Count; i++)
        {
            // The duration 300 and the id 201 are passed through as they are. Every target of this
            // cast gets the same pId.
            Singleton<BuffCollectManager>.Instance.GiveDeBuff(targetMons[i], null, DebuffType.ice, 300, _resultAmount.Value, 201, pId);
        }
    }
}
