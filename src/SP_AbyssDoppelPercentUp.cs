/*
 * Skill-point effect that, outside PvP, adds level × percentUnit (rounded) to certain rows of
 * compose chart 409 each time the play manager raises its start-bonus event. Init only adds the
 * description text.
 */
using UnityEngine;

public class SP_AbyssDoppelPercentUp : SkillPointBase
{
	public float percentUnit;

	private MySecurityInt _resultPercentVal;

	public override void Init(int level)
	{
		if (!BaseInit(level))
			return;

		// Adding 0.001 lifts a product such as 2.9999 past the round value before it is formatted.
		informStringList.Add(string.Format(Localization.Get("@SP_AbyssDoppelPercentUpText"), level * percentUnit + 0.001f, percentUnit));
	}

	public override void InGameInit(int level, bool isPvp = false)
	{
		if (isPvp)
			return;

		_resultPercentVal = new MySecurityInt(Mathf.RoundToInt(level * percentUnit), MySecurity.MySecurityType.none);

		PlayManager.Instance.ac_np_startBonus += MyStart;
	}

	private void MyStart(int value)
	{
		for (int i = 0; i < ComposeChartManager.Instance.composeChart[409].Length; i++)
		{
			if (ComposeChartManager.Instance.composeChart[409][i] == null)
				continue;

			// Only rows whose second-to-last entry is 496 get the bonus, and it is added to their
			// last entry; null rows are skipped.
			if (ComposeChartManager.Instance.composeChart[409][i][ComposeChartManager.Instance.composeChart[409][i].Length - 2] == 496)
				ComposeChartManager.Instance.composeChart[409][i][ComposeChartManager.Instance.composeChart[409][i].Length - 1] += _resultPercentVal.Value;
		}
	}
}
