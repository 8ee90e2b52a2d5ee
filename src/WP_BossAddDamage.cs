/*
 * Adds a percentage to the damage dealt to bosses outside PvP. Unlike the sibling weapons,
 * InGameInit stores the result already as a fraction and adds it unchanged to PlayManager's boss
 * damage bonus, so the description multiplies it back by 100.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BossAddDamage : WeaponBase {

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
			bonus = (percent+interpolateValueUnit *stat).ToString("0.0");
		}
		
      informStringList.Add( string.Format( Localization.Get("@WP_BossAddDamageText"), bonus ) );
	
		if( stat<0 ) {
			return 0;
		} else {
			return InitAddGrade( stat );
		}
	}
	
	public override void InGameInit(bool isPvp=false) {
		if( isPvp ) {
			Destroy( this );
			return;
		}

		informStringList = new List<string>();
		
		int stat = _stat *40;
		// Percent 10 with unit 0.01 and _stat 5 gives 0.1 + 0.01*200*0.01 = 0.12, shown as "12.0".
		_resultPercent = new MySecurityFloat( percent *0.01f + interpolateValueUnit *stat *0.01f );
		if( _level.Value >= unlockLevel ) {
			// The bonus is skipped while the game is loading, but the description and grade are
			// still set.
			if( !GameManager.Instance.isLoadingIngame ) PlayManager.Instance.item_bossAddDamagePercent += _resultPercent.Value;
         informStringList.Add( string.Format( Localization.Get("@WP_BossAddDamageText"), (_resultPercent.Value *100.0f).ToString("0.0") ) );
			
			InitAddGrade( stat );
		}
	}
}
