/*
 * Grants a percent attack-power buff to characters in _characList within an elliptical range, with
 * a level tied to PlayManager.DarkSoul. Set fixes the per-soul rate, the cap and a starting level
 * of 0, so nothing is granted until the coroutine raises the level. Start hooks GiveBuffForMe onto
 * run.buffAction and, for non-ComposeChart owners outside the lobby, starts a loop that every 2
 * seconds recomputes the level and, when it changes, strips and reapplies the buff. Destroyed
 * unhooks the handler and removes the buff from every listed character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class ContinueDarksoulBuf_R : D1_BufSkillBase
{
    int _buffId;
    MyRan myRan;

    private int _preUpPercent;

    int _darkSoulPerPower;
    int _maxDarkSoulPercent;

	public ContinueDarksoulBuf_R()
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

        // A non-null LobbyManager.Instance skips the hook, the first application and the DarkSoul
        // loop entirely.
        if (!_charac.IsContain(Character.CharacType.ComposeChart) && LobbyManager.Instance == null)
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

            StartCoroutine(_CheckDarkSoulAndUpdate());
        }
	}

    private IEnumerator _CheckDarkSoulAndUpdate()
    {
        // One WaitForSeconds is created and reused for every iteration of the endless loop.
        WaitForSeconds delay = new WaitForSeconds(2);
        while (true)
        {
            yield return delay;

            // Level is the rate times the soul count, capped; e.g. rate 3 with 10 souls gives 30,
            // and a cap of 25 lowers it to 25.
            int upPercent = Mathf.Min(_darkSoulPerPower * PlayManager.Instance.DarkSoul, _maxDarkSoulPercent);
            // _preUpPercent starts at 0, so the first pass acts only once the computed level is
            // nonzero.
            if(upPercent != _preUpPercent)
            {
                _buffLevel = new MySecurityFloat(upPercent);
                // Every listed character loses the old instance first, with UpdateBuff only where
                // one was removed; GiveBuffForMe then re-adds it at the new level.
                for (int i = 0; i < _characList.Count; i++)
                {
                    if (_characList[i].DelBuff(_buffPId))
                    {
                        Singleton<BuffCollectManager>.Instance.UpdateBuff(_characList[i]);
                    }
                }
                GiveBuffForMe();
                _preUpPercent = upPercent;
            }
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
	{
		if(!_charac.IsContain(Character.CharacType.ComposeChart))
		{
			string buffPKey = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			BaseObjPoolManager.DeleteObj(buffPKey);

			// Unhooking here stops a later buffAction call from re-granting the buff while it is
			// being removed.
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
		dm.y *= 2;
		// A level at or below 0.01, such as the initial 0, removes the buff instead of granting
		// it, even inside range.
		if(	_buffLevel.Value > 0.01f
            && dm.x * dm.x + dm.y * dm.y < _rangePow)
		{
			// The buff is issued under _buffId, which Set makes equal to the skill id, and tagged
			// with _buffPId so DelBuff and DirectDelBuff can find it.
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

    public void Set(int skillId, int darkSoulPerPower, int maxDarkSoulPercent, float range)
    {
        if (myRan == null)
        {
            myRan = RandomManager.GetRanRan();
        }

        BaseSet(skillId, null);

        _darkSoulPerPower = darkSoulPerPower;
        _maxDarkSoulPercent = maxDarkSoulPercent;
        _buffType = BuffType.percentAtkPower;

        // Starting at 0 keeps GiveBuff from granting anything before the coroutine's first change.
        _buffLevel = new MySecurityFloat(0);
        _buffId = skillId;

		List<InformData> list = new List<InformData>();

		list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
			new object[] {
			TargetType.myTeam,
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
		_rangePow = range*range;
	}

	public void Str_Inform(ref MySecurityInt valP,
		ref System.Text.StringBuilder informStrSB,
		ref List<object> paramObjs,
		ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		// The localized template gets the per-soul rate as argument 0 and the cap as argument 1.
		informStrSB.Append(string.Format(Localization.Get("@CS_ContinueDarksoulBuf_R"), _darkSoulPerPower, _maxDarkSoulPercent));
	}

    public override void UpdateSkillInformValue()
    {
		List<InformData> list = new List<InformData>();

		list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
			new object[] {
            TargetType.myTeam,
			Mathf.RoundToInt(_range * 10),
			null, null, null, null, null}));
		// Same two entries as Set, rebuilt from the stored _range instead of the parameter.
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
