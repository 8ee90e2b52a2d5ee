/*
 * Passes a percentage for the class in the classType field to PlayManager's grade1Generator
 * outside PvP. Init describes that class and the range or value. InGameInit computes the percent
 * only once the level requirement holds, and passes it on unless the game is loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_Grade1PercentUp : WeaponBase {
	
	/// <summary>
	/// The class that receives the bonus. This is separate from mustClassType, which only produces
	/// a condition line.
	/// </summary>
	public int classType;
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
		informStringList.Add( string.Format( Localization.Get("@WP_Grade1PercentUpText"), GameManager.Instance.GetCharacName( classType ), bonus ) );
	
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
		
		if( _level.Value>=unlockLevel ) {
			int stat = _stat *40;
			_resultPercent = new MySecurityFloat( percent + interpolateValueUnit * stat );
			
			// The percent is truncated to an int for PercentUp, so 9.6 passes 9 while the
			// description shows "9.6".
			if( !GameManager.Instance.isLoadingIngame ) PlayManager.Instance.grade1Generator.PercentUp( classType, (int)_resultPercent.Value );
			
         informStringList.Add( string.Format( Localization.Get("@WP_Grade1PercentUpText"), GameManager.Instance.GetCharacName( classType ), _resultPercent.Value.ToString("0.0") ) );
			
			InitAddGrade( stat );
		}
	}
}
