/*
 * Adds a projectile skill that runs inside the owner's attack and carries a range-hit callback.
 * Start hooks PlaySkill onto the include-attack callback and adds RangeHit to additional, and
 * Destroyed unhooks PlaySkill. PlaySkill checks the condition and, without playing any motion,
 * queues SubThread. SubThread calls PlayManager.PauseThread, takes a pooled projectile, computes
 * its start point and damage, and launches it. Set supplies damage, range and count, and
 * UpdateSkillInformValue describes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;

public sealed class ShootAttack_R_NoActive : D2_SkillAttack_R
{
	private const string s_ShootObj = "ShootObj";

	public FixedUpdateBase.AdditionalCallback additional;

	private void Start()
	{
		InitStart();

		if(_attack != null)
			_attack.additionalIncludeAttack += PlaySkill;

		// Uses += so RangeHit is combined with any handler already in additional instead of
		// replacing it.
		additional += RangeHit;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(_attack != null)
			_attack.additionalIncludeAttack -= PlaySkill;

		base.Destroyed(comp, isImmediate);
	}

	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
			return;

		if(this == null)
			return;

		// No attack motion is played here. The work goes straight to the thread pool, with the
		// boxed order SubThread reads.
		ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
	}

	private void SubThread(object args)
	{
		// The casts must match the packed float, float and int exactly, or unboxing throws.
		object[] arr = args as object[];
		Character targetCharac = arr[0] as Character;
		float criVal = (float)arr[1];
		float atkPower = (float)arr[2];
		int att = (int)arr[3];

		// Even without a motion, the launch waits on PauseThread with the attack timer times
		// 0.016667. A timer of 60 passes about 1.0.
		if(PlayManager.Instance != null)
			PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

		// A null pop skips the launch for this attack.
		ObjBase shoot = BaseObjPoolManager.Pop(s_MyName, _charac);

		if(shoot != null)
		{
			Location myLoc = PlayManager.Instance.GetLocation(_charac.myPos);

			Vector3 centPos;
			// The particle offset's x is mirrored unless the attack looks left. For example, (0.3,
			// 0.8) becomes (-0.3, 0.8) when facing right.
			if(_attack.IsLookLeft)
				centPos = _charac.myPos + _attack.AtkParticleLocalPos;
			else
				centPos = _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);

			Hp hp = targetCharac.hp;
			float atkPowerValue;
			// Percentage modes scale target stats by 0.01. A maxHpPercent hit on a 2000 HP
			// non-boss with FinalAtkPercent 10 gives 200, and a boss target uses FinalAtkPower as
			// the percent. defPercent multiplies TotalDef, the original attack percent and
			// FinalAtkPower.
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
			// The default combines the flat final power with a percent of the incoming atkPower:
			// 50 + 400 x 25 x 0.01 = 150.
			default:
			{
				atkPowerValue = GetAtkPowerWithTargetHp(hp, FinalAtkPower + (atkPower * FinalAtkPercent * 0.01f));
				break;
			}
			}

			// additional goes with the projectile so RangeHit can run when it lands.
			shoot.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, (Vector2)centPos, atkPowerValue, additional, att, criVal, myLoc, 0);
		}
	}

	public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count)
	{
		BaseSet(skillId, particleName, 5);

		_skillConditionType = skillConditionType;
		_damageType = damageType;
		_atkWayType = atkWayType;
		OriginPercent = percent;
		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;
		// The range is stored plain and squared, so 2 gives 4. _maxCount is kept as given.
		_range = range;
		_rangePow = range * range;
		_maxCount = count;
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> tempList = new List<InformData>();

		tempList.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
		// The description shows the range times ten, rounded, along with the max count, for the
		// target's team.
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
