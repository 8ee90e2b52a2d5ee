/*
 * When fired, with a chance of _resultPercent in 100, clones up to two non-clone characters inside
 * an elliptical range; otherwise it shows a fail effect. PopCloneCharacter spawns each clone at
 * the original's position with a 6000-frame timer. MakeClone then copies the original's
 * DrainCharac value into the clone's DrainCharac when both have one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AF_DoubleClone : ArtifactSkillBase
{
    public int int_basePercent;
    public int int_bonusPercent;

    float _range;
    float _rangePow;

    int _resultPercent;

    MySecurityInt _timerFrame;

    GameObject _fireEffect;
    GameObject _failEffect;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_DoubleCloneText"), Mathf.RoundToInt(range * 10f), (int_basePercent + int_bonusPercent * level)));
    }

    void Awake()
    {
        BaseAwake();

        _fireEffect = GameManager.Instance.LoadPrefab("Play/Particles/ArtifactSkillParticles/Prefabs/shift", null, Vector3.zero, Vector3.one);
        _fireEffect.SetActive(false);

        _failEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
        _failEffect.SetActive(false);

        // Every clone gets the same 6000-frame timer, regardless of level.
        _timerFrame = new MySecurityInt(6000);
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

        artifactSkill += Fire;

        // A whole-number percent, e.g. 20 + 10 × 3 = 50.
        _resultPercent = (int_basePercent + int_bonusPercent * skillLevel);
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        Vector3 pos = (Vector3)myPos;

        // Random.Range(0, 100) yields 0 to 99. A percent of 30 succeeds on 0 to 29, which is 30 of
        // 100 outcomes. Values of 100 or more always succeed, and 0 or less never do.
        if (UnityEngine.Random.Range(0, 100) >= _resultPercent)
        {
            _failEffect.transform.position = pos;
            _failEffect.SetActive(true);
            return;
        }

        _fireEffect.transform.position = pos;
        _fireEffect.SetActive(true);
        
        var charas = CharacManager.Instance.characList;
        int t = 0;
        // The scan over characters repeats until two clones have been made. Only the Clone type is
        // checked, so the same character can be picked again in a later pass.
        while (t < 2)
        {
            for (int i = 0; i < charas.Count; i++)
            {
                var pos2 = charas[i].myPos;

                var dist = pos2 - myPos;
                dist.y *= 2;
                if (dist.x * dist.x + dist.y * dist.y < _rangePow)
                {
                    if (!(charas[i].IsContain(Character.CharacType.Clone)))
                    {
                        MakeClone(charas[i]);
                        t++;
                        if (t >= 2)
                        {
                            break;
                        }
                    }
                }
            }
            // If the first pass makes no clone at all, the loop stops here.
            if (t <= 0)
            {
                break;
            }
        }
    }

    void MakeClone(Character deskCharac)
    {
        var newCloneCharac = PlayManager.Instance.PopCloneCharacter(deskCharac.id, deskCharac.myPos, _timerFrame.Value);
        // When no clone is returned, nothing is copied.
        if(newCloneCharac != null)
        {
            // The drain value carries over only when both the original and the clone have a
            // DrainCharac.
            if (deskCharac.GetComponent<DrainCharac>() != null)
            {
                var drain = deskCharac.GetComponent<DrainCharac>().DrainCurVal;
                if (newCloneCharac.GetComponent<DrainCharac>() != null)
                {
                    newCloneCharac.GetComponent<DrainCharac>().GetPower(drain);
                }
            }
        }        
    }
}
