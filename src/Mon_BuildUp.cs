/*
 * Raises the owner's max HP and defense by percentages once, during Set in play scenes, also
 * lowers MagicPowerAmplify by the defense fraction, and builds a description showing both
 * percentages.
 */
using System.Text;

public sealed class Mon_BuildUp : D0_SkillBase
{
	private MySecurityFloat _hpUpPercent;

	private MySecurityFloat _defUpPercent;

	private void Start()
	{
		InitStart();
	}

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
		base.Destroyed(comp, isImmediate);
	}

	public void Set(int skillId, float hpUpPercent, float defUpPercent)
	{
		BaseSet(skillId);
		// Percents are stored as fractions, so 20 becomes 0.2.
		_hpUpPercent = new MySecurityFloat(hpUpPercent * 0.01f);
		_defUpPercent = new MySecurityFloat(defUpPercent * 0.01f);
		// Each call to Set applies the increase again on top of the current values.
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			// HP 1000 with 20% becomes 1200; defense 50 with 10% becomes 55.
			_charac.hp.HP *= 1f + _hpUpPercent.Value;
			_charac.hp.Def.Value += _charac.hp.Def.Value * _defUpPercent.Value;
			// The defense fraction is also subtracted here, so 10% lowers MagicPowerAmplify by
			// 0.1.
			_charac.hp.MagicPowerAmplify -= _defUpPercent.Value;
		}
	}

	public void Str_Inform(int i_hpUpPercent, int i_defUpPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref System.Collections.Generic.List<object> paramObjs, ref System.Collections.Generic.List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_BuildUp"), i_hpUpPercent, i_defUpPercent));
	}

	public override void UpdateSkillInformValue()
	{
		System.Collections.Generic.List<InformData> informList = new System.Collections.Generic.List<InformData>();
		informList.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[6]
		{
			UnityEngine.Mathf.RoundToInt(_hpUpPercent.Value * 100f),
			UnityEngine.Mathf.RoundToInt(_defUpPercent.Value * 100f),
			null,
			null,
			null,
			null
		}, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(informList, out var _, out var informStrSB, out var paramObjs, out var paramTypes);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
}
