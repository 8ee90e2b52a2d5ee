/*
 * Raises PlayManager's jewel-on-sell percentage outside PvP. Init only builds description lines
 * and a grade. InGameInit derives the percent from _stat, adds it as a fraction unless the game is
 * loading, and then sets the description and grade.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_GetJewelPercentUpWhenSell : WeaponBase {

	public int percent;
	public float interpolateValueUnit;
	
	private MySecurityFloat _resultPercent;
	
	public override int Init(int type, int stat) {
		informStringList = new List<string>();
		
		if( unlockLevel>0 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText0" ), unlockLevel ) );
		if( mustClassType<10 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText1" ), GameManager.Instance.GetCharacName( mustClassType ) ) );
		
		string bonus;
		// A negative stat previews the whole range: percent 2 with unit 0.0005 shows "2~7".
		if( stat<0 ) {
			bonus = percent.ToString()+"~"+(percent+(Mathf.RoundToInt( interpolateValueUnit*10000.0f )));
		} else {
			stat *= 40;
			bonus = (percent+interpolateValueUnit*stat).ToString("0.0");
		}
		informStringList.Add( string.Format( Localization.Get("@WP_GetJewelPercentUpWhenSellText"), bonus ) );
	
		if( stat<0 ) {
			return 0;
		} else {
			return InitAddGrade( stat );
		}
	}

	public override void InGameInit(bool isPvp=false) {
		// In PvP the component destroys itself before touching any state.
		if( isPvp ) {
			Destroy( this );
			return;
		}

		informStringList = new List<string>();
		
		int stat = _stat *40;
		_resultPercent = new MySecurityFloat( percent + interpolateValueUnit * stat );
		if( _level.Value >= unlockLevel ) {
			// Percent 20 becomes 0.2 here and is summed with any other contributions.
			if( !GameManager.Instance.isLoadingIngame ) PlayManager.Instance.receiveJewelPercentWhenSell += _resultPercent.Value *0.01f;

         informStringList.Add( string.Format( Localization.Get("@WP_GetJewelPercentUpWhenSellText"), _resultPercent.Value.ToString("0.0") ) );
			
			InitAddGrade( stat );
		}
	}
}
