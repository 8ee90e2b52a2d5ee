/*
 * Static comparison functions for List.Sort and similar calls, returning a negative value when the
 * first argument should come first. Most swap a and b or subtract in reverse so larger grade,
 * level or id values sort first, and each breaks ties by further fields in a fixed order. Several
 * read grades or slot counts from manager singletons on every comparison, so those managers must
 * be loaded before sorting.
 */
using System;
using UnityEngine;

public class OBROVELSortUtil
{
	#region Sorting Helper
	/// <summary>
	/// Grade compares as grade(a) minus grade(b), so lower grades come first; ties go to the higher
	/// weapon id, then the higher weaponLevel.
	/// </summary>
	public static int SortByWIDesGrade( WeaponIconItem a, WeaponIconItem b ) 
	{
		WeaponIconItem wi1 = b.GetComponent<WeaponIconItem>();
		WeaponIconItem wi2 = a.GetComponent<WeaponIconItem>();	
		
		int grade1 = WeaponDataManager.Instance.GetWeaponGrade( wi1.weaponData.weaponId );
		int grade2 = WeaponDataManager.Instance.GetWeaponGrade( wi2.weaponData.weaponId );	
		
		if( grade2 != grade1 )
			return grade2 - grade1;
		
		int weaponId = wi1.weaponData.weaponId - wi2.weaponData.weaponId;
		if( weaponId != 0 )
			return weaponId;
		
		return wi1.weaponLevel - wi2.weaponLevel;
	}
	
	/// <summary>
	/// Same order for artifact items: lower grade first, then higher item id, then higher item
	/// level.
	/// </summary>
	public static int SortByMIDesGrade( Transform a, Transform b ) 
	{
		ArtifactItem mi1 = b.GetComponent<ArtifactItem>();
		ArtifactItem mi2 = a.GetComponent<ArtifactItem>();

		if( mi1.grade != mi2.grade ) return mi2.grade - mi1.grade;	// Grade

		int magicId  = mi1.myMagicData.itemId - mi2.myMagicData.itemId;
		if( magicId != 0 ) return magicId;	// MagicTable에서 pid 순

		return mi1.myMagicData.itemLevel - mi2.myMagicData.itemLevel;	// Level		
	}

	/// <summary>
	/// Higher item level first, then higher grade.
	/// </summary>
	public static int SortByMILevel( Transform a, Transform b ) 
	{
		ArtifactItem mi1 = b.GetComponent<ArtifactItem>();
		ArtifactItem mi2 = a.GetComponent<ArtifactItem>();

		int magic = mi1.myMagicData.itemLevel - mi2.myMagicData.itemLevel; // Level
		if( magic != 0 ) return magic;		// magic level

		return mi1.grade - mi2.grade ;
	}

	public static int SortByLifeItemId(Transform a, Transform b) 
	{
		return a.GetComponent<DifficultyItem>().idx - b.GetComponent<DifficultyItem>().idx;
	}
	
	public static int SortByName(Transform a, Transform b) 
	{
		// Arguments are swapped, so names sort in reverse of String.Compare order, which is
		// culture-sensitive.
		return String.Compare( b.name, a.name );
	}
	
	/// <summary>
	/// Higher grade first, then higher level, transcend count and weapon id, and finally ascending
	/// weaponTableId.
	/// </summary>
	public static int SortByWDGrade( WeaponData a, WeaponData b )
	{
		int atype = WeaponDataManager.Instance.GetWeaponGrade( b.weaponId );
		int btype = WeaponDataManager.Instance.GetWeaponGrade( a.weaponId );	
		
		if( btype != atype ) return atype - btype;	// 종류

		int ascend	= b.level - a.level;
		if( ascend != 0 ) return ascend;			// 레벨
		
		ascend		= b.transcendCount - a.transcendCount;
		if( ascend != 0 ) return ascend;			// 각성레벨

		int weapon	= b.weaponId - a.weaponId;
		if( weapon != 0 ) return weapon;			// 이름

		return a.weaponTableId - b.weaponTableId;	// weaponTableId
	}
	
	/// <summary>
	/// Differs from SortByWDGrade only in the first key, which puts lower grades first.
	/// </summary>
	public static int SortByWDDesGrade( WeaponData a, WeaponData b )
	{
		int atype = WeaponDataManager.Instance.GetWeaponGrade( b.weaponId );
		int btype = WeaponDataManager.Instance.GetWeaponGrade( a.weaponId );	
		
		if( btype != atype ) return btype - atype;	// 종류

		int ascend	= b.level - a.level;
		if( ascend != 0 ) return ascend;			// 레벨
		
		ascend		= b.transcendCount - a.transcendCount;
		if( ascend != 0 ) return ascend;			// 각성레벨

		int weapon	= b.weaponId - a.weaponId;
		if( weapon != 0 ) return weapon;			// 이름

		return a.weaponTableId - b.weaponTableId;	// weaponTableId
	}
	
