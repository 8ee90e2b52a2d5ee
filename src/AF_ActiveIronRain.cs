/*
 * When fired, this artifact skill plays a pooled iron rain effect at the cast position and deals
 * one hit of flat true damage to every monster inside an elliptical area. Awake instantiates the
 * effect prefab once and pushes it into ObjectPoolManager under the IronRain key. Fire pops it
 * back out of that pool. Start caches the squared range and the level-scaled damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class AF_ActiveIronRain : ArtifactSkillBase
{
    private const string s_SmallExplosion = "IronRain";
    public int power;
    public int bonusPower;

    private float _range;
    private float _rangePow;
    private int _resultPower;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveIronRainText"), Mathf.RoundToInt(range * 10), power + bonusPower * level));
    }

    void Awake()
    {
        BaseAwake();
        GameObject newSmallExplosion = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/IronRain") as GameObject);
        newSmallExplosion.name = s_SmallExplosion;
        ObjectPoolManager.Push(s_SmallExplosion, newSmallExplosion);
    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    // Use this for initialization
    void Start()
    {
        BaseStart();

        _range = range;
        _rangePow = _range * _range;
        // Example: power 50 and bonusPower 10 at skillLevel 2 give 70 damage to each monster hit.
        _resultPower = power + bonusPower * skillLevel;
        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    private void Fire(Vector2 myPos)
    {
        Vector3 effectPos = myPos;
        ObjectPoolManager.Pop(s_SmallExplosion, effectPos);
        List<Character> mons = MonsterManager.Instance.monsterList;
        List<Character> myMons = new List<Character>();
        int count = mons.Count;
        for (int monIdx = 0; monIdx < count; monIdx++)
        {
            Character curTarget = mons[monIdx];
            if (curTarget == null)
            {
                continue;
            }
            Vector2 monPos = curTarget.myPos;
            Vector2 dis = monPos - myPos;
            // The vertical offset is doubled, so the area reaches half as far up and down as it
            // does sideways; with range 4 a monster 2.5 above is outside (5² = 25 > 16).
            dis.y *= 2;
            if (dis.x * dis.x + dis.y * dis.y < _rangePow)
            {
                myMons.Add(curTarget);
            }
        }


        // Damage is dealt only after the scan is complete, so any change that damage makes to the
        // monster list cannot disturb the scan.
        for (int monIdx = 0; monIdx < myMons.Count; monIdx++)
        {

            Hp targetHp = myMons[monIdx].hp;
            targetHp.GetTrueDamage(null, _resultPower, false);
        }
    }

}
