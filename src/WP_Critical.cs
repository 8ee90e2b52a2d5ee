/*
 * Raises the critical percent of characters of one class. InGameInit subscribes AtkPowerUp to the
 * character-bonus callback of either the PvP or the normal play manager. The handler ignores every
 * character whose classType differs from _classType. Init uses one text key, while the in-game
 * description uses a second key and adds the class name first.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_Critical : WeaponBase {
	
	public int criticalPercent;
	public float interpolateValueUnit;
   
   private MySecurityFloat _resultCriticalPercent;
   
   public override int Init(int type, int stat) {
		informStringList = new List<string>();
		
		if( unlockLevel>0 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText0" ), unlockLevel ) );
		if( mustClassType<10 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText1" ), GameManager.Instance.GetCharacName( mustClassType ) ) );
		
		string bonus;
		if( stat<0 ) {
			bonus = criticalPercent.ToString()+"~"+(criticalPercent+(Mathf.RoundToInt( interpolateValueUnit*10000.0f )));
		} else {
			stat *= 40;
			bonus = (criticalPercent+interpolateValueUnit*stat).ToString("0.0");
		}
      informStringList.Add( string.Format( Localization.Get("@WP_CriticalText0"), bonus ) );
	
		if( stat<0 ) {
			return 0;
		} else {
			return InitAddGrade( stat );
		}
	}

	public override void InGameInit(bool isPvp=false) {
		informStringList = new List<string>();
		
		int stat = _stat *40;
		_resultCriticalPercent = new MySecurityFloat( criticalPercent + interpolateValueUnit * stat );
		if( _level.Value>=unlockLevel ) {
			if( isPvp ) {
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
			} else {
				PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
				
				informStringList.Add( GameManager.Instance.GetCharacName( _classType ) );
	         // The value is passed as a raw float, so it is not rounded to one decimal like the
	         // preview.
	         informStringList.Add( string.Format( Localization.Get("@WP_CriticalText1"), _resultCriticalPercent.Value ) );
			
				InitAddGrade( stat );
			}
		}
	}
   
   void AtkPowerUp( Character charac ) {
		if( charac.classType!=_classType ) return;
		
		Attack at = charac.attack;
		// The whole result is added to the attack's current critical percent, not divided by 100.
		at.CriticalPercent.Value += _resultCriticalPercent.Value;
	}
}
