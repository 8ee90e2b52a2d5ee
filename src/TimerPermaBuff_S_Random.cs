/*
 * Randomly picks a nearby character of one class on a cooldown and gives it a permanent attack
 * buff. When ready, PlaySkill picks the character list for PvP or normal play and scans it from a
 * random start index, wrapping around. It takes the first other character of _classType inside an
 * ellipse around the caster, or the caster itself when none qualifies. A pooled particle is
 * attached to the caster, and for fixAtkPower the target's OriAttackPower is raised by _buffLevel.
 * Readiness uses the base fields _isCanBuff and _curCount.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class TimerPermaBuff_S_Random : D0_CooltimeSkillBase
{
	#region member, property
	MyRan myRan;

	BuffType _buffType;
	PosType _posType;
	MySecurityFloat _buffLevel;

	/// <summary>
	/// The class id targets must match; Str_Etc also shows its name.
	/// </summary>
	int _classType;
	#endregion

	#region MonoBehaviourFunc
	private void Awake()
	{
		myRan = RandomManager.GetRan();

		base.Awake();
	}

	void Start()
	{
		base.InitStart();

		if (_attack != null)
		{
			_attack.additionalIncludeAttack += PlaySkill;
		}
		
		if (GameManager.Instance.isLoadingIngame)
		{
			return;
		}
		else
		{
			_isCanBuff = true;
			_curCount = 100000;
		}
	}
	#endregion  // MonoBehaviourFunc

	// overriding
	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (_attack != null){ _attack.additionalIncludeAttack -= PlaySkill; }

		base.Destroyed(comp, isImmediate);
	}

	#region public - function
	// overriding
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

		List<Character> characs = _isPvp ? PvpCharacManager.Instance.pvpCharacList : CharacManager.Instance.characList;

		Vector2 thisCharacPos = _charac.myPos;
		Character targetTheFrontline = null;

		// Starting at a random index and wrapping spreads the buff across equal candidates instead
		// of always picking the first in the list.
		int startForIndex = myRan.Ran(0, characs.Count);
		for (int i = startForIndex; i < characs.Count; ++i)
		{
			if (characs[i].classType != _classType)
			{
				continue;
			}
			
			Vector2 offsetPos = characs[i].myPos - thisCharacPos;
			// Doubling y makes the area an ellipse: 625 is 25 squared, so the reach is 25 units
			// sideways but only 12.5 vertically. Example: offset (10, 8) becomes (10, 16), and 100
			// + 256 = 356 is inside.
			offsetPos.y *= 2f;
			float dis = offsetPos.x * offsetPos.x + offsetPos.y * offsetPos.y;

			if (dis < 625 && characs[i] != _charac)
			{
				targetTheFrontline = characs[i];
				break;
			}
		}

		if (targetTheFrontline == null)
		{
			// Wraps around and checks the entries before the start index.
			for (int i = 0; i < startForIndex; ++i)
			{
				if (characs[i].classType != _classType)
				{
					continue;
				}

				Vector2 offsetPos = characs[i].myPos - thisCharacPos;
				offsetPos.y *= 2f;
				float dis = offsetPos.x * offsetPos.x + offsetPos.y * offsetPos.y;

				if (dis < 625 && characs[i] != _charac)
				{
					targetTheFrontline = characs[i];
					break;
				}
			}
		}

		if (targetTheFrontline == null)
		{
			// With no candidate, including an empty list, the caster buffs itself.
			targetTheFrontline = _charac;
		}
		
		// The particle is popped with no owner and attached to the caster, not to the buffed
		// character.
		ObjBase ob = BaseObjPoolManager.Pop(s_MyName, null);
		if (ob != null)
		{
			// myFloor uses no offset, myMiddle half the caster's height, and any other PosType the
			// full height.
			Vector3 pos = _posType == PosType.myFloor ? Vector3.zero : (_posType == PosType.myMiddle ? Vector3.up * _charac.height * 0.5f : Vector3.up * _charac.height);
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(ob.tf, _charac, _tf, Vector3.one, pos);
		}

		// Only fixAtkPower changes anything; for other buff types the cooldown is still used up.
		switch (_buffType)
		{
			case BuffType.fixAtkPower:
				// The amount is added to the base attack value, so it stays; UpdateData(true) then
				// recomputes the derived attack values.
				targetTheFrontline.attack.OriAttackPower.Value += _buffLevel.Value;
				targetTheFrontline.attack.UpdateData(true);
				break;
		}

		_curCount = 0;
		_isCanBuff = false;
	}

	public new void Set(int skillId, int classType, BuffType buffType, int coolTime, string particleName, PosType posType, MySecurityFloat buffLevel)
	{
		BaseSet(skillId, particleName);

		_classType = classType;
		_buffType = buffType;
		_posType = posType;
		_buffLevel = buffLevel;

		OriginCooltime = new MySecurityInt(coolTime);
	}

	public void Str_Etc(float amount, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		// Only appends text with the class name and amount; no parameters are added and valP is
		// left unchanged.
		informStrSB.Append(string.Format(Localization.Get("@CS_IncreaseBaseAtkPower"), GameManager.Instance.GetCharacName(_classType), amount));
	}

	// overriding
	public override void UpdateSkillInformValue()
	{
		List<InformData> informDatas = new List<InformData>();

		informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.Etc, "Str_Etc", new object[] { _buffLevel.Value, null, null, null, null }, GetType(), this));

		MySecurityInt maxValPoint;
		StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(informDatas, out maxValPoint, out informStrSB, out paramObjs, out paramTypes, 0);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 25);
	}
	#endregion // public - function
}
