/*
 * Base component for weapon effects. Set stores the weapon's id, class, level, transcend count and
 * stat, computes its attack power, then calls the virtual InGameInit, which subclasses override to
 * apply their effect. Init builds the lobby description and returns a grade value. InitAddGrade
 * turns a scaled stat into a grade line and value.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class WeaponBase : MonoBehaviour
{
	[HideInInspector]
	public List<string> informStringList;

	protected int _id;
	protected int _classType;
	protected MySecurityInt _level;
	protected MySecurityInt _transcendCount;
	protected int _stat = 0;
	protected int _type;    // 1공격, 2효과
	protected MySecurityFloat _baseAtkPower;
	protected string s_Inform;

	public int unlockLevel;
	/// <summary>
	/// Subclasses add a class-requirement line only when this is below the value of
	/// CharacterType.assassin.
	/// </summary>
	public int mustClassType = 10;


	public virtual int Init(int type, int stat)
	{
		return 0;
	}


	/// <summary>
	/// Below 2500 gives C and 1, below 5000 B and 3, below 7500 A and 5, and anything else S and 7.
	/// informStringList must already exist.
	/// </summary>
	public virtual int InitAddGrade(int stat)
	{
		// 스텟 보고 집어넣기.
		if (stat < 2500)
		{
			// C
			informStringList.Add(Localization.Get("@WP_GradeC_Text"));
			return 1;
		}
		else if (stat < 5000)
		{
			// B
			informStringList.Add(Localization.Get("@WP_GradeB_Text"));
			return 3;
		}
		else if (stat < 7500)
		{
			// A
			informStringList.Add(Localization.Get("@WP_GradeA_Text"));
			return 5;
		}
		else
		{
			// S
			informStringList.Add(Localization.Get("@WP_GradeS_Text"));
			return 7;
		}
	}


	public virtual void InGameInit(bool isPvp = false)
	{

	}


	/// <summary>
	/// Sets only id and transcend count, leaving _level unset.
	/// </summary>
	public void SetInLobby(int id, int transcend)
	{
		_id = id;

		_transcendCount = new MySecurityInt(transcend);
	}


	public void Set(int id, int classType, int transcend, int level, float baseAtkPower, int type, int stat, bool isPvp = false)
	{
		_id = id;
		_classType = classType;

		_transcendCount = new MySecurityInt(transcend);

		_level = new MySecurityInt(level);

		_type = type;
		_stat = stat;

		// 추가공격력 레벨마다 attackPowerUnit씩 오르고, 초월마다 10%씩 증가.
		float baseAtk = baseAtkPower + Singleton<WeaponDataManager>.Instance.weaponInform[id].attackPowerUnit.Value * (_level.Value - 1);
		baseAtk *= (1 + 0.1f * transcend);

		_baseAtkPower = new MySecurityFloat(baseAtk);

		// Runs last, after every field it reads has been set.
		InGameInit(isPvp);
	}


	/// <summary>
	/// Copies the identifying fields only. _baseAtkPower and s_Inform are not copied.
	/// </summary>
	public void CopyBaseTo(WeaponBase targetWb)
	{
		targetWb._id = _id;
		targetWb._classType = _classType;
		targetWb._level = _level;
		targetWb._transcendCount = _transcendCount;
		targetWb._stat = _stat;
		targetWb._type = _type;
	}


	protected void BaseInGameInit()
	{
		StringBuilder sb = new StringBuilder();
		sb = PlayManager.Instance.Color2WordColorStr(sb, GameManager.Instance.GetCharacGradeOneColor(500));
		sb.Append(string.Format(Localization.Get("@WP_InGameTextPrefix"), Singleton<WeaponDataManager>.Instance.GetWeaponName(_id)));
		s_Inform = sb.ToString();
	}
}
