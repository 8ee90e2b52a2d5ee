/*
 * When fired, this artifact skill may summon a random character through PlayManager. A rare
 * special branch draws from grade 5; otherwise a level-scaled roll draws from the configured
 * grade, and a failed roll shows the fail effect. Awake creates both effects hidden and gets from
 * RandomManager the MyRan source that both draws use. Start computes the chance and subscribes
 * Fire.
 */
using System.Collections.Generic;
using UnityEngine;

public class AF_ActiveGenGrade3 : ArtifactSkillBase
{

    public int grade;
    public float basePercent;
    public float bonusPercent;
    private MyRan myRan;
    private GameObject successEffect;
    private GameObject failEffect;

    private float _firePercent;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveGenGrade3Text"),
             Mathf.RoundToInt(basePercent * 100 + bonusPercent * 100 * level),
            grade));
    }

    void Awake()
    {
        BaseAwake();
        successEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/successEffect") as GameObject);
        successEffect.SetActive(false);
        failEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/failEffect") as GameObject);
        failEffect.SetActive(false);
        myRan = RandomManager.GetRanRan();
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
        // While magicAction is set it is invoked on every cast, and the extra roll happens only
        // when it returns true; that roll's chance is 0.1 plus 0.01 per level, so level 5 gives
        // 0.15.
        if (magicAction != null && magicAction(ref magicAction, myId, Time.unscaledTime) &&
            Random.Range(0f, 1f) < 0.1f + skillLevel * 0.01f)
        {
            ShowEastegg(Localization.Get("@EastEggEnhanceSummon"), myPos + Vector2.one * 3);
            successEffect.transform.position = effectPos;
            successEffect.SetActive(true);
            // Both branches add 100 to the drawn id before passing it to PopCharacter, and this
            // branch returns so the normal roll is skipped.
            int randomCharacId = PlayManager.Instance.GetRandomCharacId(myRan, 5);
            PlayManager.Instance.PopCharacter(
                         Localization.Get("@WithSucceedingSummon"),
                         randomCharacId + 100,
                         Vector3.zero,
                         false);
            return;
        }
        // A roll below the chance summons from the configured grade; for example basePercent 0.3
        // and bonusPercent 0.02 at level 5 give 0.4.
        if (Random.Range(0f, 1f) < _firePercent)
        {
            successEffect.transform.position = effectPos;
            successEffect.SetActive(true);
            int randomCharacId = PlayManager.Instance.GetRandomCharacId(myRan, grade);
            PlayManager.Instance.PopCharacter(
                         Localization.Get("@WithSucceedingSummon"),
                         randomCharacId + 100,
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
