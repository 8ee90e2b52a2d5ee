/*
 * Raises the maximum number of characters that may exist at once outside PvP. Init describes the
 * range or the rounded amount. InGameInit rounds the scaled increment to a whole number and adds
 * it to PlayManager's limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_ExpandMaxCharacCount : WeaponBase {
	
	public int amount;
	public float interpolateValueUnit;
   
   private MySecurityFloat _resultAmount;
   
   public override int Init(int type, int stat) {
		informStringList = new List<string>();
		
		if( unlockLevel>0 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText0" ), unlockLevel ) );
		if( mustClassType<10 ) informStringList.Add( string.Format( Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName( mustClassType ) ) );
		
		string bonus;
		if( stat<0 ) {
			bonus = amount.ToString()+"~"+(amount+(Mathf.RoundToInt( interpolateValueUnit*10000.0f )));
		} else {
			stat *= 40;
			// Format "0" rounds to a whole number, so amount 1 with unit 0.0005 at stat 2000 shows
			// "2".
			bonus = (amount+interpolateValueUnit*stat).ToString("0");
		}
      informStringList.Add( string.Format( Localization.Get("@WP_ExpandMaxCharacCountText"), bonus ) );
	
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
		int r = amount + Mathf.RoundToInt( interpolateValueUnit * stat );
		
		if( _level.Value >= unlockLevel ) {
			// Unlike the percentage weapons, this addition is not skipped while the game is
			// loading.
			PlayManager.Instance.MaxCharacExistCount += r;
			informStringList.Add( string.Format( Localization.Get("@WP_ExpandMaxCharacCountText"), r ) );
			
			InitAddGrade( stat );
		}
	}
}
