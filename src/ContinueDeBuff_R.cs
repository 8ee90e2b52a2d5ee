/*
 * Repeatedly debuffs enemies listed by the owner's EnemyDetector that stand within an elliptical
 * range. OnEnable makes sure an EnemyDetector exists, caches its monList and joins the play-scene
 * fixed update; on every 20th tick outside PvP, MyFixedUpdate gathers in-range enemies into
 * _targetList and gives each the debuff under a per-instance _bPId. Set stores type, range and
 * base level, and if the game has already started it scans in-range enemies and collects any buff
 * on them carrying this skill id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class ContinueDeBuff_R : D0_DebufSkillBase
{
    float _range;

    /// <summary>
    /// Squared range, set by Set, so range tests compare squared distances.
    /// </summary>
    float _rangePow;

    /// <summary>
    /// The same list object the EnemyDetector holds, so each scan sees its current contents.
    /// </summary>
    List<Character> _monList;
    List<Character> _targetList;
    int _bPId;
    int _count;

    public ContinueDeBuff_R()
    {
    }

    private void Awake()
    {
        base.Awake();

        if (_targetList == null)
        {
            _targetList = new List<Character>();
        }
    }

    private void Start()
    {
        // Post-increment hands this instance the current pointer value and advances the shared
        // counter, so instances get distinct ids.
        _bPId = PlayManager.Instance.bufPIdPointer++;
		InitStart();
	}

    public override void Destroyed(Component comp, bool isImmediate)
	{
		if(!_charac.IsContain(Character.CharacType.ComposeChart))
		{
			// The particle key is looked up from the debuff type's mapped id rather than from
			// _skillId.
			string buffPKey = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
			BaseObjPoolManager.DeleteObj(buffPKey);
		}
		
		base.Destroyed(comp,isImmediate);
	}

    void OnEnable()
    {

        //레인지 스킬에 eneDtr을 참조연결함. 버프, 디버프 스킬은 프리펩에 init하지 않아도 된다.
        if (_charac.enemyDtr == null)
        {
            // Added on demand so the detector exists before monList is read on the next line.
            _charac.enemyDtr = _charac.go.AddComponent<EnemyDetector>();
        }
        _monList = _charac.enemyDtr.monList;

        AddOnlyPlaySceneFixedUpdate();
    }

    // 활동 정지시 이셋팅 >>
    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    public override void MyFixedUpdate()
    {
        _count++;
        if (_count >= 20)
        {
            _count = 0;

            // Besides the scene and ComposeChart checks, PvP matches skip debuffing altogether.
            if (TaldaNix.TaldaNixManager.IsNotPlayScene || _charac.IsContain(Character.CharacType.ComposeChart) || _isPvp)
                return;

            // Cleared every pass, so each tick targets only enemies in range at that moment.
            _targetList.Clear();

            try
            {
                for (int i = 0; i < _monList.Count; i ++ )
                {
                    Character mCharac = _monList[i];
                    // Null slots in the enemy list are skipped.
                    if (mCharac == null)
                        continue;
                    // Same ellipse test as elsewhere: vertical offset doubled, then compared with
                    // the squared range.
                    Vector2 dm = this._charac.myPos - mCharac.myPos;
                    dm.y *= 2;
                    if (dm.x * dm.x + dm.y * dm.y < _rangePow)
                    {
                        _targetList.Add(mCharac);
                    }
                }
            }
            catch(Exception e)
            {
                // An exception ends the scan early, but enemies already gathered are still
                // debuffed below.
                Debug.Log("ContinueDeBuff_R Error = " + e);
            }


            for (int i = 0; i < _targetList.Count; i++)
            {
                if (_debuffType == DebuffType.dotDamage)
                {
                    // Dot damage works on a copy of FinalDebufLevel that _attack.addDamage may
                    // change by reference using the target's hp; other debuff types use
                    // FinalDebufLevel unchanged.
                    float buffLevel = FinalDebufLevel;
                    if(_attack.addDamage != null)
                    {
                        _attack.addDamage(_targetList[i].hp, ref buffLevel);
                    }
                    

                    Singleton<BuffCollectManager>.Instance.GiveDeBuff(
                       _targetList[i],
                       _charac,
                       _debuffType,
                       40,
                       buffLevel,
                       _skillId,
                       _bPId);
                }
                else
                {
                    Singleton<BuffCollectManager>.Instance.GiveDeBuff(
                    _targetList[i],
                    _charac,
                    _debuffType,
                    40,
                    FinalDebufLevel,
                    _skillId,
                    _bPId);
                }                
            }

        }


    }

    public void Set(int skillId, DebuffType debuffType, float range, MySecurityFloat buffLevel)
    {
        BaseSet(skillId, null);

        _debuffType = debuffType;

        _range = range;
        _rangePow = range * range;
        // Only the plain value of the MySecurityFloat is kept as the base level.
        OriginDebufLevel = buffLevel.Value;

        // Before the game starts only the values are stored; the scan below needs the detector's
        // list.
        if(PlayManager.Instance.isGameStart)
        {
            if (_monList == null)
            {
                // Reads enemyDtr as it stands, without adding a detector as OnEnable does.
                _monList = _charac.enemyDtr.monList;
            }

            if (_tf == null)
            {
                _tf = GetComponent<Transform>();
            }
            if (_targetList == null)
            {
                _targetList = new List<Character>();
            }

            _targetList.Clear();

            try
            {
                for (int i = 0; i < _monList.Count; i++)
                {
                    Character mCharac = _monList[i];
                    if (mCharac == null)
                        continue;
                    Vector2 dm = this._charac.myPos - mCharac.myPos;
                    dm.y *= 2;
                    if (dm.x * dm.x + dm.y * dm.y < _rangePow)
                    {
                        _targetList.Add(mCharac);
                    }
                }
            }
            catch(Exception e)
            {
                Debug.Log("ContinueDeBuff_R Error = " + e);
            }

            // On each in-range enemy, only the first buff whose bufId equals this skill id is
            // handed to CollectBuff.
            for (int i = 0; i < _targetList.Count; i++)
            {
                Character charac = _targetList[i];
                for (int j = 0; j < charac.Buffs.Count; j++)
                {
                    Buff buf = charac.Buffs[j];
                    if (buf.bufId == _skillId)
                    {
                        buf.CollectBuff();
                        break;
                    }
                }
            }
        }
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> list = new List<InformData>();

        list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            new object[] {
                  TargetType.targetTeam,
                  Mathf.RoundToInt(_range * 10f),
                  null, null, null, null, null}));
        // The level shown is FinalDebufLevel, not the base level stored by Set.
        list.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, 0, FinalDebufLevel, false, null, null,null,null }));

        MySecurityInt valP;
        System.Text.StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes, 0);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId),
                informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(_range));
    }
}
