/*
 * Attaches a "tileBuff" buff object to a character, taken from the object pool. If the character
 * already holds a buff with that skill id, only its timer is reset. If the pool has no free
 * object, the work goes to BuffCollectManager.MakeTileBuff instead. Otherwise the sprite, parent,
 * ids and timer are set, and the level is converted by buff type before Init is called.
 */
using UnityEngine;

public static class TileBuffManager
{
	public static void HideGiveBuff(Character charac, BuffType buffType, MySecurityFloat buffLevel, int skillId, int pId = -3)
	{
		// A buff already present with this skill id has its timer reset, and nothing new is made.
		if (charac.IsExistBuffThenResetTimer(skillId, 999999999, -1f))
		{
			return;
		}
		float num = buffLevel.Value;
		if (TileBuffManager.isReverse)
		{
			// isReverse flips the sign of every level worked out below. The default case keeps the
			// original buffLevel object, so it is not flipped there.
			num = -num;
		}
		ObjBase objBase = BaseObjPoolManager.Pop(TileBuffManager.s_BuffName, null);
		if (objBase == null)
		{
			// MakeTileBuff is given the original buffLevel, not the possibly negated num.
			Singleton<BuffCollectManager>.Instance.MakeTileBuff(charac, buffType, buffLevel, skillId, pId, TileBuffManager.s_BuffName);
			return;
		}
		// The sprite is scaled to 2.5 times the character's shadow sprite scale.
		Vector3 scale = charac.myShadowSprite.scale * 2.5f;
		BuffSprite comp = objBase.GetComp<BuffSprite>(BuffManager.s_BuffSprite);
		if (comp != null)
		{
			comp.RemakeBufSprite(skillId, scale);
		}
		objBase.tf.parent = charac.myShape;
		objBase.tf.localScale = Vector3.one;
		Buff comp2 = objBase.GetComp<Buff>(BuffManager.s_Buff);
		comp2.pId = pId;
		comp2.bufId = skillId;
		comp2.endTimerFrame = 99999999;
		comp2.buffType = buffType;
		comp2.debuffType = DebuffType.none;
		// Percent types are divided by 100 and _D types are negated. For example, 20 gives 0.2 for
		// percentAtkPower and -0.2 for percentAtkPower_D, or the opposite signs when isReverse is
		// set. The two wake-up types set only wakeUpIdx.
		switch (buffType)
		{
		case BuffType.fixAtkPower:
			comp2.bufLevel.Value = num;
			break;
		case BuffType.percentAtkPower:
			comp2.bufLevel.Value = num * 0.01f;
			break;
		case BuffType.fixAtkPower_D:
			comp2.bufLevel.Value = -num;
			break;
		case BuffType.percentAtkPower_D:
			comp2.bufLevel.Value = -num * 0.01f;
			break;
		case BuffType.fixAtkRate:
			comp2.bufLevel.Value = num;
			break;
		case BuffType.fixAtkRate_D:
			comp2.bufLevel.Value = -num;
			break;
		case BuffType.percentAtkRate:
			comp2.bufLevel.Value = num * 0.01f;
			break;
		case BuffType.percentAtkRate_D:
			comp2.bufLevel.Value = -num * 0.01f;
			break;
		case BuffType.fixCriticalPercent:
			comp2.bufLevel.Value = num;
			break;
		case BuffType.fixCriticalPercent_D:
			comp2.bufLevel.Value = -num;
			break;
		case BuffType.runSpeed:
			comp2.bufLevel.Value = num * 0.01f;
			break;
		case BuffType.runSpeed_D:
			comp2.bufLevel.Value = -num * 0.01f;
			break;
		case BuffType.skillFixDam:
		case BuffType.skillContDam:
		case BuffType.skillPerDam:
		case BuffType.skillHpPerDam:
			comp2.bufLevel.Value = num * 0.01f;
			break;
		case BuffType.skillFixDam_D:
		case BuffType.skillContDam_D:
		case BuffType.skillPerDam_D:
		case BuffType.skillHpPerDam_D:
			comp2.bufLevel.Value = -num * 0.01f;
			break;
		case BuffType.valkyrieWakeUp:
			comp2.wakeUpIdx = 0;
			break;
		case BuffType.ravenWakeUp:
			comp2.wakeUpIdx = 1;
			break;
		case BuffType.cooltimeReduce:
		case BuffType.attackCountReduce:
		case BuffType.skillFireReduce:
			comp2.bufLevel.Value = num * 0.01f;
			break;
		case BuffType.cooltimeReduce_D:
		case BuffType.attackCountReduce_D:
		case BuffType.skillFireReduce_D:
			comp2.bufLevel.Value = -num * 0.01f;
			break;
		default:
			comp2.bufLevel = buffLevel;
			break;
		}
		comp2.MyName = TileBuffManager.s_BuffName;
		comp2.enabled = true;
		// Init runs last, after every field above has been set.
		comp2.Init(charac);
	}

	/// <summary>
	/// Static flag shared by every HideGiveBuff call; it flips the sign of converted levels.
	/// </summary>
	public static bool isReverse;

	public static string s_BuffName = "tileBuff";
}
