/*
 * Stuns every monster inside an elliptical range of the cast point. Fire places the stun effect,
 * enables the ShakeCurCam component on this object and gives each target a stun debuff lasting
 * _resultFrame frames. Start computes that frame count from skillLevel. The buff level passed is
 * always 0, because _resultBufLevel is set in Awake and never changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActiveRangeStun : ArtifactSkillBase
{
    public int int_baseFrame;
    public int int_bonusFrame;

    float _range;
    float _rangePow;

    int _resultFrame;
    MySecurityFloat _resultBufLevel;

    GameObject _fireEffect;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // The duration is shown in seconds at 60 frames each, so 60 + 30 × 1 = 90 frames displays
        // as 1.5.
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveRangeStunText"), Mathf.RoundToInt(range * 10f), (int_baseFrame + int_bonusFrame * level) / 60f + 0.001f));
    }

    void Awake()
    {
        BaseAwake();

        _fireEffect = GameManager.Instance.LoadPrefab("Play/Particles/ArtifactSkillParticles/Prefabs/stun", null, Vector3.zero, Vector3.one);
        _fireEffect.SetActive(false);

        // This stays 0 and is the only level value Fire ever passes to the debuff.
        _resultBufLevel = new MySecurityFloat(0f);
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

        // For example, 60 + 15 × 2 = 90 frames of stun.
        _resultFrame = int_baseFrame + int_bonusFrame * skillLevel;

        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        var pos = (Vector3)myPos;
        pos.z = 0;
        _fireEffect.transform.position = pos;
        _fireEffect.SetActive(true);
        // A ShakeCurCam component must be on the same GameObject; otherwise GetComponent finds
        // nothing and setting enabled throws.
        GetComponent<ShakeCurCam>().enabled = true;

        // A fresh id is taken per cast, and all targets of this cast share it.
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
            // This is the ellipse test, with the vertical reach half the horizontal one.
            if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            {
                targetMons.Add(charac);
            }
        }

        for (int i = 0; i < targetMons.Count; i++)
        {
            // The id 200 is passed through as it is.
            Singleton<BuffCollectManager>.Instance.GiveDeBuff(targetMons[i], null, DebuffType.stun, _resultFrame, _resultBufLevel.Value, 200, pId);
        }
    }
}
