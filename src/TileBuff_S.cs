/*
 * Gives the owner a buff while it stands on a tile and removes it when it leaves. Start subscribes
 * UpdateTile to the character's tileAction, and Destroyed unsubscribes it. _isGivedBuff makes sure
 * the buff is given once per stay on a tile and collected once on leaving. UpdateSkillInformValue
 * builds the description from the buff name and GetPostStr.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class TileBuff_S : D0_SkillBase
{
	private void Start()
	{
		base.InitStart();
		GameManager.Instance.ReferenceBuff(this._skillId);
		// ComposeChart characters and characters with no run object never get tile updates.
		if (!this._charac.IsContain(Character.CharacType.ComposeChart) && this._charac.run != null)
		{
			this._charac.tileAction += this.UpdateTile;
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		// Matches the condition in Start for run, so the handler is removed only where it could
		// have been added.
		if (this._charac != null && this._charac.run != null)
		{
			this._charac.tileAction -= this.UpdateTile;
		}
		if (!this._charac.IsContain(Character.CharacType.ComposeChart))
		{
			string obj_name = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(this._skillId)];
			BaseObjPoolManager.DeleteObj(obj_name);
		}
		GameManager.Instance.DestroyedBuff(this._skillId);
		base.Destroyed(comp, isImmediate);
	}

	private void UpdateTile(int isOnTile)
	{
		// Any positive value counts as on a tile, and zero or a negative value as off.
		if (isOnTile > 0)
		{
			if (!this._isGivedBuff)
			{
				// The very large duration value keeps the buff in place until the character leaves
				// the tile.
				Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, 6000000, this._buffLevel, this._skillId, -2);
				this._isGivedBuff = true;
			}
		}
		else if (this._isGivedBuff)
		{
			// Collects only the first buff carrying this skill id, then clears the flag even if
			// none was found.
			for (int i = 0; i < this._charac.Buffs.Count; i++)
			{
				Buff buff = this._charac.Buffs[i];
				if (buff.bufId == this._skillId)
				{
					Singleton<BuffCollectManager>.Instance.CollectBuff(buff, false);
					break;
				}
			}
			this._isGivedBuff = false;
		}
	}

	public void Set(int skillId, BuffType buffType, MySecurityFloat buffLevel)
	{
		base.BaseSet(skillId, null, 5);
		this._buffType = buffType;
		this._buffLevel = buffLevel;
	}

	public override void UpdateSkillInformValue()
	{
		StringBuilder stringBuilder = new StringBuilder();
		MySecurityInt mySecurityInt = new MySecurityInt(0, MySecurity.MySecurityType.none);
		List<object> list = new List<object>();
		List<Srlz_SkillInform.ParamType> list2 = new List<Srlz_SkillInform.ParamType>();
		list.Add(BuffManager.GetName(this._buffType));
		list2.Add(Srlz_SkillInform.ParamType.none);
		StringBuilder stringBuilder2 = stringBuilder;
		string format = Localization.Get("@CSAB_TileBuff");
		object[] array = new object[4];
		array[0] = "{";
		object[] array2 = array;
		int num = 1;
		MySecurityInt mySecurityInt2 = mySecurityInt;
		int value = mySecurityInt2.Value;
		mySecurityInt2.Value = value + 1;
		array2[num] = value;
		array[2] = "}";
		// GetPostStr takes the counter and lists by ref, so the placeholders and parameters it
		// adds follow the buff name at slot 0.
		array[3] = BuffManager.GetPostStr(this._buffType, this._buffLevel.Value, ref mySecurityInt, ref list, ref list2);
		stringBuilder2.Append(string.Format(format, array));
		this.mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(this._skillId), stringBuilder.ToString(), list.ToArray(), list2.ToArray(), 0);
	}

	private MySecurityFloat _buffLevel;

	private BuffType _buffType;

	private bool _isGivedBuff;
}
