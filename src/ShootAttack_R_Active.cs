/*
 * Adds a projectile skill that fires after the owner's attack and carries a range-hit callback.
 * Start hooks PlaySkill onto the after-attack callback and points additional at RangeHit, and
 * Destroyed unhooks PlaySkill. PlaySkill checks the condition, plays the attack motion and queues
 * SubThread. SubThread calls PlayManager.PauseThread, takes a pooled projectile, computes its
 * start point and damage, and launches it at the target with additional. Set supplies the damage,
 * range and target count, and UpdateSkillInformValue describes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;

public sealed class ShootAttack_R_Active : D2_SkillAttack_R
{
	private const string s_ShootObj = "ShootObj";

	public FixedUpdateBase.AdditionalCallback additional;

	private void Start()
	{
		InitStart();

		if(_attack != null)
			_attack.additionalAfterAttack += PlaySkill;

		// Plain assignment replaces any callback already in additional, so projectiles carry only
		// RangeHit.
		additional = RangeHit;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(_attack != null)
			_attack.additionalAfterAttack -= PlaySkill;

		base.Destroyed(comp, isImmediate);
	}

	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
			return;

		if(this == null)
			return;

		_attack.PlayAttackMotion();

		// The arguments are boxed in the order SubThread unpacks them: target, criVal, atkPower,
		// att.
		ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
	}

	private void SubThread(object args)
	{
		// These unboxing casts require exactly float, float and int. Changing a packed type in
		// PlaySkill makes them throw.
		object[] arr = args as object[];
		Character targetCharac = arr[0] as Character;
		float criVal = (float)arr[1];
		float atkPower = (float)arr[2];
		int att = (int)arr[3];

		// The pause argument is AttackTimer times 0.016667, so a timer of 30 gives 0.5. The call
		// is skipped when there is no PlayManager.
		if(PlayManager.Instance != null)
			PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

		// If the pool returns null, nothing is launched for this attack.
		ObjBase shoot = BaseObjPoolManager.Pop(s_MyName, _charac);

		if(shoot != null)
		{
			Location myLoc = PlayManager.Instance.GetLocation(_charac.myPos);

			Vector3 centPos;
			// The particle offset is used as is while looking left. Otherwise its x is mirrored,
			// so an offset of (0.5, 1) becomes (-0.5, 1).
			if(_attack.IsLookLeft)
				centPos = _charac.myPos + _attack.AtkParticleLocalPos;
			else
				centPos = _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);

			Hp hp = targetCharac.hp;
			float atkPowerValue;
			// Each branch goes through GetAtkPowerWithTargetHp. With curHpPercent, a non-boss
			// target at 1000 CurHp with FinalAtkPercent 5 gives 50, while a boss uses
			// FinalAtkPower as the percent instead. maxHpPercent does the same with HP. defPercent
			// gives TotalDef times the original attack percent times FinalAtkPower, so 200 x 10 x
			// 0.01 x 3 = 60.
			switch(_atkWayType)
			{
			case AtkWayType.curHpPercent:
				if(hp.isBoss)
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.CurHp * 0.01f * FinalAtkPower);
				else
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.CurHp * 0.01f * FinalAtkPercent);
				break;
			case AtkWayType.maxHpPercent:
				if(hp.isBoss)
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.HP * 0.01f * FinalAtkPower);
				else
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.HP * 0.01f * FinalAtkPercent);
				break;
			case AtkWayType.defPercent:
				atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
				break;
			// The default adds a share of the incoming atkPower. For example, FinalAtkPower 100,
			// atkPower 200 and FinalAtkPercent 50 give 100 + 100 = 200.
			default:
			{
				atkPowerValue = GetAtkPowerWithTargetHp(hp, FinalAtkPower + (atkPower * FinalAtkPercent * 0.01f));
				break;
			}
			}

			// The projectile receives the mirrored start point, the computed damage and
			// additional, so it can call RangeHit.
			shoot.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, (Vector2)centPos, atkPowerValue, additional, att, criVal, myLoc, 0);
		}
	}

	public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count)
	{
		BaseSet(skillId, particleName, 5);

		_damageType = damageType;
		_skillConditionType = skillConditionType;
		_atkWayType = atkWayType;
		OriginPercent = percent;
		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;
		_range = range;
		// _rangePow holds the range squared, so a range of 3 stores 9. _maxCount is the count
		// shown in the description.
		_rangePow = range * range;
		_maxCount = count;
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> tempList = new List<InformData>();

		tempList.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
		// The range is shown multiplied by ten and rounded, so 1.5 appears as 15. The max count is
		// passed as an extra parameter.
		tempList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.targetTeam, Mathf.RoundToInt(_range * 10f), new int[] { _maxCount }));
		tempList.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));

		MySecurityInt totalValue;
		StringBuilder outStr;
		List<object> outData;
		List<Srlz_SkillInform.ParamType> outParamType;
		PlayManager.Instance.GetSkillInformStr(tempList, out totalValue, out outStr, out outData, out outParamType);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), outStr.ToString(), outData.ToArray(), outParamType.ToArray());
	}
}
