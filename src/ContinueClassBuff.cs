/*
 * Applies a buff to those characters in _characList that match one class type and stand within an
 * elliptical range around the owner. Start hooks GiveBuffForMe onto the owner's run.buffAction
 * and, unless the game is still loading, applies it at once; GiveBuff then adds or removes the
 * buff per character by distance and class. Destroyed unhooks the handler, strips the buff tagged
 * _buffPId from every listed character and refreshes the buff lists. Owners of the ComposeChart
 * type skip all of this.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class ContinueClassBuff : D1_BufSkillBase
{
	//버프 대상 클래스. 인담, 워, 블피 등..
	private int _classType;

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
			
			// While the game is loading nothing is applied here; the buff first lands when
			// run.buffAction fires.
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
			// buff to the characters being cleared.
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
		Vector2 dm = _charac.myPos - charac.myPos;
		// Vertical distance counts double, so the area is an ellipse half as tall as wide; with
		// range 3 (_rangePow 9), an offset of (2, 1) gives 4 + 4 = 8 and qualifies, while (2, 1.5)
		// gives 4 + 9 = 13 and does not.
		dm.y *= 2;
		// Both tests must hold; a character of another class is treated like one out of range.
		if(dm.x * dm.x + dm.y * dm.y < _rangePow && charac.classType == _classType)
		{
			Singleton<BuffCollectManager>.Instance.GiveBuff(
				charac,
				_buffType, 
				99999999,
				_buffLevel,
				_skillId,
				_buffPId
				);
		}
		else
		{
			// Out of range or wrong class: the buff is dropped, and BuffCollectManager recomputes
			// only when DelBuff reports a removal.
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

    public void Set(int skillId, int classType, BuffType buffType, float range, MySecurityFloat buffLevel)
    {
        BaseSet(skillId, null);

        _classType = classType;
        _buffType = buffType;

        _range = range;
        // Squared once here so every range test compares squared distances without a square root.
        _rangePow = range * range;

        _buffLevel = buffLevel;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> list = new List<InformData>();

        // The range enters the description multiplied by 10 and rounded, e.g. 2.34 becomes 23.
        list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            new object[] {
                  TargetType.myTeam_SpecialClass,
                  Mathf.RoundToInt(_range * 10f),
                  new int[] { _classType },
                  null, null, null, null}));
        list.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", new object[] { _buffType, _buffLevel.Value, false, null, null, null, null }));

        MySecurityInt valP;
        System.Text.StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes, 0);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId),
                informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(_range));
    }
}
