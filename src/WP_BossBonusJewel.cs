/*
 * Gives a chance of one extra dark soul each time a boss is killed outside PvP. InGameInit
 * computes the chance and subscribes Get to PlayManager's boss-kill callback. Get then rolls with
 * the random source cached at that point, awards the soul, pops a jewel animation and shows a
 * centred notice. Init only builds description lines and a grade.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BossBonusJewel : WeaponBase {

	public int percent;
	public float interpolateValueUnit;
	
	private MyRan myRan;
	private MySecurityFloat _resultPercent;
	private string s_Inform1;
	private string s_Inform2;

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
		informStringList.Add( string.Format(Localization.Get("@WP_BossBonusJewelText"), bonus ) );
		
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

		// Get relies on myRan, so Get must only run after this assignment.
		myRan = RandomManager.GetRan();
		informStringList = new List<string>();
		
		int stat = _stat *40;
		_resultPercent = new MySecurityFloat( percent + interpolateValueUnit * stat );
		if( _level.Value >= unlockLevel ) {
			PlayManager.Instance.ac_cp_bossKillBonus += Get;
         informStringList.Add( string.Format( Localization.Get("@WP_BossBonusJewelText"), _resultPercent.Value.ToString("0.0") ) );
			BaseInGameInit();
			
			InitAddGrade( stat );
		}
	}
	
	void Get( Character bossCharac ) {
		// The two notice strings are looked up on the first call and reused afterwards.
		if( s_Inform1==null ) s_Inform1 = Localization.Get( "@DarkSoul" );
		if( s_Inform2==null ) s_Inform2 = Localization.Get( "@SomethingGet" );
		
		// The comparison is strictly less than, unlike the start-character roll, so a roll equal
		// to the chance fails.
		if( myRan.Ran( 0, 100 )<_resultPercent.Value ) {
			PlayManager.Instance.AddDarkSoul( 1 );
			
			ObjBase obj = BaseObjPoolManager.Pop( "jewel", null );
			if( obj!=null ) {
				// The jewel appears above this weapon's own position, raised by the boss height
				// plus 2, not above the boss.
				obj.pos = transform.position +new UnityEngine.Vector3( 0.0f, bossCharac.height+2.0f, 0.0f );
				obj.GetComp<CoinAnimation>( "CoinAnimation" ).Number( 1 );
			}
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb = PlayManager.Instance.Color2WordColorStr( sb, GameManager.Instance.GetCharacGradeOneColor( 498 ) );
			sb.Append( s_Inform1 );
			EventManager.Instance.ShowInformToScreenCenter( s_Inform1, sb.ToString(), s_Inform2 );
		}
	}
}
