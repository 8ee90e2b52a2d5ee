using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 몬스터객체의 생성과 소멸을 담당하게 됩니다.
/// </summary>
public class MonsterManager : MonoBehaviour {
	public Dictionary<int/*frame*/, float/*per*/> addPhysicalDamPercentDic;//물리데미지 추가량(해당 프레임 별로)(물리방어력에도 적용되야 함)
	public Dictionary<int/*frame*/, float/*per*/> addMagicalDamPercentDic;//마법데미지 추가량(해당 프레임 별로)(마법방어력에도 적용되야 함)
	/// <summary>
	/// Each inner list is kept in step with monsterList, since GenMonster and DieMonster add or
	/// remove the same monster in every registered list.
	/// </summary>
	public List<List<Character>> monAddDelList; //추가,삭제 될때마다 변경되는 몬스터 리스트
	public Character[] pvpMonArr;	//monArr[0]이 바로 유저를 의미
	public Character[] monArr;
	public List<Character> monsterList;//전제 몬스터 리스트
	public List<Character> allMonsterList;//전체 몬스터, 보스를 포함
	public List<Character> allBossMonsterList;//전체 보스 몬스터
	public List<Character> allEventMonsterList;//전체 이벤트 몬스터
	private static MonsterManager _instance;


	void Awake() {
		_instance = this;
		int maxMonCount = StageManager.Instance != null ? StageManager.Instance.MaxMonCount.Value : 50;
		// Fixed at 100 slots no matter what maxMonCount is.
		monArr = new Character[100];
		// Capacity of maxMonCount plus 5 lets monsterList fill to the stage limit without
		// regrowing; 50 is used when no StageManager exists yet.
		monsterList = new List<Character>(maxMonCount + 5);
		monAddDelList = new List<List<Character>>();
		addPhysicalDamPercentDic = new Dictionary<int, float>();
		addMagicalDamPercentDic = new Dictionary<int, float>();
		allMonsterList = new List<Character>();
		allBossMonsterList = new List<Character>();
		allEventMonsterList = new List<Character>();
	}

	/// <summary>
	/// 몬스터를 생성합니다.
	/// </summary>
	public void GenMonster(Character newMon) {
		monsterList.Add(newMon);

		for (int i = 0; i < monAddDelList.Count; i++) {
			monAddDelList[i].Add(newMon);
		}
	}

	/// <summary>
	/// 몬스터를 삭제합니다.
	/// </summary>
	public void DieMonster(Character delMon) {
		// Remove drops only the first match and returns false, with no error, when the monster is
		// absent.
		monsterList.Remove(delMon);

		for (int i = 0; i < monAddDelList.Count; i++) {
			monAddDelList[i].Remove(delMon);
		}
	}

	/// <summary>
	/// 몬스터를 찾아 반환합니다.
	/// </summary>
	public Character FindMonster(int privateId) {
		// Searches normal, then boss, then event lists, so a privateIdx repeated across lists
		// resolves to the first list that holds it; null means no list has it.
		for (int i = 0; i < allMonsterList.Count; i++) {
			if (allMonsterList[i].privateIdx == privateId)
				return allMonsterList[i];
		}

		for (int i = 0; i < allBossMonsterList.Count; i++) {
			if (allBossMonsterList[i].privateIdx == privateId)
				return allBossMonsterList[i];
		}

		for (int i = 0; i < allEventMonsterList.Count; i++) {
			if (allEventMonsterList[i].privateIdx == privateId)
				return allEventMonsterList[i];
		}
		return null;
	}

	public static MonsterManager Instance { get { return _instance; } }
}

/// <summary>
/// 몬스터 정보를 가지는 클래스
/// </summary>
public class MonsterInform {
	public int monId;
	public int attribute;
	public float scale;
	public float interpolateY;
	public float shadowScale;
	public MySecurityFloat hp;
	public MySecurityFloat def;
	public MySecurityFloat speed;
	public int price;
	public MonsterInform(int monId_, int attribute_, float scale_, float interpolateY_, float shadowScale_, MySecurityFloat hp_, MySecurityFloat def_, MySecurityFloat speed_, int price_) {
		monId = monId_;
		attribute = attribute_;
		scale = scale_;
		interpolateY = interpolateY_;
		shadowScale = shadowScale_;
		hp = hp_;
		def = def_;
		speed = speed_;
		price = price_;
	}
}
