/*
 * Gives a chance, rolled once when a non-PvP game starts, to spawn extra characters. Init only
 * produces description lines and a grade. InGameInit computes the chance from _stat and rolls it;
 * on success it schedules Gen, which spawns count characters.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BonusStartCharac : WeaponBase {
	
	public int percent;
	public float interpolateValueUnit;
	public int count = 2;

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
		informStringList.Add( string.Format( Localization.Get("@WP_BonusStartCharacText"), bonus, count ) );
		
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

		// Scaling by 40 matches Init, so the preview and the game agree: _stat 2 with percent 10
		// and unit 0.05 gives 10 + 0.05*80 = 14.
		int stat = _stat*40;
		_resultPercent = new MySecurityFloat( percent + interpolateValueUnit * stat );
		if( _level.Value>=unlockLevel ) {
			if( !GameManager.Instance.isLoadingIngame ) {
				// A roll equal to the chance still succeeds. The spawn is delayed 4.4 seconds
				// through Invoke, which finds Gen by its name, so renaming Gen breaks the spawn.
				if( RandomManager.GetRan().Ran( 0, 100 )<=_resultPercent.Value ) Invoke( "Gen", 4.4f );
			}
			informStringList.Add( string.Format( Localization.Get("@WP_BonusStartCharacText"), _resultPercent.Value.ToString("0.0"), count ) );
			BaseInGameInit();
			
			InitAddGrade( stat );
		}
	}

	void Gen() {
		for( int i=0; i<count; i++ ) {
			PlayManager.Instance.PopCharacter( s_Inform, 1, new UnityEngine.Vector3( 0.0f, 0.0f, 0.0f ), false );
		}
	}
}
