/*
 * Raises PlayManager's gamble bonus percent outside PvP. Init only builds description lines and a
 * grade. InGameInit derives the percent from _stat and, unless the game is loading, adds it to the
 * integer bonus; the description and grade are set afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_GamblePercentUp : WeaponBase {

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
      informStringList.Add( string.Format( Localization.Get("@WP_GamblePercentUpText"), bonus ) );
	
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

		int stat = _stat *40;
		informStringList = new List<string>();
		
		// _stat 1 with percent 10 and unit 0.02 gives 10 + 0.02*40 = 10.8.
		_resultPercent = new MySecurityFloat( percent + interpolateValueUnit * stat );
		if( _level.Value >= unlockLevel ) {
			// The int cast drops the fraction, so 12.6 adds 12 while the description shows "12.6".
			if( !GameManager.Instance.isLoadingIngame ) PlayManager.Instance.item_gambleBonusPercent += (int)_resultPercent.Value;

         informStringList.Add( string.Format( Localization.Get("@WP_GamblePercentUpText"), _resultPercent.Value.ToString("0.0") ) );
			
			InitAddGrade( stat );
		}
	}
}
