/*
 * Deals a fixed amount of magical damage to every monster inside an elliptical range, and shows a
 * pooled explosion effect at the cast point. Awake registers a pool for the prefab under
 * s_SmallExplosion, and each Fire pops one instance from it. The damage is computed once in Start
 * from skillLevel. int_firePercent is used only in the description text.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveSmallExplosion : ArtifactSkillBase
{
    /// <summary>
    /// This value serves as both the prefab file name and the pool key, so Awake's registration and
    /// Fire's Pop must use the same string.
    /// </summary>
    const string s_SmallExplosion = "af_SmallExplosion";

    public int int_firePercent;
    public int power;
    public int bonusPower;

    float _range;

    float _rangePow;

    int _resultPower;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // The three values are int_firePercent as stored, the range times ten rounded, and the
        // power for that level, e.g. 100 + 20 × 4 = 180.
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveSmallExplosionText"), int_firePercent, Mathf.RoundToInt(range * 10f), (power + bonusPower * level)));
    }

    void Awake()
    {
        BaseAwake();

        BaseObjPoolManager.MakeObjFromPath(null, "Play/Particles/SkillParticles/Prefabs/", s_SmallExplosion, 9999);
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

        _range = range;
        _rangePow = _range * _range;

        // Fixed for the object's lifetime; a later change to skillLevel is not picked up.
        _resultPower = power + bonusPower * skillLevel;

        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        var pos = (Vector3)myPos ;
        pos.z = -10f;
        var cObj = BaseObjPoolManager.Pop(s_SmallExplosion);
        cObj.tf.position = pos;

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
            // This is the ellipse test, with the vertical reach half the horizontal one.
            if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            {
                targetMons.Add(charac);
            }
        }

        for (int i = 0; i < targetMons.Count; i++)
        {
            var hp = targetMons[i].hp;
            
            // Every target takes the same _resultPower regardless of distance, with no source and
            // damage type THIRD.
            hp.GetMagicalDamage(null, _resultPower, (int)Hp.DMGTYPE.THIRD);
        }
    }
}
