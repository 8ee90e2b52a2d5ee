/*
 * Slows bosses by a percentage of their run speed, in both PvP and normal play. InGameInit picks
 * which play manager's monster callback receives ReduceRunSpeed. Only the normal-play branch also
 * fills the description and applies InitAddGrade, so in PvP the description list stays empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BossReduceRunSpeed : WeaponBase {

	public int percent;
	public float interpolateValueUnit;
	
	private MySecurityFloat _resultPercent;
	
	public override int Init(int type, int stat) {
		informStringList = new List<string>();
		
		if( unlockLevel>0 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText0" ), unlockLevel ) );
		if( mustClassType<10 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText1" ), GameManager.Instance.GetCharacName( mustClassType ) ) );
		
		string bonus;
		if( stat<0 ) {
			bonus = percent.ToString()+"~"+(percent+(Mathf.RoundToInt( interpolateValueUnit*10000.0f )));
		} else {
			stat *= 40;
			bonus = (percent+interpolateValueUnit*stat).ToString("0.0");
		}
      informStringList.Add( string.Format( Localization.Get("@WP_BossReduceRunSpeedText"), bonus ) );
	
		if( stat<0 ) {
			return 0;
		} else {
			return InitAddGrade( stat );
		}
	}

	public override void InGameInit(bool isPvp=false) {
		informStringList = new List<string>();
		
		int stat = _stat *40;
		// The percent is kept as a whole number here and divided by 100 only in ReduceRunSpeed.
		_resultPercent = new MySecurityFloat( percent + interpolateValueUnit * stat );
		if( _level.Value >= unlockLevel ) {
			if( isPvp ) {
				Singleton<PvpPlayManager>.Instance.ac_cp_monBonus += ReduceRunSpeed;
			} else {
				PlayManager.Instance.ac_cp_monBonus += ReduceRunSpeed;
			
		      informStringList.Add( string.Format( Localization.Get("@WP_BossReduceRunSpeedText"), _resultPercent.Value.ToString("0.0") ) );
			
				InitAddGrade( stat );
			}
		}
	}
	
	public void ReduceRunSpeed( Character monCharac, int isUpdate ) {
		MonsterRun monRun = monCharac.monRun;
		// Non-boss monsters are left unchanged. For a boss, 20 percent of run speed 5 removes 1,
		// leaving 4, and each further call lowers the current speed again.
		if( monCharac.hp.isBoss ) monRun.RunSpeed -= monRun.RunSpeed *_resultPercent.Value *0.01f;
	}
}
