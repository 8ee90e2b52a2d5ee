/*
 * A monster skill that, each time its cooldown allows, takes a share of the player's soul and a
 * fixed amount of dark soul. MyFixedUpdate checks every 20 fixed updates. PlaySkill shows the
 * skill effect on the character and deducts both currencies through PlayManager with number
 * popups. It then clears _isCanBuff and zeroes _curCount. Set supplies the cooldown in frames, the
 * percent, the flat amount and the effect name.
 */
using System.Text;
using System.Collections.Generic;

using TaldaNix;

using UnityEngine;


public sealed class Mon_StealSoul : D0_CooltimeSkillBase
{
	private int _counter;

	private MySecurityFloat _soulReducePercent;
	private MySecurityInt _darkSoulReduceAmount;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		_isCanBuff = true;
		_curCount = 100000;
	}

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
		base.Destroyed(comp, isImmediate);
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		_counter++;
		if (_counter >= 20)
		{
			_counter = 0;
			PlaySkill();
		}
	}

	public void PlaySkill()
	{
		// this == null is true for a destroyed Unity object, so a call after destruction does
		// nothing.
		if (this == null || !_isCanBuff)
		{
			return;
		}
		var obj = BaseObjPoolManager.Pop(s_MyName);
		if (obj != null)
		{
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(obj.tf, _charac, _tf, Vector3.one, (Vector3.up * _charac.height) * 0.5f);
		}

		// The share is rounded to a whole number. Soul 1234 at 10 percent gives 123.4, so 123 is
		// taken. When the share rounds to 0, nothing is taken and no coin appears.
		int stealSoul = Mathf.RoundToInt(PlayManager.Instance.Soul * _soulReducePercent.Value);
		if (stealSoul > 0)
		{
			PlayManager.Instance.AddSoul(-stealSoul);

			var coin = BaseObjPoolManager.Pop("coin");
			if (coin != null)
			{
				coin.pos = (Vector3)_charac.myPos + new Vector3(0, _charac.height * 0.5f, 0);
                coin.GetComp<CoinAnimation>("CoinAnimation").Number(stealSoul);
			}
		}

		// This is a flat amount, independent of the current dark soul. A value of 0 or less skips
		// both the deduction and the jewel popup.
		int stealDarkSoul = _darkSoulReduceAmount.Value;
		if (stealDarkSoul > 0)
		{
			PlayManager.Instance.AddDarkSoul(-stealDarkSoul);

			var jewel = BaseObjPoolManager.Pop("jewel");
			if (jewel != null)
			{
				// The jewel popup is placed 1.5 units higher than the coin popup.
				jewel.pos = (Vector3)_charac.myPos + new Vector3(0, _charac.height * 0.5f + 1.5f, 0);
				jewel.GetComp<CoinAnimation>("CoinAnimation").Number(stealDarkSoul);
			}
		}

		_curCount = 0;
		_isCanBuff = false;
	}

	public void Set(int skillId, int coolTimeFrame, float soulReducePercent, int darkSoulReduceAmount, string particleName)
	{
		BaseSet(skillId, particleName);
		OriginPercent = new MySecurityFloat(100f);
		_soulReducePercent = new MySecurityFloat(soulReducePercent * 0.01f);
		_darkSoulReduceAmount = new MySecurityInt(darkSoulReduceAmount, MySecurity.MySecurityType.none);

		OriginCooltime = new MySecurityInt(coolTimeFrame, MySecurity.MySecurityType.none);
	}

	public void Str_Inform(int soulReducePercent, int darksoulReduceAmount, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_StealSoul"), soulReducePercent, darksoulReduceAmount));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> infoms = new List<InformData>();
		// Cooldown frames are shown as seconds at 60 per second, so 600 frames shows 10.
		infoms.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
			new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));
		infoms.Add(new InformData(SkillInformType.InformA, "Str_Inform",
			new object[] { Mathf.RoundToInt(_soulReducePercent.Value * 100f), _darkSoulReduceAmount.Value, null, null, null, null }, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(infoms, out MySecurityInt tmpVal, out var sb, out var paramObjs, out var paramTypes, 0, false);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}
}
