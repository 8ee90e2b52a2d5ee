using System.Collections;
using TaldaNix;
using UnityEngine;

/// <summary>
/// Once: as soon as the monster's wave has popped all its monsters, the next wave is called
/// without waiting for the timer.
/// </summary>
public sealed class Mon_AutoSkip : D0_SkillBase
{
	private bool _isSkipped;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed || DefineManager.IsPvp)
		{
			return;
		}
		StartCoroutine(_WaitAndSkip());
	}

	private IEnumerator _WaitAndSkip()
	{
		int stageLevel = PlayManager.Instance.StageLevel.Value;
		while (!_isSkipped)
		{
			yield return new WaitForSeconds(0.25f);
			// A wave that moved on meanwhile has nothing left to skip.
			if (PlayManager.Instance.StageLevel.Value != stageLevel)
			{
				yield break;
			}
			if (!PlayManager.Instance.IsPoppingMonsters && !PlayManager.Instance.IsNoSkip && PlayManager.Instance.timerStatus == (int)PlayManager.TimerStatus.PLAYING)
			{
				_isSkipped = true;
				PlayManager.Instance.LetsGoToNextStage();
			}
		}
	}

	public void Set(int skillId)
	{
		BaseSet(skillId, null);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_AutoSkip"), new object[0], new Srlz_SkillInform.ParamType[0]);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
