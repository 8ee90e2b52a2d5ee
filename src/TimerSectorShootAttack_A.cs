/*
 * Cooldown skill that, after each attack, fires a projectile effect toward the attacked target and
 * then damages every enemy in a 45-degree sector facing that way. PlaySkill disarms the skill,
 * plays the attack motion and queues SubThread on the thread pool with the hit data. SubThread
 * waits out the attack animation, places the effect, waits for the projectile's travel time and
 * calls GiveDamage. GiveDamage collects targets into the shared _targetList and deals magical or
 * physical damage. In PvP only the effect is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public sealed class TimerSectorShootAttack_A : D1_CooltimeSkillAttackBase
{
	private bool _isMyFloor;
	private float _objSpeed;
	private List<Character> _targetList;
	private Vector2 dis;

	private void Awake()
	{
		base.Awake();
		// Created once and reused by GiveDamage, which clears it on each call.
		_targetList = new List<Character>();
	}

	void Start()
	{
		InitStart();

		if(_attack != null)
		{
			// Hooked with no PvP check, unlike the pop skill; SubThread skips the damage in PvP
			// instead.
			_attack.additionalAfterAttack += this.PlaySkill;
		}

		if(GameManager.Instance.isLoadingIngame) return;

		_isCanBuff = true;
		_curCount = 100000;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(_attack != null)
		{
			_attack.additionalAfterAttack -= this.PlaySkill;
		}

		base.Destroyed(comp, isImmediate);
	}

	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(!_isCanBuff)
		{
			return;
		}
		
		if(this == null) return;

		_isCanBuff = false;

		_curCount = 0;

		_attack.PlayAttackMotion();

		// Arguments are boxed into an object array that SubThread unpacks by index in this same
		// order, so both must change together.
		ThreadPool.QueueUserWorkItem(SubThread, new System.Object[]{targetCharac, criVal, atkPower, att});
	}

	//Sub Thread
	private void SubThread(System.Object args)
	{
		System.Object[] tempObjs = args as System.Object[];
		Character targetCharac = tempObjs[0] as Character;
		float criVal = (float)tempObjs[1];
		float atkPower = (float)tempObjs[2];
		int att = (int)tempObjs[3];

		if(PlayManager.Instance != null)
		PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.01666667f);

		ObjBase obj = DefineManager.IsIgnorePlayEffect?null:BaseObjPoolManager.Pop(s_MyName, _charac);

		// Aim is at the target's mid-height, while dist below is measured between the two base
		// positions.
		Vector2 dis = targetCharac.myPos + Vector2.up * targetCharac.height * 0.5f - _charac.myPos;
		float dist = Vector2.Distance(targetCharac.myPos, _charac.myPos);

		float degree = Mathf.Atan2(dis.y, dis.x) * Mathf.Rad2Deg;

		if(obj != null)
		{
			obj.angle = Vector3.forward * degree;

			if(_isMyFloor)
			{
				obj.pos = _charac.myPos;
			}
			else
			{
				// The particle offset is used as is when looking left and mirrored on x otherwise.
				Vector2 pos = _attack.AtkParticleLocalPos;

				if(_attack.IsLookLeft)
				{
					obj.pos = _charac.myPos + pos;
				}
				else
				{
					obj.pos = _charac.myPos + new Vector2(-pos.x, pos.y);
				}
			}
		}

		if(_isPvp)
		{
			return;
		}

		if(PlayManager.Instance != null)
		PlayManager.Instance.PauseThread(dist * _objSpeed * 0.0166667f);

		GiveDamage(atkPower, att, criVal, degree);
	}

	private void GiveDamage(float atkPower, int att, float criVal, float myDeg)
	{
		List<Character> monscList = _charac.enemyDtr.monList;

		_targetList.Clear();

		Vector2 _myPos = _charac.myPos;

		try
		{
			for(int i = 0; i < monscList.Count; i++)
			{
				if(monscList[i] == null)
				{
					continue;
				}

				Vector2 _targetPos = monscList[i].myPos;
				Vector2 pos = _targetPos - _myPos;

				// Enemies more than 35 units away horizontally are skipped whatever their angle.
				if(Mathf.Abs(pos.x) > 35f)
				{
					continue;
				}

				if(myDeg < 0f) myDeg += 360f;

				float theta = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;

				if(theta < 0) theta += 360f;

				// Both angles lie in 0 to 360, so the test also handles wrap-around: an aim of 350
				// and a target at 10 differ by 340, which passes as 337.5 or more.
				float deg = Mathf.Abs(myDeg - theta);
				

				if(deg <= 22.5f || deg >= 337.5f)
				{
					_targetList.Add(monscList[i]);
				}
			}
		}
		catch(System.Exception err)
		{
			Debug.Log("TimerSectorShootAttack_A Error = " + err);
		}

		if(_damageType == DamageType.magical)
		{
			for(int i = 0; i < _targetList.Count; ++i)
			{
				// Power is FinalAtkPower plus atkPower scaled by FinalAtkPercent as a percent, 50
				// + 200 × 150 × 0.01 = 350, then adjusted for each target's hp.
				_targetList[i].hp.GetMagicalDamage(_charac, GetAtkPowerWithTargetHp(_targetList[i].hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f), att, false, true);
			}
		}
		else
		{
			for(int i = 0; i < _targetList.Count; ++i)
			{
				_targetList[i].hp.GetDamage(_charac, GetAtkPowerWithTargetHp(_targetList[i].hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f), att, criVal, false, true);
			}
		}
	}

#region SET
	//SKILL_TIMER_D1_A
	public void Set(int skillId, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, int coolTime, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float objSpeed, bool isMyFloor = false)
	{
		// _curCount starts at 0 here; Start raises it to 100000 unless loading in-game.
		BaseSet(skillId, particleName, 9999);

		_objSpeed = objSpeed;

		_damageType = damageType;
		_atkWayType = atkWayType;

		OriginPercent = percent;

		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;

		_isMyFloor = isMyFloor;

		_curCount = 0;

		OriginCooltime = new MySecurityInt(coolTime);
	}
#endregion

#region OVERRIDE
	public override void UpdateSkillInformValue()
	{
		List<InformData> datas = new List<InformData>();

		//발동조건.쿨타임
		datas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[]{SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null}, null, null));

		//타겟
		datas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[]{TargetType.targetTeam_Sector, 0, null, null, null, null, null}, null, null));

		//공격
		datas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[]{_atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null}, null, null));

		PlayManager pm = PlayManager.Instance;
		MySecurityInt valPr;
		System.Text.StringBuilder informStrSB;
		System.Collections.Generic.List<object> paramObjs;
		System.Collections.Generic.List<Srlz_SkillInform.ParamType> paramTypes;

		// Describes the cooldown in seconds, a sector target and the damage figures.
		pm.GetSkillInformStr(datas, out valPr, out informStrSB, out paramObjs, out paramTypes);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
#endregion
}
