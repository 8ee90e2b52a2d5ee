/*
 * Cooldown skill that, on an attack, puts a valkyrieWakeUp buff with an attached effect on its own
 * character. SetWakeUp and ClearWakeUp add and remove RangeSuperAttack on the attack's
 * additionalIncludeAttack. Awake registers the component on the character under "ValkyrieWakeUp",
 * and Start and Destroyed pair ReferenceBuff with DestroyedBuff for the skill id. RangeSuperAttack
 * splashes physical damage around the attacked target and deals magical damage scaled by
 * _addMagicalPercent.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class ValkyrieWakeUp : D0_CooltimeSkillBase
{
	private int _timerFrame;
	private float _rangePow;
	/// <summary>
	/// A fraction: 0.5 gives magical damage of half the attack power and shows as 50 in the
	/// description.
	/// </summary>
	private MySecurityFloat _addMagicalPercent;

	private List<Character> _physicTargets;
	private List<Character> _magicalTargets;

	/// <summary>
	/// Caps how many nearby enemies RangeSuperAttack hits besides the main target.
	/// </summary>
	private int _maxCount;

	private void Awake()
	{
		base.Awake();

		_charac.AddComp<ValkyrieWakeUp>("ValkyrieWakeUp", this);

		_physicTargets = new List<Character>();
		_magicalTargets = new List<Character>();
	}

	private void Start()
	{
		InitStart();

		GameManager.Instance.ReferenceBuff(_skillId);

		if(_attack != null)
		{
			_attack.additionalIncludeAttack += PlaySkill;
		}

		if(GameManager.Instance.isLoadingIngame) return;

		_isCanBuff = true;
		_curCount = 100000;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(_attack != null)
		{
			_attack.additionalIncludeAttack -= PlaySkill;
		}

		// ComposeChart characters skip this cleanup. For others, the first valkyrieWakeUp buff is
		// deleted, along with pooled objects under the skill's buff particle key.
		if(!_charac.IsContain(Character.CharacType.ComposeChart))
		{
			foreach(var item in _charac.Buffs)
			{
				if(item.buffType == BuffType.valkyrieWakeUp)
				{
					Singleton<BuffCollectManager>.Instance.DirectDelete(item);
					break;
				}
			}

			string keyN = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			BaseObjPoolManager.DeleteObj(keyN);
		}

		GameManager.Instance.DestroyedBuff(_skillId);

		base.Destroyed(comp, isImmediate);
	}

	public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(!_isCanBuff)
		{
			return;
		}
		
		if(this == null) return;

		_isCanBuff = false;


		ObjBase myObj = BaseObjPoolManager.Pop(s_MyName, _charac);

		if(myObj != null)
		{
			// The effect is parented to the character's shape at half its height and z -1, and
			// drawn 10 orders above its animation.
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(myObj.tf, _charac, _charac.myShape, Vector3.one, new Vector3(0f, _charac.height * 0.5f, -1));
			myObj.GetComp<SortingOrder>("SortingOrder").SetThreadSortingOrder(_charac.myAnimation.SortingOrder + 10);
		}
		// A new MySecurityFloat wraps the current value, so the buff holds its own object.
		Singleton<BuffCollectManager>.Instance.GiveBuff(_charac, BuffType.valkyrieWakeUp, _timerFrame, new MySecurityFloat(_addMagicalPercent.Value), _skillId, -2);

		_curCount = 0;
	}


	/// <summary>
	/// Skipped in PvP. Each call adds one more subscription, so calls must pair with ClearWakeUp or
	/// the splash runs more than once per attack.
	/// </summary>
	public void SetWakeUp()
	{
		if(_isPvp) return;

		_attack.additionalIncludeAttack += RangeSuperAttack;
	}

	public void ClearWakeUp()
	{
		_attack.additionalIncludeAttack -= RangeSuperAttack;
	}

	public void RangeSuperAttack(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		List<Character> monscList = _charac.enemyDtr.monList;

		Vector2 targetPos = targetCharac.myPos;

		int i_count = 0;

		_physicTargets.Clear();
		_magicalTargets.Clear();

		try
		{
			_magicalTargets.Add(targetCharac);

			for(int i = 0; i < monscList.Count; i++)
			{
				// The attacked target is left out of the physical list; it was put in the magical
				// list before the scan.
				if(monscList[i] == null || monscList[i] == targetCharac) continue;

				Character character = monscList[i];

				Vector2 _targetPos = character.myPos;
				Vector2 pos = _targetPos - targetPos;

				// Distance is measured from the attacked target with y doubled. With range 2, an
				// enemy 1.5 above is missed (3 squared is 9 > 4) and one 1.9 to the side is hit.
				pos.y *= 2f;

				if(pos.x * pos.x + pos.y * pos.y < _rangePow)
				{
					_physicTargets.Add(character);
					_magicalTargets.Add(targetCharac);

					i_count++;

					// Stops once _maxCount enemies are found. A count of 0 still lets one through,
					// since the check follows the increment.
					if(i_count >= _maxCount) break;
				}
			}
		}
		catch(System.Exception err)
		{
			// An exception ends the scan, and damage still goes to whatever was collected.
			Debug.Log("Valkyrie Err = " + err);
		}


		float magicalAtkPower = atkPower * _addMagicalPercent.Value;

		for(int i = 0; i < _physicTargets.Count; ++i)
		{
			// Physical hits use the raw atkPower and criVal of the triggering attack.
			_physicTargets[i].hp.GetDamage(_charac, atkPower, att, criVal);
		}

		for(int i = 0; i < _magicalTargets.Count; ++i)
		{
			_magicalTargets[i].hp.GetMagicalDamage(_charac, magicalAtkPower, att);
		}
	}

#region SET
	//SKILL_TIMER_D1_VALKYRIE
	public void Set(int skillId, MySecurityFloat percent, int coolTime, string particleName, float range, int count, MySecurityFloat addMagicalPercent, int timerFrame)
	{
		BaseSet(skillId, particleName, 5);

		OriginPercent = percent;

		// Range is stored squared for the distance test in RangeSuperAttack.
		_rangePow = range * range;
		_maxCount = count;

		_addMagicalPercent = addMagicalPercent;

		_timerFrame = timerFrame;

		OriginCooltime = new MySecurityInt(coolTime);
	}
#endregion

#region OVERRIDE
	public override void UpdateSkillInformValue()
	{
		// Describes the cooldown in seconds, self as target, the duration in frames and the buff
		// percent times 100.
		List<InformData> datas = new List<InformData>();

		//발동조건.쿨타임
		datas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[]{SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null}, null, null));

		//타겟
		datas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[]{TargetType.me, 0, null, null, null, null, null}, null, null));

		//지속시간
		datas.Add(new InformData(SkillInformType.DurationTime, "Str_DurationTime", new object[]{_timerFrame, null, null, null, null}, null, null));

		//버프
		datas.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", new object[]{BuffType.valkyrieWakeUp, _addMagicalPercent.Value * 100, false, null, null, null, null}, null, null));

		PlayManager pm = PlayManager.Instance;
		MySecurityInt valPr;
		System.Text.StringBuilder informStrSB;
		System.Collections.Generic.List<object> paramObjs;
		System.Collections.Generic.List<Srlz_SkillInform.ParamType> paramTypes;

		pm.GetSkillInformStr(datas, out valPr, out informStrSB, out paramObjs, out paramTypes);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
#endregion
}
