/*
 * Gives characters in _characList within an elliptical range one buff whose type, level and id are
 * all drawn at random. Set draws a type from the first 30 enum values, excluding four, then a
 * level from a range tied to that type, then an id from a fixed table, and builds the description;
 * these draws hold for the component's life. Start hooks GiveBuffForMe onto run.buffAction and
 * applies at once unless loading, GiveBuff adds or removes the buff per character by distance, and
 * Destroyed unhooks the handler and strips the buff tagged _buffPId from every listed character.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class ContinueRandomBuf_R : D1_BufSkillBase
{
    int _buffId;
    /// <summary>
    /// Random source from RandomManager, created in Awake or in Set, whichever runs first.
    /// </summary>
    MyRan myRan;

	public ContinueRandomBuf_R()
    {
    }

    private void Awake()
    {
        if(myRan == null)
        {
            myRan = RandomManager.GetRanRan();
        }

        base.Awake();
    }

    private void Start()
    {
        InitStart();

		if(!_charac.IsContain(Character.CharacType.ComposeChart))
		{
			if( _charac.run != null )
			{
				_charac.run.buffAction += GiveBuffForMe;
			}
			
			SetBuff();		//캐릭이 가지고 있는 자원으로 연산값을 구해놓는다.
			
			// During loading the first application waits for run.buffAction to fire.
			if(!GameManager.Instance.isLoadingIngame )
			{
				GiveBuffForMe();
			}
		}
	}

    public override void Destroyed(Component comp, bool isImmediate)
	{
		if(!_charac.IsContain(Character.CharacType.ComposeChart))
		{
			string buffPKey = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			BaseObjPoolManager.DeleteObj(buffPKey);

			// Unhooking before the removal loop keeps a later buffAction call from re-adding the
			// buff to characters being cleared.
			if(_charac != null && _charac.run != null)
			{
				_charac.run.buffAction -= GiveBuffForMe;
			}
			
			if(_characList != null)
			{
				for (int i = 0; i < _characList.Count; i++) 
				{
					_characList[i].DirectDelBuff(_buffPId);
				}
			}
			
			Singleton<BuffCollectManager>.Instance.DelBufInList(_buffPId);
			UpdateBuff();
		}
		
		base.Destroyed(comp,isImmediate);
	}

	public override void GiveBuff(Character charac)
	{
		// Vertical offset counts double, so the area is an ellipse half as tall as wide; with
		// range 3 (_rangePow 9), an offset of (2, 1) gives 4 + 4 = 8 and qualifies.
		Vector2 dm = _charac.myPos - charac.myPos;
		dm.y *= 2;
		if(dm.x * dm.x + dm.y * dm.y < _rangePow)
		{
			Singleton<BuffCollectManager>.Instance.GiveBuff(
				charac,
				_buffType, 
				99999999,
				_buffLevel,
				_buffId,
                _buffPId
				);
		}
		else
		{
			// Outside range the buff is dropped, and BuffCollectManager recomputes only when
			// DelBuff reports a removal.
			if(charac.DelBuff(_buffPId))
			{
				Singleton<BuffCollectManager>.Instance.UpdateBuff(charac);
			}
		}
	}

	private void GiveBuffForMe()
	{
        if (_characList == null)
            return;

		for (int i = 0; i < _characList.Count; i++)
		{
			GiveBuff(_characList[i]);
		}
    }

    public void Set(int skillId, float range)
    {
        if (myRan == null)
        {
            myRan = RandomManager.GetRanRan();
        }

        BaseSet(skillId, null);

        // The type comes from casting a random integer to BuffType; drawing repeats until it is
        // none of the four types tested below, so those four are never chosen.
        do
        {
            _buffType = (BuffType)myRan.Ran(0, 30);
        }
        while(_buffType == BuffType.valkyrieWakeUp
            || _buffType == BuffType.ravenWakeUp
            || _buffType == BuffType.fixAtkRate
            || _buffType == BuffType.fixAtkRate_D);

        // Each case covers a type together with its _D variant and draws the level from its own
        // range; e.g. fixAtkPower draws between 500 and 15000, percentAtkPower between 10 and 50.
        switch(_buffType)
        {
            case BuffType.attackCountReduce:
            case BuffType.attackCountReduce_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(8, 25));
                break;
            case BuffType.cooltimeReduce:
            case BuffType.cooltimeReduce_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(8, 20));
                break;
            case BuffType.fixAtkPower:
            case BuffType.fixAtkPower_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(500, 15000));
                break;
            case BuffType.fixCriticalPercent:
            case BuffType.fixCriticalPercent_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(4, 15));
                break;
            case BuffType.percentAtkPower:
            case BuffType.percentAtkPower_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(10, 50));
                break;
            case BuffType.percentAtkRate:
            case BuffType.percentAtkRate_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(5, 25));
                break;
            case BuffType.runSpeed:
            case BuffType.runSpeed_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(10, 35));
                break;
            case BuffType.skillContDam:
            case BuffType.skillContDam_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(10, 45));
                break;
            case BuffType.skillFireReduce:
            case BuffType.skillFireReduce_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(7, 25));
                break;
            case BuffType.skillFixDam:
            case BuffType.skillFixDam_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(10, 50));
                break;
            case BuffType.skillHpPerDam:
            case BuffType.skillHpPerDam_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(8, 35));
                break;
            case BuffType.skillPerDam:
            case BuffType.skillPerDam_D:
                _buffLevel = new MySecurityFloat(myRan.Ran(8, 50));
                break;
            default:
                // Any drawn type not listed above, still inside the first 30 values, gets a level
                // between 10 and 60.
                _buffLevel = new MySecurityFloat(myRan.Ran(10, 60));
                break;
        }

		int[] buffIdArr = new int[] { 1, 2, 5, 9, 26, 37, 61, 76, 86, 88, 93, 105, 118, 128, 137, 162, 186, 401, 405, 410, 416, 421, 524, 603, 604, 609 };
        int length = buffIdArr.Length;
                
        // The drawn id is passed to GiveBuff in place of the skill id; it does not affect the type
        // or level chosen above.
        _buffId = buffIdArr[myRan.Ran(0, length)];

		List<InformData> list = new List<InformData>();
		list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
        new object[] {
                  TargetType.none,
                  Mathf.RoundToInt(range * 10),
                  null, null, null, null, null}));
		// This entry names Str_Inform and passes this instance, so the description text comes from
		// Str_Inform below.
		list.Add(new InformData(SkillInformType.InformA, "Str_Inform",
			new object[4], GetType(), this));

		MySecurityInt valP;
		System.Text.StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes, 0);
		
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId),
            informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(range));

		// The range is stored after the description is built, which reads the parameter directly.
		_range = range;
		_rangePow = range * range;
	}

	public void Str_Inform(ref MySecurityInt valP,
		ref System.Text.StringBuilder informStrSB,
		ref List<object> paramObjs,
		ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
        // Fixed localized text with no arguments, so the description does not show the drawn type
        // or level.
        informStrSB.Append(Localization.Get("@CS_ContinueRandomBuf_R"));
	}

    public override void UpdateSkillInformValue()
    {
		List<InformData> list = new List<InformData>();
        list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
        new object[] {
                  TargetType.none,
                  Mathf.RoundToInt(_range * 10),
                  null, null, null, null, null}));
        // Same two entries as Set, rebuilt from the stored _range; none of the random draws are
        // repeated.
        list.Add(new InformData(SkillInformType.InformA, "Str_Inform",
           new object[4], GetType(), this));

		MySecurityInt valP;
		System.Text.StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes, 0);
		
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId),
            informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(_range));
    }
}
