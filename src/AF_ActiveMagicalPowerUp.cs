/*
 * For a level-scaled number of frames, this artifact skill raises the magical damage percent on
 * every monster, boss and event monster present at the cast, then takes the raise back. Fire shows
 * the success effect and adds int_upPercent / 100 to each one's AddMagicalDamagePercent. It also
 * records each monster in _buffedMonsters and sets _isFired. MyFixedUpdate counts frames and, when
 * the count reaches _continueTimerFrame, calls Collect. Collect shows the fail effect at the cast
 * position and subtracts the same amount only from recorded monsters still in the lists.
 */
using UnityEngine;

public class AF_ActiveMagicalPowerUp : ArtifactSkillBase
{
    private const string s_MonsterName = "mon";
    private const string s_MonsterBossName = "monBoss";
    public int int_upPercent;
    public int baseTimerFrame;
    public int bonusTimerFrame;
    private float _range;
    private float _rangePow;
    private int _continueTimerFrame;
    private bool _isFired;
    private int _timerCount;
    private GameObject successEffect;
    private GameObject failEffect;
    private Vector3 _effectPos;
    /// <summary>
    /// Monsters spawned after the cast are not in this set, so Collect skips them instead of
    /// removing a raise they never received.
    /// </summary>
    private System.Collections.Generic.HashSet<Character> _buffedMonsters = new System.Collections.Generic.HashSet<Character>();
    public override void Init(int level)
    {
        informStringList = new System.Collections.Generic.List<string>();
        // Frames are divided by 60 with integer division, so 300 + 60 × 2 = 420 shows 7 seconds,
        // and 450 would also show 7.
        informStringList.Add(string.Format(Localization.Get("@AF_ActiveMagicalPowerUpText"), (baseTimerFrame + bonusTimerFrame * level) / 60, int_upPercent));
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
        _continueTimerFrame = baseTimerFrame + bonusTimerFrame * skillLevel;
        artifactSkill += Fire;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
        if (!_isFired)
        {
            return;
        }
        _timerCount++;
        if (_timerCount >= _continueTimerFrame)
        {
            _timerCount = 0;
            _isFired = false;
            Collect();
        }
    }

    private void Fire(Vector2 myPos)
    {
        Vector3 effectPos = myPos;
        effectPos.z = -20;
        // Stored so that Collect can show its closing effect at the same cast position.
        _effectPos = effectPos;
        successEffect.transform.position = effectPos;
        successEffect.SetActive(true);
        // An int_upPercent of 30 becomes 0.3, added once for each list a monster appears in.
        float resultUpPer = int_upPercent * 0.01f;

        //잠시 몹들의 마뎀을 올림
        var monsterList = MonsterManager.Instance.allMonsterList;
        int count = monsterList.Count;
        for (int i = 0; i < count; i++)
        {
            _buffedMonsters.Add(monsterList[i]);
            monsterList[i].hp.AddMagicalDamagePercent += resultUpPer;
        }

        //잠시 보스들의 마뎀을 올림
        monsterList = MonsterManager.Instance.allBossMonsterList;
        count = monsterList.Count;
        for (int i = 0; i < count; i++)
        {
            _buffedMonsters.Add(monsterList[i]);
            monsterList[i].hp.AddMagicalDamagePercent += resultUpPer;
        }

        //잠시 이벤트 몹들의 마뎀을 올림
        monsterList = MonsterManager.Instance.allEventMonsterList;
        count = monsterList.Count;
        for (int i = 0; i < count; i++)
        {
            _buffedMonsters.Add(monsterList[i]);
            monsterList[i].hp.AddMagicalDamagePercent += resultUpPer;
        }
        _isFired = true;
    }
    private void Collect()
    {
        failEffect.transform.position = _effectPos;
        failEffect.SetActive(true);
        // Recomputed from int_upPercent, so that field must not change while the effect runs, or
        // the amount removed will differ from the amount added.
        float resultUpPer = int_upPercent * 0.01f;

        //잠시 몹들의 마뎀을 회수함
        var monsterList = MonsterManager.Instance.allMonsterList;
        int count = monsterList.Count;
        for (int i = 0; i < count; i++)
        {
            // Recorded monsters that have left the lists by now are not reached here, and their
            // value is left as it is.
            if (!_buffedMonsters.Contains(monsterList[i])) continue;
            monsterList[i].hp.AddMagicalDamagePercent -= resultUpPer;
        }

        //잠시 보스들의 마뎀을 회수함
        monsterList = MonsterManager.Instance.allBossMonsterList;
        count = monsterList.Count;
        for (int i = 0; i < count; i++)
        {
            if (!_buffedMonsters.Contains(monsterList[i])) continue;
            monsterList[i].hp.AddMagicalDamagePercent -= resultUpPer;
        }

        //잠시 이벤트 몹들의 마뎀을 회수함
        monsterList = MonsterManager.Instance.allEventMonsterList;
        count = monsterList.Count;
        for (int i = 0; i < count; i++)
        {
            if (!_buffedMonsters.Contains(monsterList[i])) continue;
            monsterList[i].hp.AddMagicalDamagePercent -= resultUpPer;
        }
        // Emptying the set readies it for the next cast.
        _buffedMonsters.Clear();
    }
}
