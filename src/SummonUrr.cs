/*
 * Spawns extra monsters onto the stage when an attack fires while the skill is ready, outside PvP.
 * PlaySkill is hooked to additionalIncludeAttack in Start. It picks a stage monster index into the
 * field _monIdx and queues Pop on the main thread. Pop starts a coroutine that calls PopUrr _count
 * times, half a second apart. Each PopUrr reads the shared _monIdx at that moment and takes an
 * inactive pooled monster. It rebuilds that monster from entry 395 of GameManager's monsterInform
 * plus the stage monster's stats, and may grant it a dark soul.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class SummonUrr : D0_CooltimeSkillBase
{
    private const string s_Character = "Character";
    private const string s_GiveGoldWhenDie = "GiveGoldWhenDie";

    private MyRan myRan;

    private MySecurityFloat _darkSoulPercent;
    private int _count;

    private void Awake()
    {
        myRan = RandomManager.GetRan();

        base.Awake();
    }

    private void Start()
    {
        InitStart();

        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill;

        if (GameManager.Instance.isLoadingIngame)    
           return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    int _monIdx;
    public void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!_isCanBuff)
            return;

        // In PvP, or once the component is destroyed, the trigger is still consumed but nothing
        // spawns.
        if (this == null || _isPvp)
        {
            _curCount = 0;
            _isCanBuff = false;
            return;
        }

        // The index starts one past the current stage level, then steps down while it equals the
        // current boss wave entry or reaches totalWave. Example: StageLevel 9 gives 10, and if
        // bossWave[BossStagePointer] is 10 it drops to 9. It never goes below 0.
        _monIdx = PlayManager.Instance.StageLevel.Value + 1;

        //보스 넘어가
        while (_monIdx == PlayManager.Instance.bossWave[PlayManager.Instance.BossStagePointer] || _monIdx >= StageManager.Instance.totalWave)
        {
            _monIdx--;
            if (_monIdx <= 0)
            {
                _monIdx = 0;
                break;
            }
        }

        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Pop);

        // The ready state is spent right after queueing, before any monster appears.
        _curCount = 0;
        _isCanBuff = false;
    }

    private void Pop()
    {
        StartCoroutine(_PopUrrs());
    }

    private IEnumerator _PopUrrs()
    {
        for (int i = 0; i < _count; i++)
        {
            // The wait comes before each spawn, so the first monster also appears 0.5 seconds
            // after the trigger. With _count 3, all spawns take 1.5 seconds.
            yield return new WaitForSeconds(0.5f);

            PopUrr();
        }
    }

    private void PopUrr()
    {
        MonsterInform mInform = StageManager.Instance.monsterInform[_monIdx];
        if (mInform == null)
            return;

        // Returns without spawning when no inactive pooled "mon" object is available. Later
        // coroutine iterations still try again.
        ObjBase monOb = BaseObjPoolManager.NoActivePopList("mon");
        if (monOb == null)
            return;

        Character monCharac = monOb.GetComp<Character>(s_Character);
        // Height and shadow scale come from entry 395. Attribute, hp, defence and speed come from
        // the stage monster at _monIdx.
        MonsterInform mInform_Urr = new MonsterInform(395, mInform.attribute,
                                                     1, GameManager.Instance.monsterInform[395].height,
                                                     GameManager.Instance.monsterInform[395].shadowScale,
                                                     mInform.hp,
                                                     mInform.def,
                                                     mInform.speed,
                                                     100);
        PlayManager.Instance.UpdateMonsterInform(monCharac, mInform_Urr);
        monCharac.monRun.SetFromTotDistance(0, false);

        // The roll from Ran(0, 100) is scaled by 0.01 and compared with a 0–1 fraction. With
        // _darkSoulPercent 0.05, a roll of 3 gives 0.03 and grants one dark soul; a roll of 5 does
        // not.
        if(myRan.Ran(0, 100) * 0.01f < _darkSoulPercent.Value)
        {
            if(monOb.GetComp<GiveGoldWhenDie>(s_GiveGoldWhenDie) != null)
                monOb.GetComp<GiveGoldWhenDie>(s_GiveGoldWhenDie).SetDarkSoul(1);
        }

        if (PlayManager.Instance.ac_cp_monBonus != null)
            PlayManager.Instance.ac_cp_monBonus.Invoke(monCharac, 1);

        monOb.go.SetActive(true);

        // The spawn is reported to PvpMonsterManager only when the game is in PvP mode and this
        // skill's own _isPvp flag is false.
        if (DefineManager.IsPvp && !_isPvp)
            Singleton<PvpMonsterManager>.Instance.SendPop(_monIdx, monCharac.privateIdx, 0);
    }

    #region Set
    /// <summary>
    /// Does not call BaseSet. It finds the Character if none is set, registers itself with
    /// AddSkillBase and keeps the returned index.
    /// </summary>
    public void Set(int skillId, int coolTimeFrame, int count, MySecurityFloat darkSoulPercent)
    {
        if (_charac == null)
            _charac = GetComponent<Character>();

        if (_charac)
            _myIdx = _charac.AddSkillBase(this);

        _skillId = skillId;
        _count = count;
        _darkSoulPercent = darkSoulPercent;
        OriginCooltime = new MySecurityInt(coolTimeFrame);
    }
    #endregion

    #region Str_Inform
    public void Str_Inform(int count, float percent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // The localized text gets the count and a placeholder built as "{", n, "}" from valP. valP
        // is then incremented, so the next placeholder gets the next number. The matching value is
        // the percent added below.
        informStrSB.Append(string.Format(Localization.Get("@CS_SummonUrr"), count, "{", valP.Value++, "}"));

        paramObjs.Add(percent);
        paramTypes.Add(Srlz_SkillInform.ParamType.percent);
    }
    #endregion

    #region UpdateSkillInformValue
    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60.0f));
        // The dark-soul chance is shown times 100, so 0.05 shows as 5. The six-element array lines
        // up with Str_Inform's six parameters.
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { _count, _darkSoulPercent.Value * 100.0f, null, null, null, null }, GetType(), this));


        MySecurityInt default0 = default(MySecurityInt);
        StringBuilder informStrSb;
        System.Collections.Generic.List<object> informParamObjs;
        System.Collections.Generic.List<Srlz_SkillInform.ParamType> informParamTypes;
        PlayManager.Instance.GetSkillInformStr(informDatas, out default0, out informStrSb, out informParamObjs, out informParamTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSb.ToString(), informParamObjs.ToArray(), informParamTypes.ToArray());
    }
    #endregion
}
