/*
 * Turns a struck monster into a tethered clone whose death sets off a huge hit on every non-boss
 * enemy. Awake preloads one clone into a hidden pool, along with a hook prefab whose children are
 * rope segments. PlaySkill runs from the attack's additionalIncludeAttack hook; it records the
 * target and defers Make to the main thread. Make, or RecvCUSTOM_MakeBombClone on the PvP
 * receiving side, dresses the pooled clone as the target and starts _CheckDie. Each frame
 * _CheckDie draws the rope between owner and clone, kills the clone if it strays too far, and
 * starts _AllKill when the clone dies outside PvP.
 */
using System.Collections.Generic;

using System.Text;

using UnityEngine;

using System.Collections;



public sealed class MakeBombMonClone : D0_CooltimeSkillBase
{
    public const string s_monName = "mon_Bomb";

    /// <summary>
    /// Pool index of the clone made in Make; LoadComp matches it against privateIdx.
    /// </summary>
    int _monPId;
    Character _spiritMon;
    
    /// <summary>
    /// Hook prefab whose children are the rope segments, shown one at a time; _ropeSS holds each
    /// child's SlicedSprite at the same index as _rope.
    /// </summary>
    Transform _hookTf;
    GameObject[] _rope;
    SlicedSprite[] _ropeSS;

    int _maxCount;
    /// <summary>
    /// _counter counts frames down to the next segment switch; _pointer is the visible segment,
    /// cycling through 0.._ropeCount-1.
    /// </summary>
    int _counter;
    int _pointer;
    int _ropeCount;

    Character _targetMonCharac;

    void Awake()
    {
        // Outside the play scene, nothing is loaded and base.Awake is skipped.
        if (TaldaNix.TaldaNixManager.IsNotPlayScene)
        {
            return;
        }

        base.Awake();
        
        string monName = s_monName;

        // In PvP both the prefab and its pool key carry the _Pvp suffix.
        if (_isPvp)
        {
            monName += "_Pvp";
        }

        string prefabPath = "Play/Event/Prefabs/" + monName;

        ObjBase monObj = GameManager.Instance.LoadPrefab(prefabPath, PlayManager.Instance.transform, Vector3.zero, Vector3.one).GetComponent<ObjBase>() as ObjBase;

        Character monCharac = monObj.GetComponent<Character>() as Character;

        Hp monHp = monCharac.hp;

        monHp.SetName(monName);
        
        // Hidden in the pool under monName so Make can pop it inactive later. It is also
        // registered in the monster list, or in the PvP arrays at its privateIdx.
        BaseObjPoolManager.HidePushList(monName, monObj);
        if (_isPvp)
        {
            Singleton<PvpMonsterManager>.Instance.pvpMonArr[monCharac.privateIdx] = monCharac;
            Singleton<PvpMonsterManager>.Instance.pvpMonRunArr[monCharac.privateIdx] = monCharac.GetComponent<PvpMonsterRun>() as PvpMonsterRun;
        }
        else
        {
            MonsterManager.Instance.allMonsterList.Add(monCharac);
        }
        
        string particlePath = "Play/Particles/SkillParticles/Prefabs/Hook";

        _hookTf = GameManager.Instance.LoadPrefab(particlePath, null, Vector3.zero, Vector3.one).transform;

        _rope = new GameObject[_hookTf.childCount];
        _ropeSS = new SlicedSprite[_rope.Length];
        int i = 0;
        // Fills both arrays in child order; i ends as the child count and becomes _ropeCount.
        foreach (Transform tran in _hookTf)
        {
            _ropeSS[i] = tran.GetComponent<SlicedSprite>() as SlicedSprite;
            _rope[i++] = tran.gameObject;
        }

        _hookTf.gameObject.SetActive(false);
        
        _ropeCount = i;
    }

