/*
 * Grants the owning monster an antiDamage debuff while at least one other monster is counted on
 * the field, and removes it once none are left. Start registers the debuff type with GameManager,
 * takes a fresh buff id from PlayManager's counter and starts a polling coroutine. Every 0.25
 * seconds the coroutine compares the count with _isGived, so the buff is given or removed only
 * when the state changes. Destroyed removes a buff that is still given and unregisters the type
 * before the base teardown runs.
 */
using System.Collections;
using TaldaNix;
using UnityEngine;

/// <summary>
/// The monster takes no damage while any other (non-event) monster is on the field.
/// </summary>
public sealed class Mon_AntiDamageWhenExistMon : D0_SkillBase
{
	int _buffPId = 0;

	private bool _isGived;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(DebuffType.antiDamage));
		// Each instance takes its own id from the shared counter, so DirectDelBuff and DelBuff
		// remove only this component's buff.
		_buffPId = PlayManager.Instance.bufPIdPointer++;
		StartCoroutine(_CheckAndBuff());
	}

	private IEnumerator _CheckAndBuff()
	{
		while (true)
		{
			// Other monsters only: event objects and this monster are left out.
			int monCount = MonsterManager.Instance.monsterList.Count - PlayManager.Instance.EventObjCount - 1;
			if (monCount > 0 && !_isGived)
			{
				_isGived = true;
				Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, _charac, DebuffType.antiDamage, 99999999, 0f, _skillId, _buffPId);
			}
			else if (monCount <= 0 && _isGived)
			{
				_isGived = false;
				_charac.DirectDelBuff(_buffPId);
			}
			yield return new WaitForSeconds(0.25f);
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (_isGived)
		{
			_isGived = false;
			_charac.DelBuff(_buffPId);
		}
		if (!TaldaNixManager.IsNotPlayScene)
		{
			GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(DebuffType.antiDamage));
		}
		base.Destroyed(comp, isImmediate);
	}

	public void Set(int skillId)
	{
		BaseSet(skillId, null);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_AntiDamageWhenExistMon"), new object[0], new Srlz_SkillInform.ParamType[0]);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
