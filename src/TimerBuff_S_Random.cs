/*
 * Cooldown skill that, when an attack fires while ready, gives a timed buff to the nearest other
 * character within a fixed range, or to the owner if none is in range. Start hooks PlaySkill to
 * the attack's additionalIncludeAttack event, and Destroyed unhooks it. PlaySkill clears
 * readiness, which the cooldown base class restores. UpdateSkillInformValue describes the
 * cooldown, target, duration and buff, with a fixed range value of 25.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class TimerBuff_S_Random : D0_CooltimeSkillBase
{
	private void Start()
	{
		base.InitStart();
		GameManager.Instance.ReferenceBuff(this._skillId);
		if (this._attack != null)
		{
			this._attack.additionalIncludeAttack += this.PlaySkill;
		}
		// During in-game loading, readiness is not touched; otherwise the skill is ready at once.
		if (GameManager.Instance.isLoadingIngame)
		{
			return;
		}
		this._isCanBuff = true;
		this._curCount = 100000;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (this._attack != null)
		{
			this._attack.additionalIncludeAttack -= this.PlaySkill;
		}
		if (!this._charac.IsContain(Character.CharacType.ComposeChart))
		{
			string obj_name = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(this._skillId)];
			BaseObjPoolManager.DeleteObj(obj_name);
		}
		GameManager.Instance.DestroyedBuff(this._skillId);
		base.Destroyed(comp, isImmediate);
	}

	public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if (!this._isCanBuff)
		{
			return;
		}
		// A destroyed component compares equal to null under Unity's ==, so late event calls stop
		// here.
		if (this == null)
		{
			return;
		}
		this._attack.IsFiredSkillObj = true;
		ObjBase objBase = BaseObjPoolManager.Pop(this.s_MyName, null);
		if (objBase != null)
		{
			Vector3 v;
			if (this._posType == PosType.myFloor)
			{
				v = Vector3.zero;
			}
			else if (this._posType == PosType.myMiddle)
			{
				v = Vector3.up * this._charac.height * 0.5f;
			}
			else
			{
				v = Vector3.up * this._charac.height;
			}
			p_CharacControlManager.Instance.SetParent(objBase.tf, this._charac, this._tf, Vector3.one, v);
		}
		List<Character> list = (!this._isPvp) ? CharacManager.Instance.characList : Singleton<PvpCharacManager>.Instance.pvpCharacList;
		Vector2 myPos = this._charac.myPos;
		// The starting value of 1000 never filters anything, because the first in-range character
		// is taken while character is still null.
		float num = 1000f;
		Character character = null;
		for (int i = 0; i < list.Count; i++)
		{
			Vector2 myPos2 = list[i].myPos;
			Vector2 vector = myPos2 - myPos;
			vector.y *= 2f;
			float num2 = vector.x * vector.x + vector.y * vector.y;
			// 625 is 25 squared, with y doubled. An offset of (10, 10) gives 100 + 400 = 500 and
			// is in range, while (20, 10) gives 400 + 400 = 800 and is not. The strict < keeps the
			// earlier character on a tie.
			if (num2 < 625f && list[i] != this._charac && (character == null || num2 < num))
			{
				character = list[i];
				num = num2;
			}
		}
		if (character != null)
		{
			Singleton<BuffCollectManager>.Instance.GiveBuff(character, this._buffType, this._timerFrame, this._buffLevel, this._skillId, -2);
		}
		else
		{
			// With no other character in range, the owner receives the buff itself.
			Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, this._timerFrame, this._buffLevel, this._skillId, -2);
		}
		// Readiness is cleared after the buff is given, whichever target it went to.
		this._curCount = 0;
		this._isCanBuff = false;
	}

	public void Set(int skillId, BuffType buffType, int coolTime, string particleName, PosType posType, int timerFrame, MySecurityFloat buffLevel)
	{
		base.BaseSet(skillId, particleName, 5);
		this._buffType = buffType;
		this._posType = posType;
		this._timerFrame = timerFrame;
		this._buffLevel = buffLevel;
		base.OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> list = new List<InformData>();
		list.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[]
		{
			SkillConditionType.cooltime,
			this._isFixCondition,
			(float)this.FinalCooltime.Value / 60f,
			null,
			null,
			null,
			null
		}, null, null));
		list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[]
		{
			TargetType.myTeam_RandomTarget,
			0,
			null,
			null,
			null,
			null,
			null
		}, null, null));
		list.Add(new InformData(SkillInformType.DurationTime, "Str_DurationTime", new object[]
		{
			this._timerFrame,
			null,
			null,
			null,
			null
		}, null, null));
		list.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", new object[]
		{
			this._buffType,
			this._buffLevel.Value,
			false,
			null,
			null,
			null,
			null
		}, null, null));
		PlayManager.Instance.GetSkillInformStr(list, out MySecurityInt mySecurityInt, out StringBuilder stringBuilder, out List<object> list2, out List<Srlz_SkillInform.ParamType> list3, 0, false);
		// The last argument, 25, matches the square root of the 625 limit used in PlaySkill.
		this.mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(this._skillId), stringBuilder.ToString(), list2.ToArray(), list3.ToArray(), 25);
	}

	private BuffType _buffType;

	private PosType _posType;

	private int _timerFrame;

	private MySecurityFloat _buffLevel;
}
