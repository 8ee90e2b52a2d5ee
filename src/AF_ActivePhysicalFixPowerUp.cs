/*
 * Gives a fixAtkPower buff to allied characters near the cast point. Start derives the squared
 * range and the buff amount from skillLevel, then hooks Fire into artifactSkill. Fire shows the
 * effect at the cast point and buffs each character in CharacManager's list that falls inside the
 * elliptical area, for a duration of 600. Init builds the description text from the level passed
 * in, which is separate from skillLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class AF_ActivePhysicalFixPowerUp : ArtifactSkillBase
{
    public int int_basePercent;
    public int int_bonusPercent;
    public int buffId;

    float _range;
    float _rangePow;

    GameObject _fireEffect;

    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // Range is shown times ten and rounded, so a range of 1.5 reads as 15. The amount is base
        // plus bonus per level, e.g. 10 + 5 × 3 = 25.
        informStringList.Add(string.Format(Localization.Get("@AF_ActivePhysicalFixPowerUpText"), Mathf.RoundToInt(range * 10f), (int_basePercent + int_bonusPercent * level)));
    }

    void Awake()
    {
        BaseAwake();

        _fireEffect = GameManager.Instance.LoadPrefab("Play/Particles/ArtifactSkillParticles/Prefabs/BufSword", null, Vector3.zero, Vector3.one);
        _fireEffect.SetActive(false);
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
        // The range is squared once here so that Fire can compare squared distances and skip a
        // square root.
        _rangePow = _range * _range;

        _resultPercent = new MySecurityFloat((int_basePercent + int_bonusPercent * skillLevel));

        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    void Fire(Vector2 myPos)
    {
        Vector3 pos = (Vector3)myPos;
        _fireEffect.transform.position = pos;
        _fireEffect.SetActive(true);

        var charas = CharacManager.Instance.characList;
        for (int i = 0; i < charas.Count; i++)
        {
            var pos2 = (Vector2)charas[i].transform.position;

            var dist = pos2 - myPos;
            // Doubling the vertical offset makes the area an ellipse half as tall as it is wide.
            // With range 3 (squared 9), an offset of (2.9, 0) gives 8.41 and is inside, while (0,
            // 1.6) gives 10.24 and is outside.
            dist.y *= 2;
            if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            {
                Singleton<BuffCollectManager>.Instance.GiveBuff(charas[i], BuffType.fixAtkPower, 600, _resultPercent, buffId, -2);
            }
        }
    }
}