    void Start()
    {
        InitStart();

        if (_attack != null)
        {
            // In PvP the skill is not hooked to attacks; clones arrive there through
            // RecvCUSTOM_MakeBombClone.
            if (!_isPvp)
            {
                _attack.additionalIncludeAttack += PlaySkill;
            }
        }

        // During in-game loading, readiness waits for LoadComp; otherwise _isCanBuff is set here
        // so the first attack passes PlaySkill's gate.
        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += LoadComp;
        }
        else
        {
            _isCanBuff = true;
            _curCount = 100000;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalIncludeAttack -= PlaySkill;
        }

        base.Destroyed(comp, isImmediate);
    }
    
    void LoadComp()
    {
        // Reconnects to a clone already present after loading by matching privateIdx with _monPId,
        // then restarts its tether loop.
        foreach (Character charac in MonsterManager.Instance.allMonsterList)
        {
            if (charac.privateIdx == _monPId)
            {
                _spiritMon = charac;

                StartCoroutine(_CheckDie());
            }
        }
    }

    IEnumerator _CheckDie()
    {
        if (_spiritMon == null)
        {
            yield break;
        }

        // Waits two frames before changing the clone's status and attaching the hook.
        yield return null;
        yield return null;

        _spiritMon.UpdateStatus(true, Character.StatusType.spirit);
        
        // The hook becomes a child of the clone, raised to a third of its height, so it moves with
        // the clone.
        _hookTf.parent = _spiritMon.tf;
        _hookTf.gameObject.SetActive(true);
        _hookTf.localPosition = Vector2.up * _spiritMon.height * 0.33f;

        // One pass per frame while the owner is active; leaving the loop either way reaches the
        // cleanup after it.
        while (_charac.isActive)
        {
            yield return null;

            if (!_isPvp)
            {
                if (_spiritMon != null)
                {
                    if (!_spiritMon.isActive)
                    {
                        // Outside PvP, a dead clone is moved far up. _AllKill is started on
                        // PlayManager so it does not depend on this component continuing to run,
                        // and the loop ends.
                        _spiritMon.myPos = Vector3.up * 3333;

                        if (PlayManager.Instance != null)
                        {
                            PlayManager.Instance.StartCoroutine(_AllKill());
                        }
                        break;
                    }
                }
            }

            if (_spiritMon != null)
            {
                // Vector from the clone's hook point to the owner's, both taken at a third of each
                // height.
                Vector2 dis = (_charac.myPos + Vector2.up * _charac.height * 0.33f) - (_spiritMon.myPos + Vector2.up * _spiritMon.height * 0.33f);


                // Mirrors the hook when the owner is on the left and moves x 1.25 toward zero; for
                // example, dis.x 5 becomes 3.75 with scale 1.
                if (dis.x > 0)
                {
                    _hookTf.localScale = Vector3.one;
                    dis.x -= 1.25f;
                }
                else
                {
                    _hookTf.localScale = new Vector3(-1, 1, 1);
                    dis.x += 1.25f;
                }


                float len = Mathf.Sqrt(dis.x * dis.x + dis.y * dis.y);
                // A tether longer than 65 kills the clone, with the owner passed as killer.
                if (len > 65)
                {
                    _spiritMon.hp.Die(_charac);
                }
                else
                {
                    float radAngle = Mathf.Atan2(dis.y, dis.x);
                    float degAngle = radAngle * Mathf.Rad2Deg;

                    // Folds the angle into the mirrored hook's frame. For example, dis (-3,4)
                    // gives 126.87; adding 180 gives 306.87, negated to -306.87, which is the same
                    // as 53.13, the angle of (3,4).
                    if (dis.x < 0)
                    {
                        degAngle += 180;
                        degAngle = -degAngle;
                    }

                    _counter--;

                    // Every third frame the rope advances one segment, wrapping at _ropeCount.
                    // With 4 segments, pointer 3 goes to 0 and segment 3 is hidden.
                    if (_counter <= 0)
                    {
                        _counter = 3;

                        _pointer++;
                        if (_pointer >= _ropeCount)
                        {
                            _pointer = 0;
                        }

                        int falseP = _pointer - 1 < 0 ? _ropeCount - 1 : _pointer - 1;
                        _rope[falseP].SetActive(false);
                        _rope[_pointer].SetActive(true);
                    }

                    // Stretches the current segment along x in proportion to the tether length and
                    // turns it to the angle.
                    _ropeSS[_pointer].Scale = new Vector2(len / 16.8125F, 1);
                    _rope[_pointer].transform.localEulerAngles = Vector3.forward * degAngle;
                }
            }
        }

        // Once the owner is no longer active, the clone is killed with no killer, unless it is
        // already dead.
        if (_spiritMon != null && !_spiritMon.hp.IsDie)
        {
            _spiritMon.hp.Die(null);
        }
    }

    IEnumerator _AllKill()
    {
        if (_isPvp)
        {
            yield break;
        }

        // Waits one frame, then snapshots the non-null, non-boss enemies, so the timed loop below
        // walks a copy rather than the live list.
        yield return null;
        
        List<Character> mons = _charac.enemyDtr.monList;

        List<Character> myMons = new List<Character>();

        try
        {
            for (int i = 0; i < mons.Count; i++)
            {
                if (mons[i] != null)
                {
                    if (!mons[i].IsContain(Character.CharacType.Boss))
                    {
                        myMons.Add(mons[i]);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // A failure while collecting is logged, and the monsters gathered so far are still
            // hit.
            Debug.Log("MakeBombMonClone Error = " + ex);
        }

        for (int i = 0; i < myMons.Count; i++)
        {
            // Damage is 777 times each monster's current HP, dealt to one monster every 0.04
            // seconds.
            myMons[i].hp.GetMagicalDamage(null, myMons[i].hp.HP * 777, 10, true);
            yield return new WaitForSeconds(0.04f);
        }
    }

    public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!_isCanBuff)
        {
            return;
        }

        if (this == null)
        {
            return;
        }

        // No new clone is made while one is active, or when the struck monster is the clone
        // itself.
        if (_spiritMon != null)
        {
            if (_spiritMon.isActive || _spiritMon == targetCharac)
            {
                return;
            }
        }
        
        _targetMonCharac = targetCharac;

        // playmanager 에 있는 ccallToMainThread 를 이용해서 한 프레임 쉬고 가는 느낌으로다가.
        _curCount = 0;
        // Readiness is used up here even if Make then finds the pool empty.
        _isCanBuff = false;
        
        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Make);
    }

    void Make()
    {
        // Takes the entry pooled in Awake under s_monName; with nothing inactive there, no clone
        // is made.
        ObjBase monObj = BaseObjPoolManager.NoActivePopList(s_monName);
        if (monObj == null)
        {
            return;
        }
        
        _spiritMon = monObj.GetComp<Character>("Character") as Character;

        // Kept so LoadComp can find this clone again.
        _monPId = _spiritMon.privateIdx;

        // Copies identity, look, size, HP and defense from the target.
        _spiritMon.id = _targetMonCharac.id;
        _spiritMon.AttributeType = _targetMonCharac.AttributeType;
        _spiritMon.myAnimation.CharacName = _targetMonCharac.myAnimation.CharacName;
        _spiritMon.myShape.localScale = _targetMonCharac.myShape.localScale;
        _spiritMon.myShape.localPosition = Vector3.zero;
        _spiritMon.height = _targetMonCharac.height;
        _spiritMon.myShadow.localScale = _targetMonCharac.myShadow.localScale;

        Hp monHp = _spiritMon.hp;

        monHp.SetName(s_monName);

        monHp.hpGageObj.transform.localPosition = _targetMonCharac.hp.hpGageObj.transform.localPosition;
        monHp.HP = _targetMonCharac.hp.HP;
        monHp.Def.Value = _targetMonCharac.hp.Def.Value;

        // The spawn point is a walkable position derived from the owner's location and position.
        Vector2 makePosi = PlayManager.Instance.GetCanMovePosition(_charac.run.MyLocation, _charac.myPos, Vector2.zero);

        MonsterRun monRun = _spiritMon.monRun;
        
        // Three entries pair frames 0, 600 and a very large frame with the target's position, then
        // the spawn point twice.
        monRun.frame = new float[3];
        monRun.localPos = new Vector2[3];

        monRun.frame[0] = 0;
        monRun.frame[1] = 600;
        monRun.frame[2] = 100000000000;

        monRun.localPos[0]= _targetMonCharac.myPos;
        monRun.localPos[1] = makePosi;
        monRun.localPos[2] = makePosi;

        monRun.RunSpeed = 4;

        // Position and route are set before activation.
        monObj.pos = makePosi;

        monObj.SetActive(true);

        StartCoroutine(_CheckDie());

        // In PvP, the owner, target and clone indices plus the spawn cell are sent, for
        // RecvCUSTOM_MakeBombClone on the other side.
        if (DefineManager.IsPvp)
        {
            Singleton<PvpManager>.Instance.SendCUSTOM_MakeBombClone(_charac.privateIdx, _targetMonCharac.privateIdx, _spiritMon.privateIdx, PlayManager.Instance.Pos2Index(makePosi, _charac.run.MyLocation));
        }
    }

    public void Set(int skillId, int maxCount, int coolTime)
    {
        BaseSet(skillId, null);
        
        _maxCount = maxCount;

        OriginCooltime = new MySecurityInt(coolTime);
    }

    public void Str_Inform(int maxCount, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // The template receives "{", the current valP and "}", which inserts a placeholder such as
        // {2}; valP then becomes 3, and maxCount is added as the value for that slot.
        informStrSB.Append(string.Format(Localization.Get("@CS_MakeBombMonClone"), "{", valP.Value++, "}"));
        paramObjs.Add(maxCount);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> list = new List<InformData>();

        // The fire condition shows the cooldown divided by 60.
        list.Add(new InformData(
            SkillInformType.FireConditionB,
            "Str_FireConditionB",
            new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f }));

        // Names Str_Inform with _maxCount as its first argument, plus this type and instance, so
        // GetSkillInformStr can build that part of the text.
        list.Add(new InformData(
            SkillInformType.InformA,
            "Str_Inform",
            new object[] { _maxCount },
            this.GetType(),
            this));

        MySecurityInt valP;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }

    public void RecvCUSTOM_MakeBombClone(Character monCharac, Character targetMonCharac, IntVector2 targetPos)
    {
        monCharac.id = targetMonCharac.id;
        monCharac.myAnimation.CharacName = targetMonCharac.myAnimation.CharacName;
        monCharac.myShape.localScale = targetMonCharac.myShape.localScale;
        monCharac.myShape.localPosition = Vector3.zero;
        monCharac.height = targetMonCharac.height;
        monCharac.myShadow.localScale = targetMonCharac.myShadow.localScale;
        
        Hp monHp = monCharac.hp;

        monHp.SetName("mon_Bomb_Pvp");
        
        monHp.hpGageObj.transform.localPosition = targetMonCharac.hp.hpGageObj.transform.localPosition;
        monHp.HP = targetMonCharac.hp.HP;
        monHp.Def.Value = targetMonCharac.hp.Def.Value;

        print("MonPos = " + monCharac.myPos);
        // Receiving side of Make: the spawn point comes from the sent cell index within the
        // owner's location instead of a new search.
        Vector2 makePosi = PlayManager.Instance.GetPosFromIdx(PlayManager.Instance.GetLocation(_charac.myPos), targetPos);

        MonsterRun monRun = monCharac.monRun;

        monRun.frame = new float[3];
        monRun.localPos = new Vector2[3];

        monRun.frame[0] = 0;
        monRun.frame[1] = 600;
        monRun.frame[2] = 100000000000;

        monRun.localPos[0] = targetMonCharac.myPos;
        monRun.localPos[1] = makePosi;
        monRun.localPos[2] = makePosi;
    
        monRun.RunSpeed = 4;

        monCharac.pos = makePosi;
        monCharac.go.SetActive(true);

        // Tracked and tethered like a local clone; in PvP, _CheckDie does not start _AllKill when
        // this clone dies.
        _spiritMon = monCharac;
        StartCoroutine(_CheckDie());
    }
}
