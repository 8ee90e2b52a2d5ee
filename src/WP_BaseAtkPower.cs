/*
 * Applies the weapon's base attack power as a percent boost to characters of its class. It has no
 * unlock-level check and no Init override, so it subscribes on every InGameInit.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BaseAtkPower : WeaponBase
{
	public override void InGameInit(bool isPvp = false)
	{
		informStringList = new List<string>();
		informStringList.Add(GameManager.Instance.GetCharacName(_classType));
		if (isPvp)
		{
			Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
			return;
		}
		PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
		informStringList.Add(string.Format(Localization.Get("@WP_BaseAtkPowerText"), _baseAtkPower.Value + _baseAtkPower.Value * PlayManager.Instance.item_weaponBasePowerUp * 0.01f));
	}

	private void AtkPowerUp(Character charac)
	{
		if (charac.classType != _classType)
		{
			return;
		}
		Attack attack = charac.attack;
		// The percent is base + base * item_weaponBasePowerUp / 100, applied to OriAttackPower and
		// rounded. For example, base 20 and item 50 give 30, so a power of 400 becomes 520.
		attack.OriAttackPower.Value += Mathf.RoundToInt((float)attack.OriAttackPower.Value * (_baseAtkPower.Value + _baseAtkPower.Value * PlayManager.Instance.item_weaponBasePowerUp * 0.01f) * 0.01f);
		attack.UpdateData();
	}
}
