/*
 * For a set number of frames, this artifact skill reshapes the grade 1 generator's percent table
 * so that the listed class indices get a larger share and the rest a smaller one, then restores
 * it. Fire sets PlayManager's isFixGrade1GenPercent flag, resets every entry to 100, applies the
 * shift and starts the timer. MyFixedUpdate counts frames, and once the count reaches the cooldown
 * value copied in Start it calls Collect. Collect reverses the shift with the amounts Fire stored
 * and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class AF_ActiveGrade1GenPercentUp : ArtifactSkillBase
{
    /// <summary>
    /// Each value is compared against, and used as, an index into the generator's percents array.
    /// </summary>
    public int[] classType;
    public int int_baseUpPercent;
    public int int_bonusUpPercent;

    private int _upPercent;
    private MySecurityInt _coolTime;
    private bool _isFired;

    private GameObject successEffect;
    private GameObject failEffect;
    private int _timerCount;

    /// <summary>
    /// Written by Fire and read by Collect; they must stay unchanged while the effect is active, or
    /// Collect will not bring the entries back to their reset values.
    /// </summary>
    protected float _upAmount;
    protected float _downAmount;

    public override void Init(int level)
    {
        informStringList = new List<string>();
        string[] stringArray = new string[classType.Length];
        for (int i = 0; i < classType.Length; i++)
        {
            stringArray[i] = GameManager.Instance.GetCharacName(classType[i]);
        }
        string thisType = string.Join(", ", stringArray);

        informStringList.Add(
            string.Format(
                Localization.Get("@AF_ActiveGrade1GenPercentUpText"),
                cooltimeFrame / 60,
                thisType,
                int_baseUpPercent + int_bonusUpPercent * level));
    }

    void Awake()
    {
        _coolTime = new MySecurityInt(0, MySecurity.MySecurityType.none);
        BaseAwake();
        successEffect = Instantiate(Resources.Load("Play/Particles/ArtifactSkillParticles/Prefabs/whileEffect") as GameObject);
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

    // Use this for initialization
    void Start()
    {
        BaseStart();
        _upPercent = int_baseUpPercent + int_bonusUpPercent * skillLevel;
        // This frame count is the effect's duration, counted by MyFixedUpdate after each cast.
        _coolTime.Value = cooltimeFrame;
        artifactSkill += Fire;

        //플레이어 소환수 객체의 자식 객체(몬스터 담는 오브젝트)의 자식으로 붙여서
        //객체 삭제될 때 같이 지워지게 한다.
        successEffect.transform.parent = _artifactBgChidTf;
    }

    public override void MyFixedUpdate()
    {
        BaseFixedUpdate();
        if (!_isFired)
        {
            return;
        }
        _timerCount++;
        if (_timerCount >= _coolTime.Value)
        {
            _timerCount = 0;
            _isFired = false;
            Collect();
        }
    }

    private void Fire(Vector2 myPos)
    {
        PlayManager.Instance.isFixGrade1GenPercent = true;
        successEffect.transform.localPosition = new Vector3(0, -0.61f, -20);
        successEffect.SetActive(true);
        _isFired = true;
        Grade1Generator g1g = PlayManager.Instance.grade1Generator;
        int classTypeCount = classType.Length;
        _upAmount = _upPercent;
        // The total raise is spread evenly over the other entries: with 6 entries, 2 listed and
        // _upPercent 40, each other entry loses 80 / 4 = 20, so listed ones reach 140, the rest
        // 80, and the sum stays 600.
        _downAmount = (float)(_upPercent * classTypeCount) / (float)(g1g.percents.Length - classTypeCount);
        float minPercent = 0;
        for (int i = 0; i < g1g.percents.Length; i++)
        {
            //일단 모두 100으로 돌리고 시작한다
            g1g.percents[i] = 100;
            float nextPer = g1g.percents[i] - _downAmount;
            if (nextPer < minPercent)
            {
                minPercent = nextPer;
            }
        }
        //가장 낮다고 예상되는 것이 음수 값이라면
        if (minPercent < 0)
        {
            // If the cut would push an entry below zero, both amounts shrink by the overshoot:
            // _upPercent 300 with 2 of 6 listed gives a cut of 150 and minPercent -50, so the cut
            // becomes 100 and the raise 250, leaving 0 and 350.
            _downAmount += minPercent;
            _upAmount += minPercent;
        }
        for (int i = 0; i < g1g.percents.Length; i++)
        {
            bool isUp = false;
            for (int j = 0; j < classTypeCount; j++)
            {
                if (classType[j] == i)
                {
                    isUp = true;
                    break;
                }
            }
            if (isUp)
            {
                //수치 올리기
                g1g.percents[i] += _upAmount;
            }
            else
            {
                //수치 낮추기
                g1g.percents[i] -= _downAmount;
            }
        }
    }
    private void Collect()
    {
        PlayManager.Instance.isFixGrade1GenPercent = false;
        Grade1Generator g1g = PlayManager.Instance.grade1Generator;
        int classTypeCount = classType.Length;
        for (int i = 0; i < g1g.percents.Length; i++)
        {
            bool isUp = false;
            for (int j = 0; j < classTypeCount; j++)
            {
                if (classType[j] == i)
                {
                    isUp = true;
                    break;
                }
            }

            //반대 수치만큼 다시 변환
            if (isUp)
            {
                // Subtracting the stored raise and adding back the stored cut returns each entry
                // to 100, as long as nothing else changed the table in the meantime.
                g1g.percents[i] -= _upAmount;
            }
            else
            {
                g1g.percents[i] += _downAmount;
            }
        }

        successEffect.SetActive(false);
    }
}