	/// <summary>
	/// Level leads here, then higher grade, with the remaining keys as in SortByWDGrade.
	/// </summary>
	public static int SortByWDLevel( WeaponData a, WeaponData b )
	{
		int atype = WeaponDataManager.Instance.GetWeaponGrade( b.weaponId );
		int btype = WeaponDataManager.Instance.GetWeaponGrade( a.weaponId );	
		
		if( a.level != b.level ) return b.level - a.level;	// 레벨

		int ascend	= atype - btype;
		if( ascend != 0 ) return ascend;			// 종류

		ascend		= b.transcendCount - a.transcendCount;
		if( ascend != 0 ) return ascend;			// 각성레벨

		int weapon	= b.weaponId - a.weaponId;
		if( weapon != 0 ) return weapon;			// 이름

		return a.weaponTableId - b.weaponTableId;	// weaponTableId
	}
	
	public static int SortByMDGrade( MagicData a, MagicData b )
	{
		// Higher grade first, then higher item id, higher level, and ascending magicTableId.
		int agrade = MagicDataManager.Instance.GetGrade( a.itemId );
		int bgrade = MagicDataManager.Instance.GetGrade( b.itemId );
		if( agrade != bgrade ) return bgrade - agrade;	// 등급

		int magicId = b.itemId - a.itemId;
		if( magicId != 0 ) return magicId;	// MagicTable에서 id 순

		int ascend = b.itemLevel - a.itemLevel;
		if( ascend != 0 ) return ascend;			// 레벨

		return a.magicTableId - b.magicTableId;
	}
	
	public static int SortByMDDesGrade( MagicData a, MagicData b )
	{
		// Only the grade key is inverted from SortByMDGrade, putting lower grades first.
		int agrade = MagicDataManager.Instance.GetGrade( a.itemId );
		int bgrade = MagicDataManager.Instance.GetGrade( b.itemId );
		if( agrade != bgrade ) return agrade - bgrade;	// 등급

		int magicId = b.itemId - a.itemId;
		if( magicId != 0 ) return magicId;	// MagicTable에서 pid 순

		int ascend = b.itemLevel - a.itemLevel;
		if( ascend != 0 ) return ascend;			// 레벨

		return a.magicTableId - b.magicTableId;
	}
	
	public static int SortByMDLevel( MagicData a, MagicData b )
	{
		// Grade is only the third key here, after level and item id; ties end in ascending
		// magicTableId.
		if( a.itemLevel != b.itemLevel ) return b.itemLevel - a.itemLevel;	// 레벨 << 먼저 정렬

		int magicId			= (b.itemId - a.itemId);
		if( magicId != 0 ) return magicId;	// MagicTable에서 pid 순 << 다음 정렬

		int agrade = MagicDataManager.Instance.GetGrade( a.itemId );
		int bgrade = MagicDataManager.Instance.GetGrade( b.itemId );
		if( agrade != bgrade ) return bgrade - agrade;	// 등급

		return a.magicTableId - b.magicTableId;
	}
	
	public static int SortByABGrade(int a, int b)
	{
		// The grade key is the id modulo 5, larger first: for ids 12 and 8 the keys are 2 and 3,
		// so 8 sorts first. Equal keys go to the larger need-slot count.
		int grade1 = a % 5;
		int grade2 = b  % 5;

		if (grade1 != grade2) return grade2 - grade1;

		int slot1 = AbillityLobby.Instance.GetAbillityNeedSlot(a);
		int slot2 = AbillityLobby.Instance.GetAbillityNeedSlot(b);
		
		return slot2 - slot1;
	}

	public static int SortByABGoddess(int a, int b)
	{
		// Plain descending id order.
		return b - a;
	}

	public static int SortByABSlot(int a, int b)
	{
		// Larger need-slot count first, ties by the larger id modulo 5.
		int slot1 = AbillityLobby.Instance.GetAbillityNeedSlot(a);
		int slot2 = AbillityLobby.Instance.GetAbillityNeedSlot(b);

		if ((slot2 - slot1) == 0) {
			int grade1 = a % 5;
			int grade2 = b % 5;
				
			return grade2 - grade1;
		}
		return slot2 - slot1;
	}

	public static int SortByABSlot_Reverse( int a, int b )
	{
		// Smaller need-slot count first, while ties still put the larger id modulo 5 first.
		int slot = AbillityLobby.Instance.GetAbillityNeedSlot( a );
		int slot2 = AbillityLobby.Instance.GetAbillityNeedSlot( b );

		if (slot - slot2 == 0 )
		{
			int grade1 = a % 5;
			int grade2 = b  % 5;

			return grade2 - grade1;
		}
		return slot - slot2;
	}

	public static int SortByRuneID( InventoryItemData runeA, InventoryItemData runeB )
	{
		// runetype1 belongs to runeB and runetype2 to runeA. Runes whose attribute equals the
		// current goddess attribute come before all others, two matching runes compare equal, and
		// among the rest the larger attribute value comes first.
		int runetype1	= GoddessLobby.Instance.GetRuneAttribute( runeB.itemId );
		int runetype2	= GoddessLobby.Instance.GetRuneAttribute( runeA.itemId );
		int goddessType	= GoddessLobby.Instance.CurGoddessAttribute;

		if( goddessType == runetype1 )
		{
			if( runetype1 == runetype2 ) return runetype1 - runetype2;
			return 1;
		}
		if( goddessType == runetype2 ) return -1;

		return runetype1 - runetype2;
	}
#endregion
}
