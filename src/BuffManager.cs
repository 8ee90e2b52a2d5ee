/*
 * Static helpers that turn buff data into text, visuals and applied Buff components. GetName and
 * GetPostStr build localized names and format placeholders for skill descriptions. HideGiveBuff
 * either refreshes an existing buff or takes a pooled buff object, parents it to the character and
 * fills its Buff component; when the pool is empty it falls back to BuffCollectManager.MakeBuff.
 * The id tables map a skill or buff id to a particle index, a position type and an atlas index.
 * SetBuffPos turns a position type into a local offset and a sorting order.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BuffManager
{
    /// <summary>
    /// When set, HideGiveBuff negates the level before applying the multiplier, so gains become
    /// losses and losses become gains.
    /// </summary>
    public static bool isReverse;

	/// <summary>
	/// Keys passed to GetComp to find the sprite component and the Buff component on a pooled
	/// object.
	/// </summary>
	public static string s_BuffSprite = "BuffSprite";

	public static string s_Buff = "Buff";

    /// <summary>
    /// Scratch holder, overwritten on every HideGiveBuff call.
    /// </summary>
    private static string s_BuffName;

	public static string GetName(BuffType buffType)
	{
		// The key uses the enum name, for example @BuffType_runSpeed. A missing key falls back to
		// the default entry.
		string text = "@BuffType_" + buffType;
		if (Localization.Exists(text))
		{
			return Localization.Get(text);
		}
		return Localization.Get("@BuffType_default");
	}

	public static string GetPostStr(BuffType buffType, float buffVal, ref MySecurityInt valP, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		string text = string.Empty;
		// Each value-bearing type appends one placeholder and one parameter, and valP is read
		// before it is incremented. Example: valP 2 with percentAtkRate gives "{2:0}% " and leaves
		// valP at 3.
		switch (buffType)
		{
		case BuffType.all:
		case BuffType.ornament:
		// These types add no text and no parameter, so valP stays unchanged.
		case BuffType.none:
			break;
		// Fixed-value types print without the percent sign.
		case BuffType.fixAtkPower:
		case BuffType.fixAtkPower_D:
		case BuffType.fixAtkRate:
		case BuffType.fixAtkRate_D:
			text = "{" + valP.Value++ + ":0}" + " ";
			paramObjs.Add(buffVal);
			paramTypes.Add(Srlz_SkillInform.ParamType.buff);
			break;
		default:
			text = "{" + valP.Value++ + ":0}" + "% ";
			paramObjs.Add(buffVal);
			paramTypes.Add(Srlz_SkillInform.ParamType.buff);
			break;
		}
		return text;
	}

	public static void HideGiveBuff(Character charac, BuffType buffType, int timerFrame, MySecurityFloat buffLevel, int skillId, int pId = -2)
	{
		// If this call returns true, no new object is made.
		if (!charac.IsExistBuffThenResetTimer(skillId, timerFrame))
		{
			float num = buffLevel.Value;
			if (isReverse) num = -num;
			// The particle name is picked by the table index that GetBuffIdx returns for the
			// skill.
			s_BuffName = PlayManager.Instance.s_BufParticles[GetBuffIdx(skillId)];
			ObjBase objBase = BaseObjPoolManager.Pop(s_BuffName, null);
			if (objBase == null)
			{
				// Passes the unmodified buffLevel, so the retry applies isReverse and the
				// multiplier again from the start.
				Singleton<BuffCollectManager>.Instance.MakeBuff(charac, buffType, timerFrame, buffLevel, skillId, pId, s_BuffName);
			}
			else
			{
				// The sprite is sized from the shadow sprite of the character, while the object
				// itself keeps unit scale under myShape.
				Vector3 scale = (Vector3)(charac.myShadowSprite.scale * 2.5f);
				BuffSprite comp = objBase.GetComp<BuffSprite>(s_BuffSprite);
				if (comp != null) comp.RemakeBufSprite(skillId, scale);
				objBase.tf.parent = charac.myShape;
				objBase.tf.localScale = Vector3.one;
				Buff comp2 = objBase.GetComp<Buff>(s_Buff);
				if (comp2 != null)
				{
					comp2.pId = pId;
					comp2.bufId = skillId;
					// Stored as an absolute frame, which BuffCollectManager compares with
					// TimerFrame to expire the buff.
					comp2.endTimerFrame = PlayManager.Instance.TimerFrame + timerFrame;
					comp2.buffType = buffType;
					comp2.debuffType = DebuffType.none;
					// Example: level 30 becomes 0.3 for percentAtkPower and -0.3 for
					// percentAtkPower_D; with isReverse set, the signs swap.
					comp2.bufLevel.Value = num * GetBuffMulVal(buffType);
					switch (buffType)
					{
					case BuffType.valkyrieWakeUp:
						comp2.wakeUpIdx = 0;
						break;
					case BuffType.ravenWakeUp:
						comp2.wakeUpIdx = 1;
						break;
					}
					comp2.MyName = s_BuffName;
					comp2.enabled = true;
					// All fields are filled before Init, which receives the character.
					comp2.Init(charac);
				}
			}
		}
	}

	/// <summary>
	/// Ids not listed use index 0.
	/// </summary>
	public static int GetBuffIdx(int skillId)
	{
		switch (skillId)
		{
		case 1:
		case 2:
		case 105:
		case 410:
			return 1;
		case 5:
		case 9:
		case 59:
		case 61:
		case 76:
		case 88:
		case 93:
		case 118:
		case 128:
		case 162:
		case 189:
		case 190:
		case 416:
		case 421:
		case 446:
		case 447:
		case 448:
		case 524:
		case 549:
		case 574:
		case 576:
		case 597:
		case 604:
			return 3;
		case 110:
			return 16;
		case 158:
			return 14;
		case 159:
			return 11;
		case 160:
			return 12;
		case 201:
			return 10;
		case 210:
			return 9;
		case 212:
			return 18;
		case 186:
		case 300:
		case 301:
			return 4;
		case 555:
		case 613:
		case 621:
			return 5;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Unlisted ids return none, which SetBuffPos treats as the floor position with no order
	/// offset.
	/// </summary>
	public static BuffPosType GetBuffPosType(int buffId)
	{
		switch (buffId)
		{
		case 184:
		case 194:
		case 198:
		case 199:
		case 202:
		case 207:
		case 208:
		case 216:
		case 218:
		case 219:
		case 220:
		case 221:
		case 501:
		case 506:
		case 603:
		case 607:
		case 158:
		case 412:
		case 26:
		case 37:
		case 405:
			return BuffPosType.middleFront;
		case 189:
		case 190:
		case 1:
		case 2:
		case 5:
		case 9:
		case 59:
		case 61:
		case 76:
		case 88:
		case 93:
		case 118:
		case 128:
		case 137:
		case 150:
		case 162:
		case 416:
		case 421:
		case 446:
		case 447:
		case 448:
		case 524:
		case 555:
		case 574:
		case 576:
		case 597:
		case 604:
		case 105:
		case 410:
			return BuffPosType.floorMuchBack;
		case 159:
		case 160:
		case 103:
			return BuffPosType.middleBack;
		case 541:
		case 585:
			return BuffPosType.floorBack;
		case 180:
		case 201:
		case 303:
		case 110:
		case 401:
			return BuffPosType.floorFront;
		case 470:
		case 471:
		case 472:
		case 473:
		case 474:
		case 475:
		case 476:
		case 477:
		case 478:
		case 479:
		case 480:
		case 481:
		case 482:
		case 483:
		case 484:
		case 485:
		case 486:
		case 487:
		case 900:
		case 901:
		case 902:
		case 903:
		case 904:
		case 905:
		case 909:
		case 910:
		case 911:
		case 912:
		case 913:
		case 914:
		case 918:
		case 193:
		case 200:
		case 203:
		case 204:
		case 205:
		case 206:
		case 209:
		case 211:
		case 609:
		case 985:
		case 986:
		case 987:
		case 988:
		case 989:
		case 300:
		case 301:
		case 613:
		case 616:
		case 86:
		case 55:
		case 549:
		case 621:
			return BuffPosType.ceilFront;
		case 186:
			return BuffPosType.ceilBack;
		case 591:
			return BuffPosType.ceilRightFront;
		case 161:
			return BuffPosType.foreverFloorFront;
		default:
			return BuffPosType.none;
		}
	}

	/// <summary>
	/// Returns 0 without changing anything when buffTf is null. Otherwise it returns the sorting
	/// order of the character's animation plus the offset for the position type.
	/// </summary>
	public static int SetBuffPos(Transform buffTf, BuffPosType bufPosType, Character targetCharac)
	{
		if (buffTf == null)
		{
			return 0;
		}
		// Converts the character height into the local units of myShape. Example: height 2 with
		// local y scale 0.5 gives 4, so ceilFront sits at (0, 4, 0) and middleFront at (0, 2, 0).
		float num = targetCharac.height / targetCharac.myShape.localScale.y;
		int order;
		switch (bufPosType)
		{
		case BuffPosType.floorBack:
			order = -10;
			buffTf.localPosition = new Vector3(0f, 0f, 0f);
			break;
		case BuffPosType.floorFront:
		case BuffPosType.foreverFloorFront:
			order = 10;
			buffTf.localPosition = new Vector3(0f, 0f, 0f);
			break;
		case BuffPosType.ceilBack:
			order = -10;
			buffTf.localPosition = new Vector3(0f, num, 0f);
			break;
		case BuffPosType.ceilFront:
			order = 10;
			buffTf.localPosition = new Vector3(0f, num, 0f);
			break;
		case BuffPosType.ceilRightFront:
			order = 10;
			buffTf.localPosition = new Vector3(num * 0.5f, num, 0f);
			break;
		case BuffPosType.middleBack:
			order = -10;
			buffTf.localPosition = new Vector3(0f, num * 0.5f, 0f);
			break;
		case BuffPosType.middleFront:
			order = 10;
			buffTf.localPosition = new Vector3(0f, num * 0.5f, 0f);
			break;
		case BuffPosType.floorMuchBack:
			// Far below the -10 used by the other back positions.
			order = -800;
			buffTf.localPosition = new Vector3(0f, 0f, 0f);
			break;
		default:
			order = 0;
			buffTf.localPosition = new Vector3(0f, 0f, 0f);
			break;
		}
		return targetCharac.myAnimation.SortingOrder + order;
	}

	/// <summary>
	/// Fixed types use the level as it is, percent types turn a percentage into a fraction, and the
	/// _D variants negate the result. Unlisted types use 1.
	/// </summary>
	public static float GetBuffMulVal(BuffType buffType)
	{
		switch (buffType)
		{
		case BuffType.fixAtkPower:
		case BuffType.fixAtkRate:
		case BuffType.fixCriticalPercent:
		case BuffType.valkyrieWakeUp:
		case BuffType.ravenWakeUp:
			return 1f;
		case BuffType.percentAtkPower:
		case BuffType.percentAtkRate:
		case BuffType.cooltimeReduce:
		case BuffType.attackCountReduce:
		case BuffType.skillFireReduce:
		case BuffType.runSpeed:
		case BuffType.skillFixDam:
		case BuffType.skillContDam:
		case BuffType.skillPerDam:
		case BuffType.skillHpPerDam:
		case BuffType.atkRange:
			return 0.01f;
		case BuffType.fixAtkPower_D:
		case BuffType.fixAtkRate_D:
		case BuffType.fixCriticalPercent_D:
			return -1f;
		case BuffType.percentAtkPower_D:
		case BuffType.percentAtkRate_D:
		case BuffType.cooltimeReduce_D:
		case BuffType.attackCountReduce_D:
		case BuffType.skillFireReduce_D:
		case BuffType.runSpeed_D:
		case BuffType.skillFixDam_D:
		case BuffType.skillContDam_D:
		case BuffType.skillPerDam_D:
		case BuffType.skillHpPerDam_D:
		case BuffType.atkRange_D:
			return -0.01f;
		}
		return 1f;
	}

	/// <summary>
	/// Unlisted ids use atlas 0.
	/// </summary>
	public static int GetBuffAtlasIdx(int buffId)
	{
		switch (buffId)
		{
		case 193:
		case 207:
		case 208:
		case 209:
		case 212:
		case 216:
		case 470:
		case 471:
		case 472:
		case 473:
		case 474:
		case 475:
		case 476:
		case 477:
		case 478:
		case 479:
		case 480:
		case 481:
		case 482:
		case 483:
		case 484:
		case 485:
		case 486:
		case 487:
		case 900:
		case 901:
		case 902:
		case 903:
		case 904:
		case 905:
		case 909:
		case 910:
		case 911:
		case 912:
		case 913:
		case 914:
		case 574:
		case 576:
		case 985:
		case 986:
		case 987:
		case 988:
		case 989:
		case 55:
		case 103:
		case 406:
		case 549:
		case 555:
		case 585:
		case 597:
			return 1;
		case 184:
		case 189:
		case 190:
		case 194:
		case 198:
		case 199:
		case 501:
		case 506:
		case 59:
		case 180:
		case 412:
		case 441:
		case 541:
		case 591:
			return 2;
		case 918:
		case 218:
		case 219:
		case 220:
		case 221:
		case 447:
		case 448:
			return 3;
		case 604:
		case 603:
		case 607:
		case 609:
		case 613:
		case 616:
		case 621:
			return 4;
		default:
			return 0;
		}
	}
}
