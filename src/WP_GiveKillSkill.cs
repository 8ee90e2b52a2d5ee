/*
 * Gives characters whose id is listed in characIds an extra active skill component when they
 * receive the character bonus, in both PvP and normal play. The description joins the listed
 * character names. Init reports a fixed grade of 7 for non-negative stats instead of calling
 * InitAddGrade. In normal play, InGameInit does call InitAddGrade with the scaled stat.
 */
using System.Collections.Generic;

public class WP_GiveKillSkill : WeaponBase {

	public int[] characIds;
	
	public override int Init(int type, int stat) {
		informStringList = new List<string>();
		
		if( unlockLevel>0 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText0" ), unlockLevel ) );
		if( mustClassType<10 ) informStringList.Add( string.Format( Localization.Get( "@WP_ConditionText1" ), GameManager.Instance.GetCharacName( mustClassType ) ) );
		
		string tmpStr = string.Empty;
		for( int i=0; i<characIds.Length; i++ ) tmpStr += GameManager.Instance.GetCharacName( characIds[i] )+", ";
		// Strips the trailing ", ". characIds needs at least one entry, because Remove with -2
		// throws on an empty string.
		tmpStr = tmpStr.Remove( tmpStr.Length-2 );
      informStringList.Add( string.Format( Localization.Get("@WP_GiveKillSkillText"), tmpStr ) );

		if( stat<0 ) {
			return 0;
		} else {
			return 7;
		}
	}

	public override void InGameInit(bool isPvp=false) {
		informStringList = new List<string>();
		
		if( _level.Value >= unlockLevel ) {
			if( isPvp ) {
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += GiveSkill;
			} else {
				int stat = _stat *40;
				PlayManager.Instance.ac_cp_characBonus += GiveSkill;
				
				string tmpStr = string.Empty;
				for( int i=0; i<characIds.Length; i++ ) tmpStr += GameManager.Instance.GetCharacName( characIds[i] )+", ";
				tmpStr = tmpStr.Remove( tmpStr.Length-2 );
				informStringList.Add( string.Format( Localization.Get("@WP_GiveKillSkillText"), tmpStr ) );
				
				InitAddGrade( stat );
			}
		}
	}
	
	void GiveSkill( Character charac ) {
		bool find = false;
		for( int i=0; i<characIds.Length; i++ )
			if( charac.id==characIds[i] ) {
				find = true;
				break;
			}
		// 해당 ID가 아니면 패스
		if( find==false ) return;
		
		// A new component is added on every matching call, with fixed skill arguments that do not
		// depend on the weapon's stat.
		NoShootAttack_S_Active attack = charac.gameObject.AddComponent<NoShootAttack_S_Active>();
      attack.Set( 461, SkillConditionType.attackPercent, DamageType.ignoreMagical, AtkWayType.maxHpPercent, new MySecurityFloat( 9.0f ), new MySecurityFloat( 0.0f ), new MySecurityFloat( 777.0f ), "PS209",
         PosType.targetMiddle, true, 0.266666f, false );
	}
}
