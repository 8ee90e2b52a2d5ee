using System.Collections;
using TaldaNix;
using UnityEngine;

/// <summary>
/// Once HP drops below a limit, the monster runs faster (a haste debuff) for the rest of its life.
/// </summary>
public sealed class Mon_Berserker : D0_SkillBase
{
	int _buffPId = 0;

	private MySecurityFloat _limitHpPercent;

	private MySecurityFloat _speedUpPercent;

	private bool _isGived;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(DebuffType.haste));
		if (GameManager.Instance.isLoadingIngame)
		{
			PlayManager.Instance.loadCompAction += LoadComp;
			return;
		}
		_buffPId = PlayManager.Instance.bufPIdPointer++;

		StartCoroutine(_CheckAndBuff());
	}

	private void LoadComp()
	{
		if (!_isGived)
		{
			StartCoroutine(_CheckAndBuff());
		}
	}

	private IEnumerator _CheckAndBuff()
	{
		while (!_isGived)
		{
			yield return new WaitForSeconds(0.25f);
			if (_charac.hp.curHpPercent < _limitHpPercent.Value)
			{
				_isGived = true;
				// Haste is given in percent, e.g. 50 runs half again as fast.
				Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, _charac, DebuffType.haste, 99999999, _speedUpPercent.Value, _skillId, _buffPId);
			}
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
			GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(DebuffType.haste));
		}
		base.Destroyed(comp, isImmediate);
	}

	public void Set(int skillId, int limitHpPercent, int speedUpPercent)
	{
		BaseSet(skillId, null);
		// The limit is stored as a fraction, e.g. 30 becomes 0.3.
		_limitHpPercent = new MySecurityFloat(limitHpPercent * 0.01f);
		_speedUpPercent = new MySecurityFloat(speedUpPercent);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), string.Format(Localization.Get("@CS_Berserker"), limitHpPercent, speedUpPercent), new object[0], new Srlz_SkillInform.ParamType[0]);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
