/*
 * Grants its own character a percentAtkPower buff while at least one other character of the
 * configured class stands within range, and removes the buff otherwise. Set stores the class and
 * squared range. Start hooks GiveBuffForMe into the character's buffAction and, outside in-game
 * loading, evaluates once. GiveBuff re-evaluates when another same-class character is reported,
 * and Destroyed unhooks and clears the buff. Characters of the ComposeChart type are skipped in
 * both Start and Destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class AmplifyAtkPowerWithSameClass : D1_BufSkillBase
{
    int _class;

	void Start ()
    {
        this.InitStart();
        // 변신해춘자에게는 버프를 주지 않는다.
        if (!this._charac.IsContain(Character.CharacType.ComposeChart))
        {
            // Subscribing here lets later buff events re-run the range check, and Destroyed
            // removes the same handler.
            if (this._charac.run != null)
                this._charac.run.buffAction += this.GiveBuffForMe;

            this.SetBuff();

            // Loading Ingame시에는 처리하지 않고, Set같은 명령이 호출된 이후의 버프 부여는 Event로 호출되니 걱정하지 않는다.
            if (!GameManager.Instance.isLoadingIngame)
                this.GiveBuffForMe();
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (!this._charac.IsContain(Character.CharacType.ComposeChart))
        {
            string particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(this._skillId)];
            BaseObjPoolManager.DeleteObj(particleName);
            if (this._charac != null && this._charac.run != null)
                this._charac.run.buffAction -= this.GiveBuffForMe;
            Singleton<BuffCollectManager>.Instance.DelBufInList(this._buffPId);
            this.UpdateBuff();
        }
        base.Destroyed(comp, isImmediate);
    }

    public override void GiveBuff(Character charac)
    {
        // Class가 다르거나, 나라면, 검사할 필요없이 나가주고...
        if (( charac.classType != this._class ) || ( charac == this._charac ))
            return;

        // 나를 추가하기 위한
        this.GiveBuffForMe();
    }

    private void GiveBuffForMe()
    {
        if (_characList == null)
            return;

        bool isFind = false;
        // Stops at the first qualifying character, so one same-class neighbour is enough; itself
        // and other classes are skipped.
        for (int i = 0; i < _characList.Count; ++i)
        {
            var charac = _characList[i];
            if (charac.classType != _class || charac == _charac)
                continue;

            // Doubling y makes the range an ellipse half as tall as it is wide: with range 2,
            // _rangePow is 4, and dx 1, dy 0.8 gives 1 + 1.6² = 3.56, which is inside. A point
            // exactly on the edge is outside because the test is strict.
            var dis = _charac.myPos - charac.myPos;
            dis.y *= 2;
            if (dis.x * dis.x + dis.y * dis.y < _rangePow)
            {
                isFind = true;
                break;
            }
        }

        if (isFind == true)
            Singleton<BuffCollectManager>.Instance.GiveBuff(_charac, BuffType.percentAtkPower, 99999999, _buffLevel, _skillId, _buffPId);
        else
            _charac.DelBuff(_buffPId);
    }

    public void Set (int skillId, int classType, float range, MySecurityFloat buffLevel)
	{
		base.BaseSet (skillId, null, 5);
        this._class = classType;
        this._range = range;
        // The squared range is cached so the distance test needs no square root. Set has to run
        // before the first check, because _class and _rangePow feed it.
        this._rangePow = range * range;
        this._buffLevel = buffLevel;
	}

#region Skill Informs
public void Str_Condition (float range, int classType, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
{
	// valP.Value++ writes a placeholder index between the braces and advances it for the next
	// parameter. The matching value is the range times ten, rounded, so range 1.5 is listed as 15.
	informStrSB.Append ( string.Format(Localization.Get("@CS_AmplifyAtkPowerWithSameClass"),
		"{", valP.Value++, "}", GameManager.Instance.GetCharacName(classType)));
	paramObjs.Add (Mathf.RoundToInt (range * 10));
	paramTypes.Add (Srlz_SkillInform.ParamType.range);
}
#endregion

    public override void UpdateSkillInformValue()
    {
        // Skill Inform 생성

        List<InformData> prefixInformDataList = new List<InformData>();
        // The four trailing nulls line up with Str_Condition's four ref parameters.
        prefixInformDataList.Add(new InformData(SkillInformType.FireConditionB,
            "Str_Condition", new object[] { this._range, this._class, null, null, null, null }, GetType(), this));
        prefixInformDataList.Add(new InformData(SkillInformType.ToTarget,
            "Str_ToTarget", new object[] { TargetType.me, 0, null, null, null, null, null }));
        prefixInformDataList.Add(new InformData(SkillInformType.InformA,
            "Str_GiveBuff", new object[] { BuffType.percentAtkPower, this._buffLevel.Value, false, null, null, null, null }));

        // Extra Information.
        MySecurityInt valP; StringBuilder informStrSB;
        List<object> paramObjs; List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(prefixInformDataList, out valP, out informStrSB, out paramObjs, out paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(this._skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
