/*
 * Gives characters in _characList within an elliptical range one buff picked at random from four
 * fixed type and level pairs, issued under an id drawn from a fixed table. Set makes both draws
 * once and builds the description, so the choice holds for the component's life. Start hooks
 * GiveBuffForMe onto run.buffAction and applies at once unless loading; Destroyed unhooks it and
 * strips the buff tagged _buffPId from every listed character.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class ContinueRandomAtkBuf_R : D1_BufSkillBase
{
    int _buffId;
    /// <summary>
    /// Random source from RandomManager, created in Awake or in Set, whichever runs first.
    /// </summary>
    MyRan myRan;

	public ContinueRandomAtkBuf_R()
    {
    }

    private void Awake()
    {
        if (myRan == null)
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
		// Vertical offset counts double, so with range 2 (_rangePow 4) an offset of (1, 0.5) gives
		// 1 + 1 = 2 and qualifies.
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

		// This draw fixes type and level together: 0 gives percentAtkPower at 40, 1 percentAtkRate
		// at 30, 2 cooltimeReduce at 20, and any other value falls to skillFireReduce at 25.
		int ran = myRan.Ran(0, 4);

		switch (ran)
		{
			case 0:
				_buffType = BuffType.percentAtkPower;
				_buffLevel = new MySecurityFloat(40);
				break;
			case 1:
				_buffType = BuffType.percentAtkRate;
				_buffLevel = new MySecurityFloat(30);
				break;
			case 2:
				_buffType = BuffType.cooltimeReduce;
				_buffLevel = new MySecurityFloat(20);
				break;
			default:
				_buffType = BuffType.skillFireReduce;
				_buffLevel = new MySecurityFloat(25);
				break;	
		}

		int[] buffIdArr = new int[] { 1, 2, 5, 9, 26, 37, 61, 76, 86, 88, 93, 105, 118, 128, 137, 162, 186, 401, 405, 410, 416, 421, 524, 603, 604, 609 };
		int length = buffIdArr.Length;
                
        // The drawn id is passed to GiveBuff in place of the skill id; the type and level stay
        // those chosen above.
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
        // Fixed localized text with no arguments, so the description does not name the drawn buff
        // or level.
        informStrSB.Append(Localization.Get("@CS_ContinueRandomAtkBuf_R"));
	}

    public override void UpdateSkillInformValue()
    {
		List<InformData> list = new List<InformData>();
        list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
        new object[] {
                  TargetType.none,
                  Mathf.RoundToInt(_range * 10),
                  null, null, null, null, null}));
        // Same two entries as Set, rebuilt from the stored _range; the random draws are not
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
