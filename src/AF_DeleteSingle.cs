/*
 * Kills one or two ordinary monsters inside a fixed elliptical range, chosen at random, by dealing
 * magical damage of 777 times their HP. The range does not come from range: the fields hold 5 and
 * its square, 25. If a character with id 389 is present, the count goes up by one and a
 * ShowEastegg message appears.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AF_DeleteSingle : ArtifactSkillBase
{
    GameObject successEffect;

    float _range = 5;
    /// <summary>
    /// This must stay the square of _range (5² = 25); otherwise the text and the real area
    /// disagree.
    /// </summary>
    float _rangePow = 25;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // Shows 5 × 10 = 50. The tiny addition is applied before formatting.
        informStringList.Add(string.Format(Localization.Get("@AF_DeleteSingleText"), (_range * 10f + .0001f)));
    }

    void Awake()
    {
        BaseAwake();

        successEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/deleteSingle") as GameObject);
        successEffect.SetActive(false);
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
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        Vector3 pos = (Vector3)myPos;

        // Integer Random.Range excludes its maximum, so this yields 1 or 2.
        int targetCount = UnityEngine.Random.Range(1, 2 + 1);

        var charas = CharacManager.Instance.characList;
        for (int i = 0; i < charas.Count; i++)
        {
            if (charas[i].id == 389)
            {
                ShowEastegg(Localization.Get("@EastEggEnhanceExecution"), myPos);
                ++targetCount;
                // The break stops at the first match, so there is at most one bonus, for a total
                // of 2 or 3.
                break;
            }
        }

        successEffect.transform.position = pos;
        successEffect.SetActive(true);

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
            if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            {
                // Boss and Event monsters are never picked.
                if (!(monss[i].IsContainLeastOne(Character.CharacType.Boss | Character.CharacType.Event)))
                {
                    targetMons.Add(monss[i]);
                    // Targets are taken in list order, not by nearness, and the scan stops once
                    // enough are found.
                    if (targetMons.Count >= targetCount)
                    {
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < targetMons.Count; i++)
        {
            var hp = targetMons[i].hp;

            // hp.HP is multiplied by 777 with damage type THIRD, and the trailing true is passed
            // through.
            hp.GetMagicalDamage(null, hp.HP * 777f, (int)Hp.DMGTYPE.THIRD, true);
        }
    }
}
