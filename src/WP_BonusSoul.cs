/*
 * Turns a configured base percent plus a per-stat increment into a soul bonus. Init only builds
 * description lines and a grade for display. InGameInit recomputes the same value from _stat and,
 * once the level requirement is met, adds it as a fraction to PlayManager's soul bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BonusSoul : WeaponBase {

	public int percent;
	public float interpolateValueUnit;
	
	private MySecurityFloat _resultPercent;
	
	public override int Init(int type, int stat) {
		informStringList = new List<string>();
		
		if( unlockLevel>0 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText0" ), unlockLevel ) );
		if( mustClassType<10 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText1" ), GameManager.Instance.GetCharacName( mustClassType ) ) );
		
		string bonus;
		// A negative stat previews the whole possible range, whose upper end is the value at a
		// scaled stat of 10000: percent 5 with unit 0.001 gives "5~15".
		if( stat<0 ) {
			bonus = percent.ToString()+"~"+(percent+(Mathf.RoundToInt( interpolateValueUnit*10000.0f )));
		} else {
			stat *= 40;
			bonus = (percent+interpolateValueUnit*stat).ToString("0.0");
		}
      informStringList.Add( string.Format( Localization.Get("@WP_BonusSoulText"), bonus ) );
	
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
		_resultPercent = new MySecurityFloat( percent + interpolateValueUnit *stat );
		if( _level.Value >= unlockLevel ) {
			// Added as a fraction, so 12.5 adds 0.125; nothing is added while the game is loading,
			// but the description and grade are still set.
			if( !GameManager.Instance.isLoadingIngame ) PlayManager.Instance.item_soulBonusPercent += _resultPercent.Value *0.01f;

         informStringList.Add( string.Format( Localization.Get("@WP_BonusSoulText"), _resultPercent.Value.ToString("0.0") ) );
			
			InitAddGrade( stat );
		}
	}
}
