/*
 * When fired, this artifact skill rolls a level-scaled chance and either summons one character
 * through PlayManager with id 509 or shows a fail effect at the cast position. Awake creates both
 * effects and hides them. Start computes the chance and subscribes Fire, and the fixed-update
 * hooks only forward to the base class. The description text comes from the
 * @AF_ActiveGenAbyssDoppleText key.
 */
using System.Collections.Generic;
using UnityEngine;

public class AF_ActiveGenAbyssDopple : ArtifactSkillBase
{
    public float basePercent;
    public float bonusPercent;
    private GameObject successEffect;
    private GameObject failEffect;

    private float _firePercent;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        // The shown percent uses the level passed in; basePercent 0.2, bonusPercent 0.05 and level
        // 4 show 40.
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveGenAbyssDoppleText"),
            Mathf.RoundToInt(basePercent * 100 + bonusPercent * 100 * level)));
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

    // Use this for initialization
    void Start()
    {
        BaseStart();
        artifactSkill += Fire;
        _firePercent = basePercent + skillLevel * bonusPercent;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
    }

    private void Fire(Vector2 myPos)
    {
        Vector3 effectPos = myPos;
        effectPos.z += -20;
        // A roll below the chance succeeds, so a chance of 0.25 summons on about a quarter of
        // casts; the effects sit at the cast position shifted by -20 on z.
        if (Random.Range(0f, 1f) < _firePercent)
        {
            successEffect.transform.position = effectPos;
            successEffect.SetActive(true);
            // The summon goes to Vector3.zero, not to the cast position.
            PlayManager.Instance.PopCharacter(
                         Localization.Get("@WithSucceedingSummon"),
                         509,
                         Vector3.zero,
                         false);
        }
        else
        {
            failEffect.transform.position = effectPos;
            failEffect.SetActive(true);
        }
    }
}
