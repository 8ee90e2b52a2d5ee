/*
 * Ties a stage attack-power buff for mustClassType to the soul the player holds, at 5 per level.
 * Outside PvP and once unlocked, InGameInit starts a coroutine on PlayManager that maps
 * PlayManager.Instance.Soul to a level every second. When the level changes, the coroutine swaps
 * the old buff for the new one, re-inits matching characters and rewrites their weapon text.
 * _curLevel holds the level whose buff is currently applied, and OnDestroy takes that amount back
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WP_AtkPowerUpWithSoul : WeaponBase
{
	private MySecurityInt _curLevel;

	/// <summary>
	/// Setting _curLevel to null after the removal keeps a second OnDestroy from subtracting the
	/// buff again.
	/// </summary>
	private void OnDestroy()
	{
		if (_curLevel != null)
		{
			PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + mustClassType), EvolveBuffType.atkPower, (float)(-_curLevel.Value) * 5f);
			_curLevel = null;
		}
	}

	public override int Init(int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		}
		if (mustClassType < 10)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		}
		informStringList.Add(string.Format(Localization.Get("@WP_AtkPowerUpWithSoulText0"), GameManager.Instance.GetCharacName(mustClassType)));
		// Scaling by 40 keeps the sign, so a negative stat still returns 0.
		stat *= 40;
		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		if (isPvp)
		{
			// In PvP the component removes itself. If no earlier call set _curLevel, OnDestroy
			// subtracts nothing.
			Object.Destroy(this);
			return;
		}
		int num = _stat * 40;
		informStringList = new List<string>();
		if (_curLevel == null)
		{
			_curLevel = new MySecurityInt(0);
		}
		if (_level.Value >= unlockLevel)
		{
			if ((bool)PlayManager.Instance)
			{
				// The coroutine runs on PlayManager, so it follows that object's lifetime rather
				// than this component's.
				PlayManager.Instance.StartCoroutine(_CheckSoul());
			}
			informStringList.Add(string.Format(Localization.Get("@WP_AtkPowerUpWithSoulText0"), GameManager.Instance.GetCharacName(mustClassType)));
			InitAddGrade(num);
		}
	}

	private IEnumerator _CheckSoul()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			// Recreated here because OnDestroy can set it to null while the loop keeps running.
			if (_curLevel == null)
			{
				_curLevel = new MySecurityInt(0);
			}
			int preLevel = _curLevel.Value;
			int newLevel = GetLevel(PlayManager.Instance.Soul);
			_curLevel.Value = newLevel;
			UpdateAtkPowers(preLevel, newLevel);
		}
	}

	/// <summary>
	/// Maps soul to a level using upper-exclusive thresholds. For example, 150000 gives level 4 (a
	/// bonus of 20), and 1000000 or more gives level 20 (a bonus of 100).
	/// </summary>
	private int GetLevel(int curSoul)
	{
		if (curSoul < 10000)
		{
			return 0;
		}
		if (curSoul < 50000)
		{
			return 1;
		}
		if (curSoul < 100000)
		{
			return 2;
		}
		if (curSoul < 200000)
		{
			return 4;
		}
		if (curSoul < 400000)
		{
			return 7;
		}
		if (curSoul < 700000)
		{
			return 10;
		}
		if (curSoul < 1000000)
		{
			return 14;
		}
		return 20;
	}

	private void UpdateAtkPowers(int preLevel, int newLevel)
	{
		// Runs only when the level changes. The old amount is removed before the new one is added,
		// so the stage buff never holds both. Each non-destroyed character of mustClassType is
		// then re-initialised.
		if (preLevel != newLevel)
		{
			PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + mustClassType), EvolveBuffType.atkPower, (float)(-preLevel) * 5f);
			PlayerData.Instance.AddStageBuf((EvolveBuffTarget)(2 + mustClassType), EvolveBuffType.atkPower, (float)newLevel * 5f);
			int i = 0;
			for (int count = CharacManager.Instance.characList.Count; i < count; i++)
			{
				Character character = CharacManager.Instance.characList[i];
				if ((bool)character && character.classType == mustClassType)
				{
					character.ReInitStat(character.id, GameManager.Instance.characterInform[character.id], true);
				}
			}
			// The text slot index is unlockLevel / 10 using integer division, so unlockLevel 30
			// and unlockLevel 35 both write slot 3.
			int num = unlockLevel / 10;
			PlayManager.Instance.weaponInformStr[mustClassType][num] = string.Format(Localization.Get("@WP_AtkPowerUpWithSoulText1"), GameManager.Instance.GetCharacName(mustClassType), (float)newLevel * 5f);
		}
	}
}
