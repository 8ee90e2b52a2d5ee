/*
 * Marks nearby monsters as poisoned, then drains a share of their current HP every 0.25 seconds
 * for 20 ticks in a coroutine. An instance takes one poison id in Awake, and every cast reuses
 * that id. Monsters that are hit are recorded by privateIdx, so that after an in-game load
 * LoadComp can look them up and restart the drain. Each target's additionalDie is hooked to
 * ClearPoison when it is hit, and it is unhooked when the drain ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AF_ActivePoison : ArtifactSkillBase
{
    public float basePercent;
    public float bonusPercent;

    float _range;
    float _rangePow;

    float _resultPercent;

    int _bPId;
    int _givedPoisonCount;

    List<int> _givedPoisonCharacIds;

    GameObject _fireEffect;


    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActivePoisonText"), Mathf.RoundToInt(range * 10f), ((basePercent + bonusPercent * level) * 100)));
    }

    void Awake()
    {
        BaseAwake();

        _givedPoisonCharacIds = new List<int>();

        _fireEffect = GameManager.Instance.LoadPrefab("Play/Particles/ArtifactSkillParticles/Prefabs/bigPoisonShot", null, Vector3.zero, Vector3.one);
        _fireEffect.SetActive(false);

        // Post-increment: this instance keeps the current pointer value, and the next caller gets
        // the one after it.
        _bPId = PlayManager.Instance.bufPIdPointer++;
        _givedPoisonCount = 0;

        // The restore hook is registered only while in-game loading is underway.
        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += LoadComp;
        }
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

        _resultPercent = (basePercent + bonusPercent * skillLevel);

        artifactSkill += Fire;
    }

    void LoadComp()
    {
        // The coroutine resets the count to zero when it ends, so zero means no drain is in
        // progress and there is nothing to resume.
        if (_givedPoisonCount <= 0)
        {
            return;
        }

        List<Character> charas = new List<Character>();
        for (int i = 0; i < _givedPoisonCharacIds.Count; i++)
        {
            int pId = _givedPoisonCharacIds[i];
            // Monsters that can no longer be found by id are left out. StartPoison resets the
            // count, so the restored drain runs a full 20 ticks again.
            Character charac = MonsterManager.Instance.FindMonster(pId);
            if (charac != null)
            {
                charas.Add(charac);
            }
        }

        StartPoison(charas);
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        Vector3 pos = (Vector3)myPos;
        pos.z = -100f;
        _fireEffect.transform.position = pos;
        _fireEffect.SetActive(true);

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
            // This is the same ellipse test as elsewhere: the vertical reach is half the
            // horizontal one.
            if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            {
                targetMons.Add(charac);
            }
        }

        for (int i = 0; i < targetMons.Count; i++)
        {
            var charac = targetMons[i];
            charac.hp.Poison(_bPId, 0, null);
            charac.hp.additionalDie += ClearPoison;
            // These ids are used only by LoadComp, and they are cleared when the drain finishes.
            _givedPoisonCharacIds.Add(charac.privateIdx);
        }

        StartPoison(targetMons);
    }

    void StartPoison(List<Character> targets)
    {
        _givedPoisonCount = 0;
        StartCoroutine(_GiveDamage(targets));
    }

    void ClearPoison(Character charac)
    {
        charac.hp.ClearPoison(_bPId);
    }

    IEnumerator _GiveDamage(List<Character> targetMons)
    {
        // The per-tick fraction is r = 1 − (1 − p)^(1/4), so four ticks (one second) leave (1 − p)
        // of the HP. With p = 0.5, r ≈ 0.159, and after 20 ticks about 0.5^5 ≈ 3% remains,
        // ignoring any other damage.
        var resultPercent = 1f - Mathf.Sqrt(Mathf.Sqrt((1f - _resultPercent)));

        // Pre-incrementing from 0 runs the body exactly 20 times. The wait comes first, so the
        // first damage lands at 0.25 s.
        while (++_givedPoisonCount <= 20)
        {
            yield return new WaitForSeconds(0.25f);              
            
            for (int i = 0; i < targetMons.Count; i++)
            {
                var hp = targetMons[i].hp;
                float damage = hp.CurHp * resultPercent;
                if (hp.GetTrueDamage(null, damage))
                {
                    // When GetTrueDamage returns true, the target is dropped and i steps back so
                    // the element shifted into this slot is not skipped. Dropped targets are also
                    // excluded from the cleanup below.
                    targetMons.RemoveAt(i);
                    i--;
                }
            }
        }
        // Only the targets still in the list are unhooked and cleared here.
        for (int i = 0; i < targetMons.Count; i++)
        {
            var charac = targetMons[i];
            charac.hp.additionalDie -= ClearPoison;
            ClearPoison(charac);
        }

        _givedPoisonCount = 0;
        _givedPoisonCharacIds.Clear();
    }
}
