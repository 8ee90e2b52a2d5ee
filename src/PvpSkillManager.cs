/*
 * Turns a chain of quick compositions into PvP combo skills that hit the opponent. ComposeCharac
 * is subscribed in Awake to PlayManager's compose event and feeds each grade 3+ result to the
 * combo counter in PvpHeader. When a skill can fire, FireComboSkill sends its id through
 * PvpManager. The receiving side decodes the id in RecvComboSkill, applies the effect to its own
 * field and shows a notice. Effect sizes depend on the current stage level, so the sender's
 * summary text and the receiver's notice use the same formulas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpSkillManager : Singleton<PvpSkillManager> 
{
	private const string fromTargetStr = "상대방의 스킬 사용으로\n[ff0000]";
	
	/// <summary>
	/// Values double as the skill ids sent over the network, from 0 for none to 7 for
	/// destroyDoppel.
	/// </summary>
	private enum SkillType
	{
		none,
		fillHp,
		addMons,
		incapacitation,
		destroySoul,
		destroyHero,
		destroyDarkSoul,
		destroyDoppel
	};
	
	private PvpComboItem pvpComboItem;
	
	private MySecurityInt _curCombo;
	private MySecurityInt _lastComposeTime;
	/// <summary>
	/// Separate generators from RandomManager: one picks combo skills and one picks spawn delays
	/// for added monsters.
	/// </summary>
	private MyRan comboRan, monRan;
	
	void Awake()
	{
		_instance = this;
		
		comboRan = RandomManager.GetRan();
		monRan = RandomManager.GetRan();
		
		_curCombo = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_lastComposeTime = new MySecurityInt(0, MySecurity.MySecurityType.none);
		
		PlayManager.Instance.ac_np_ComposeBonus += ComposeCharac;
		
		pvpComboItem = ((GameObject)GameManager.Instance.LoadPrefab("Play/Pvp/PvpComboItem", null, new Vector3(1034.0f, 11.3f, 0.0f), Vector3.one)).GetComponent<PvpComboItem>();
		pvpComboItem.gameObject.SetActive(false);
	}
	
	void ComposeCharac(Character resultCharac, int preCharacId)
	{
		if(resultCharac.grade < 3)
			return;
			
		// Combo state is tracked against PlayManager's timer frame and updated in place through
		// the refs.
		PvpHeader.Skill.AboutCombo.CheckAndProcessCombo(PlayManager.Instance.TimerFrame, ref _lastComposeTime, ref _curCombo);
		
		if(PvpHeader.Skill.AboutCombo.IsCanFireComboSkill(_curCombo.Value))
		{
			int skilId = PvpHeader.Skill.AboutCombo.GetSkillId(comboRan);

			FireComboSkill(skilId);
			pvpComboItem.ShowCombo(_curCombo.Value, skilId);
		}
		else
		{
			// A combo that cannot fire a skill is still shown, with skill id 0.
			pvpComboItem.ShowCombo(_curCombo.Value, 0);
		}
	}
	
	public void FireComboSkill(int skillId)
	{
		Singleton<PvpManager>.Instance.SendComboSkill(skillId);
		
		switch((SkillType)skillId)
		{
			case SkillType.incapacitation:
				// The sender also runs incapacitation locally, on the PvpCharacManager characters
				// rather than on its own CharacManager heroes.
				StartCoroutine(Incapacitation_StopAllCharacs(true));
				break;
		}
	}
	
	// just_send!!
	public void SendComboSkill(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int skillId)
	{
		pvpSend.EncryptData(2, skillId, ref byteList, ref curByte, ref curCipher);
	}
	
	public void RecvComboSkill(int sentTimerFrame, PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
	{
		// The id is read back as two numbers, tens then ones; for example, 0 and 6 give 6,
		// destroyDarkSoul.
		int skillId = 10 *pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) 
			+ pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
		
		// A negative id applies nothing and shows no notice.
		if(skillId < 0)
			return;
		
		switch((SkillType)skillId)
		{
			case SkillType.addMons:
				RecvAddMons();
				break;
			case SkillType.incapacitation:
				RecvIncapacitation();
				break;
			case SkillType.fillHp:
				RecvFillHp();
				break;
			case SkillType.destroyHero:
				RecvDestroyHero();
				break;
			case SkillType.destroySoul:
				RecvDestroySoul();
				break;
			case SkillType.destroyDarkSoul:
				RecvDestroyDarkSoul();
				break;
			case SkillType.destroyDoppel:
				RecvDestroyDoppel();
				break;
		}
		
		// The notice is tied to the sender's timer frame, with 90 as its duration argument.
		Singleton<DisplayManager>.Instance.DisplayNotice(GetRecvSkillInform(skillId), 90, sentTimerFrame);
	}
	
	public string GetSendSkillInform(int skillId)
	{
		switch((SkillType)skillId)
		{
			case SkillType.addMons:
				return "상대 몬스터 생성 x" + AddMons_GetGenCount();
			case SkillType.incapacitation:
				return "상대 영웅 " + Incapacitation_GetTime().ToString("0.0") + "초간 무력화";
			case SkillType.fillHp:
				return "상대 필드 내 모든 Hp 회복";
			case SkillType.destroyHero:
				return "상대 영웅 사살 x" + DestroyHero_GetCount();
			case SkillType.destroySoul:
				return "상대 모든 소울 파괴";
			case SkillType.destroyDarkSoul:
				return "상대 모든 다크소울 파괴";
			case SkillType.destroyDoppel:
				return "상대 모든 도플갱어 사살";
		}
		
		return string.Empty;
	}
	
	string GetRecvSkillInform(int skillId)
	{
		switch((SkillType)skillId)
		{
			case SkillType.addMons:
				return fromTargetStr + "몬스터 " + AddMons_GetGenCount() + "개체가 생성되었습니다.";
			case SkillType.incapacitation:
				return fromTargetStr + Incapacitation_GetTime().ToString("0.0") + "초간 현재 필드 내 영웅들이 무력화됩니다.";
			case SkillType.fillHp:
				return fromTargetStr + "필드 내 모든 Hp가 회복되었습니다.";
			case SkillType.destroyHero:
				return fromTargetStr + "영웅 " + DestroyHero_GetCount() + "개체가 사살되었습니다.";
			case SkillType.destroySoul:
				return fromTargetStr + "모든 소울이 파괴되었습니다.";
			case SkillType.destroyDarkSoul:
				return fromTargetStr + "모든 다크소울이 파괴되었습니다.";
			case SkillType.destroyDoppel:
				return fromTargetStr + "모든 도플갱어가 사살되었습니다.";
		}
		
		return string.Empty;
	}
	
	void RecvAddMons()
	{
		int genCount = AddMons_GetGenCount();
		
		// Spawn delays are drawn up to the last entry of the frame table of monster slot 10's run
		// data.
		MonsterRun mr = Singleton<PvpMonsterManager>.Instance.pvpMonArr[10].monRun;
		
		for(int i=0; i<genCount; i++)
		{
			int nextNxtFrame = monRan.Ran(0, (int)mr.frame[mr.frame.Length-1]);
			
			// Added monsters use the previous stage level, never going below 0.
			int curStageLv = PlayManager.Instance.StageLevel.Value - 1;
			if(curStageLv < 0)
				curStageLv = 0;
			
			PlayManager.Instance.PopMonster("mon", curStageLv, 0, true, nextNxtFrame, false);
		}
	}
	
	int AddMons_GetGenCount()
	{
		return 10;
	}
	
	void RecvIncapacitation()
	{
		StartCoroutine(Incapacitation_StopAllCharacs(false));
	}
	
	float Incapacitation_GetTime()
	{
		int curStageLv = PlayManager.Instance.StageLevel.Value;
		// For example, stage 20 gives 5.0 + 2.0 = 7.0 seconds.
		float actionTime = 5.0f + curStageLv*0.1f;
		
		return actionTime;
	}
	
	IEnumerator Incapacitation_StopAllCharacs(bool isPvp)
	{
		float waitTime = Incapacitation_GetTime();
		
		var len = isPvp ? Singleton<PvpCharacManager>.Instance.pvpCharacArr.Length : CharacManager.Instance.characArr.Length;
		var characs = isPvp ? Singleton<PvpCharacManager>.Instance.pvpCharacArr : CharacManager.Instance.characArr;
		
		// Each character's range at the start is saved so that exactly that amount can be given
		// back afterward.
		float[] atkRanges = new float[len];
		
		for(int i=0; i<len; i++)
		{
			Character charac = characs[i];
			if(charac != null)
			{
				atkRanges[i] = charac.attack.AttackRange;
				// Subtracting the current range from the base range is how the character loses its
				// reach; characters added after this point are not affected.
				charac.attack.OriAttackRange -= atkRanges[i];
			}
		}
		
		// WaitForSeconds runs on scaled time, so a changed timeScale changes how long the effect
		// lasts.
		yield return new WaitForSeconds(waitTime);
		
		for(int i=0; i<len; i++)
		{
			Character charac = characs[i];
			if(charac != null)
				charac.attack.OriAttackRange += atkRanges[i];
		}
	}
	
	void RecvFillHp()
	{
		for(int i=0; i<MonsterManager.Instance.monsterList.Count; i++)
		{
			// Only living monsters are healed back to full HP.
			if(MonsterManager.Instance.monsterList[i].hp.IsDie == false)
				MonsterManager.Instance.monsterList[i].hp.CurHp = MonsterManager.Instance.monsterList[i].hp.HP;
		}
	}
	
	void RecvDestroyHero()
	{
		int destroyHeroCount = DestroyHero_GetCount();
		
		Character[] deleteHeroArr = new Character[destroyHeroCount];
		int[] lowGradeVals = new int[destroyHeroCount];
		// Each slot starts at 10 as its lowest-grade marker, so any real grade below 10 can take
		// it.
		for(int i=0; i<destroyHeroCount; i++)
			lowGradeVals[i] = 10;
		
		for(int i=0; i<CharacManager.Instance.characList.Count; i++)
		{
			// Each character takes the first slot whose saved grade is above its own. For example,
			// grades [3,1,3] with two slots: the first 3 takes slot 0, the 1 replaces it, and the
			// last 3 takes slot 1, so the 1 and the last 3 are sold.
			for(int j=0; j<destroyHeroCount; j++)
			{
				Character con = CharacManager.Instance.characList[i];
				if(con.grade < lowGradeVals[j])
				{
					lowGradeVals[j] = con.grade;
					deleteHeroArr[j] = con;
					break;
				}
			}
		}
		
		for(int i=0; i<destroyHeroCount; i++)
		{
			if(deleteHeroArr[i] != null)
				deleteHeroArr[i].Sell(true);
		}
	}
	
	int DestroyHero_GetCount()
	{
		int curStageLv = PlayManager.Instance.StageLevel.Value;
		// Integer division: stage 45 gives 45/20 + 2 = 4 heroes.
		int destroyHeroCount = curStageLv/20 + 2;
		
		return destroyHeroCount;
	}
	
	void RecvDestroySoul()
	{
		// Adding the negative of the current amount brings the soul count to zero.
		PlayManager.Instance.AddSoul(-PlayManager.Instance.Soul);
	}
	
	void RecvDestroyDarkSoul()
	{
		PlayManager.Instance.AddDarkSoul(-PlayManager.Instance.DarkSoul);
	}
	
	void RecvDestroyDoppel()
	{
		for(int i=0; i<CharacManager.Instance.characList.Count; i++)
		{
			Character con = CharacManager.Instance.characList[i];
			// Characters with id 408 or 409 are sold.
			if(con.id == 408 || con.id == 409)
				con.Sell(true);
		}
	}
}
