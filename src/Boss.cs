/*
 * Tracks the attached Character as the play manager's current boss while enabled, and handles the
 * kill when it is disabled during a started game. On disable it clears the boss slot, spawns the
 * boss death particle above the character, plays BGM and calls DisplayManager.GetScore with
 * EventIdx. Normal characters then grant dark souls and boss-kill rewards, while PvP-type
 * characters only call the PvP play manager's bonus hook.
 */
using UnityEngine;

public sealed class Boss : MonoBehaviour
{
	private const string s_DieParticle = "dieParticle_Boss";
	
	private int _eventIdx;
	
	private void OnDisable()
	{
		if(PlayManager.Instance == null || PlayManager.Instance.isGameStart == false || EventManager.Instance == null) // 적들이 다 죽었을 때와 보스가 죽을 때 이벤트 발생 횟수가 뜨질 않는 문제가 있어서 여기에 EventManager.Instance null 체크 추가
			return;
		
		PlayManager.Instance.bossCharac = null; // 보스 캐릭터 해제
		
		Character charac = GetComponent<Character>();
		if(charac == null)
			return;
		
		ObjBase dieEffect = BaseObjPoolManager.Pop(s_DieParticle, null);
		if(dieEffect != null)
			dieEffect.tf.position = this.transform.position + new Vector3(0.0f, charac.height, 0.0f);
		
		PlayManager.Instance.PlayBGM();
		
		Singleton<DisplayManager>.Instance.GetScore(_eventIdx, 1);

		int darkSoulVardiEarnVal;
		// Integer division by 10 gives the tier: stages 10 to 19 earn 1, 20 to 69 earn 2, and all
		// others, including 0 to 9, earn 3; stage 35 gives tier 3 and 2 souls.
		switch(PlayManager.Instance.StageLevel.Value / 10) { // 어두운 영혼 소유자 바르디 녹화혼 획득 갯수 결정
			case 1:
				darkSoulVardiEarnVal = 1;
				break;
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				darkSoulVardiEarnVal = 2;
				break;
			default:
				darkSoulVardiEarnVal = 3;
				break;
		}

		if(charac.IsContain(Character.CharacType.Pvp) == false) {
			PlayManager.Instance.AddDarkSoul(darkSoulVardiEarnVal);

			// The dieEffect variable is reused for a jewel that shows the earned count two units
			// above the head.
			dieEffect = BaseObjPoolManager.Pop("jewel", null);
			if(dieEffect != null) {
				dieEffect.pos = this.transform.position + new Vector3(0.0f, charac.height + 2.0f, 0.0f);
				dieEffect.GetComp<CoinAnimation>("CoinAnimation").Number(darkSoulVardiEarnVal);
			}

			if(PlayManager.Instance.ac_cp_bossKillBonus != null)
				PlayManager.Instance.ac_cp_bossKillBonus(charac);
			PlayManager.Instance.bossKillCount.Value++;

			// In PvP mode a combo skill chosen from the event manager's bossRan is fired and
			// announced.
			if(DefineManager.IsPvp == true && EventManager.Instance != null && Singleton<PvpSkillManager>.Instance != null) {
				int comboSkillId = PvpHeader.Skill.AboutCombo.GetSkillId(EventManager.Instance.bossRan);
				
				Singleton<PvpSkillManager>.Instance.FireComboSkill(comboSkillId);
				Singleton<DisplayManager>.Instance.DisplayNotice("[ff8800]- 보스 처치 스킬 발현 -\n[00ff00]" + Singleton<PvpSkillManager>.Instance.GetSendSkillInform(comboSkillId), 90, 0);
			}
		}
		else {
			if(Singleton<PvpPlayManager>.Instance.ac_cp_bossKillBonus != null)
				Singleton<PvpPlayManager>.Instance.ac_cp_bossKillBonus(charac);
		}
	}
	
	/// <summary>
	/// Registers only while a game is started, matching the guard in OnDisable.
	/// </summary>
	private void OnEnable()
	{
		if(PlayManager.Instance == null || PlayManager.Instance.isGameStart == false)
			return;
		
		PlayManager.Instance.bossCharac = GetComponent<Character>();
	}
	
	public int EventIdx
	{
		set
		{
			_eventIdx = value;
		}
	}
}
