/*
 * Turns up to _maxMultiCount non-boss enemies near the struck target into one fixed monster form
 * with quartered HP and defense. PlaySkill records the target's position and half its height, then
 * defers MakeSheep. MakeSheep collects monsters inside an ellipse around that position, applies
 * SetToSheep to each, and in PvP sends their indices. RecvCUSTOM_Polymorph applies the same change
 * to the PvP monsters those indices name.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class Polymorph : D1_SkillAttackBase
{
    float _rangePow;
    /// <summary>
    /// Set by PlaySkill and read later by MakeSheep and SetToSheep.
    /// </summary>
    Vector2 _targetPos;
    Vector2 _basePos;
    /// <summary>
    /// Cap on transformed monsters; Set replaces the default of 3.
    /// </summary>
    int _maxMultiCount = 3;

    void Start()
    {
        base.InitStart();

        if (_attack != null)
        {
            // In PvP no attack hook is added.
            if (!_isPvp)
            {
                _attack.additionalIncludeAttack += PlaySkill;
            }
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

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        if (this == null)
        {
            return;
        }
        
        // Half the target's height, used to raise every effect that SetToSheep places.
        _basePos = Vector2.up * targetCharac.height * 0.5f;
        _targetPos = targetCharac.myPos;

        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(MakeSheep);
    }

    void MakeSheep()
    {
        List<Character> monsters = _charac.enemyDtr.monList;

        List<Character> targetMonsters = new List<Character>();

        Vector2 dist = Vector2.zero;
        int pmCount = 0;
        try
        {
            for (int i = 0; i < monsters.Count; i++)
            {
                Character cr = monsters[i];
                if (cr == null)
                {
                    continue;
                }

                Vector2 monPos = cr.myPos;
                // 타원형

                dist = (monPos - _targetPos);

                // Doubling y makes the area an ellipse half as tall as it is wide. With range 4, a
                // monster 3 across and 1 up gives 9 + 4 = 13 < 16 and is inside; one 2.5 straight
                // up gives 25 and is not.
                dist.y *= 2;
                
                if (dist.x * dist.x + dist.y * dist.y < _rangePow)
                {
                    // Bosses in range are skipped and do not count toward the cap.
                    if (cr.hp.isBoss)
                    {
                        continue;
                    }

                    targetMonsters.Add(cr);

                    pmCount++;

                    // Stops at the cap in list order, not by distance.
                    if (pmCount >= _maxMultiCount)
                    {
                        break;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // On an exception, the monsters gathered so far are still transformed.
            Debug.Log("Polymorph Error = " + ex);
        }

        for (int i = 0; i < targetMonsters.Count; i++)
        {
            Character mc = targetMonsters[i];
            if (mc != null)
            {
                SetToSheep(mc);
            }
        }

        // The indices go to the other side, where RecvCUSTOM_Polymorph reapplies SetToSheep.
        if (DefineManager.IsPvp)
        {
            int[] monPIds = new int[targetMonsters.Count];
            for (int i = 0; i < monPIds.Length; i++)
            {
                monPIds[i] = targetMonsters[i].privateIdx;
            }

            Singleton<PvpManager>.Instance.SendCUSTOM_Polymorph(_charac.privateIdx, monPIds);
        }
    }

    void SetToSheep(Character monCharacter)
    {
        // The effect is placed only when the pool returns an object; the transformation goes ahead
        // either way.
        ObjBase curLeafObj = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (curLeafObj != null)
        {
            curLeafObj.angle = Vector3.zero;
            curLeafObj.pos = monCharacter.myPos + _basePos;
        }
                    
        // Form, look, size, shadow and speed come from entry 397 of the stage's monster table.
        MonsterInform monInfo = StageManager.Instance.monsterInform[397];

        monCharacter.id = monInfo.monId;
        monCharacter.myAnimation.CharacName = GameManager.Instance.s_CharacNames[monInfo.monId];
        // Height is scale times interpolateY, and the HP gauge is placed at that height.
        float monHeight = monInfo.scale * monInfo.interpolateY;
        monCharacter.myShape.localScale = Vector3.one * monInfo.scale;
        monCharacter.myShape.localPosition = Vector3.zero;
        monCharacter.height = monHeight;
        monCharacter.myShadow.localScale = Vector3.one * monInfo.shadowScale;

        monCharacter.hp.hpGageObj.transform.localPosition = new Vector3(0, monHeight, -100);
        // HP and defense drop to a quarter of their current values, so 200 HP becomes 50.
        monCharacter.hp.HP = monCharacter.hp.HP * 0.25f;
        monCharacter.hp.Def.Value = monCharacter.hp.Def.Value * 0.25f;

        monCharacter.monRun.RunSpeed = monInfo.speed.Value;
    }

    public void Set(int skillId, SkillConditionType skillConditionType, MySecurityFloat percent, string particleName, float range, int maxMultiCount)
    {
        BaseSet(skillId, null);

        _skillConditionType = skillConditionType;
        OriginPercent = percent;
        _rangePow = range * range;
        _maxMultiCount = maxMultiCount;
    }

    public void Str_Inform(ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // The template's {0}{1}{2} become "{", the current valP and "}", giving a placeholder that
        // _maxMultiCount fills; valP then advances.
        informStrSB.Append(string.Format("20반경 최대 {0}{1}{2}기의 대상을 양으로 변이시킨다.", "{", valP.Value++, "}"));
        paramObjs.Add(_maxMultiCount);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> list = new List<InformData>();

        list.Add(new InformData(
            SkillInformType.FireConditionB,
            "Str_FireConditionB",
            new object[]
            {
                    _skillConditionType,
                    false,
                    FinalPercent.Value, null, null, null, null }, null, null));

        // The four-entry array matches Str_Inform's four parameters; the count itself comes from
        // _maxMultiCount.
        list.Add(new InformData(
            SkillInformType.InformA,
            "Str_Inform",
            new object[] { null, null, null, null },
            this.GetType(),
            this));

        MySecurityInt valP;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }

    public void RecvCUSTOM_Polymorph(int[] targetIdxs)
    {
        for (int i = 0; i < targetIdxs.Length; i++)
        {
            // Indices are looked up in the PvP monster array, and empty slots are skipped; the
            // effect offset is whatever _basePos holds on this side.
            Character mc = Singleton<PvpMonsterManager>.Instance.pvpMonArr[targetIdxs[i]];
            if (mc == null)
            {
                continue;
            }

            SetToSheep(mc);
        }
    }
}
