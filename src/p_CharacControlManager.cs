using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 캐릭터 타격조건, 제어 함수들을 모아놓은 매니저 입니다.
/// </summary>
public sealed class p_CharacControlManager : EmptySingleton<p_CharacControlManager> {
	/// <summary>
	/// 부모 설정 받아오기
	/// </summary>
	private struct setParentInform {
		public Character targetCharac;
		public Transform deskTf;
		public Transform parentTf;
		public Vector3 localScale;
		public Vector3 localPos;
		public setParentInform(Transform deskTf_, Character targetCharac_, Transform parentTf_, Vector3 localScale_, Vector3 localPos_) {
			deskTf = deskTf_;
			targetCharac = targetCharac_;
			parentTf = parentTf_;
			localScale = localScale_;
			localPos = localPos_;
		}
	}
	/// <summary>
	/// 사석에서 컬러,상태 설정 할 때 값 받아오기
	/// </summary>
	/// <param name="isAdd">디폴트가 false, 이펙트 리스트에 넣어줘야하면 true</param>
	private struct colorStatusInform {
		public bool isAdd;
		public Character charac;
		public Character.StatusType statusType;
		public colorStatusInform(bool isAdd_, Character charac_, Character.StatusType statusType_) {
			isAdd = isAdd_;
			charac = charac_;
			statusType = statusType_;
		}
	}
	/// <summary>
	/// 설정할 Tf(활성화 된 것이 뉴어야 함) 보내기
	/// </summary>
	private struct AddChildEffectInform {
		public Character charac;
		public Transform tf;
		public Vector3 localScale;
		public Vector3 localPos;
		public AddChildEffectInform(Character charac_, Transform tf_, Vector3 localScale_, Vector3 localPos_) {
			charac = charac_;
			tf = tf_;
			localScale = localScale_;
			localPos = localPos_;
		}
	}
	/// <summary>
	/// 비동기화에서 몬스터 사망 처리에 쓰는 정보
	/// </summary>
	struct CharacDeadInform {
		public Hp hp;
		public Character givedDeskCharac;
		public CharacDeadInform(Hp hp_, Character givedDeskCharac_) {
			hp = hp_;
			givedDeskCharac = givedDeskCharac_;
		}
	}
	/// <summary>
	/// Every list here is filled from other threads under its lock and drained on the main thread.
	/// </summary>
	List<setParentInform> _setParentList;//자료구조는 주기만 하면 락을 걸 실제 멤버변수
	List<Transform> _turnCharacList;//비동기화에서 캐릭터 방향 전환
	List<CharacDeadInform> _deadList;//비동기 처리에서 캐릭터 사망 처리
	List<CharacDeadInform> _tempDeadList;//비동기 처리에서 캐릭터 사망 처리
	public override void Awake() {
		_instance = this;
		_setParentList = new List<setParentInform>();
		_turnCharacList = new List<Transform>();
		_deadList = new List<CharacDeadInform>();
		_tempDeadList = new List<CharacDeadInform>();
	}
	
	/// <summary>
	/// 로드가 끝나면 HP가 0인 몬스터를 죽이도록 등록합니다.
	/// </summary>
	public override void Start() {
		PlayManager.Instance.loadCompAction += LoadGame;
	}

	void LoadGame() {
		List<Character> monsterList = MonsterManager.Instance.monsterList;
		for (int i = 0; i < monsterList.Count; i++) {
			//몬스터 HP가 0이었으면 죽이기
			if(monsterList[i].hp.IsDie)
				monsterList[i].Die();
		}
	}
	
	public override void Update() {
		//비동기화
		if (_turnCharacList.Count > 0) {
			lock (_turnCharacList) {
				for (int i = 0; i < _turnCharacList.Count; i++) {
					Transform tf = _turnCharacList[i];
					//180도 회전
					tf.localEulerAngles += Vector3.up * 180f;
					//자식개체들 로컬 좌표 변경
					for (int k = 0; k < tf.childCount; k++) {
						Transform subTf = tf.GetChild(k);
						for (int l = 0; l < subTf.childCount; l++) {
							Transform subTf2 = subTf.GetChild(l);
							// Flipping the z of children and grandchildren mirrors them to match
							// the turned body; deeper levels are left as they are.
							subTf2.localPosition += Vector3.back * subTf2.localPosition.z * 2f;
						}
						subTf.localPosition += Vector3.back * subTf.localPosition.z * 2f;
					}
				}
				_turnCharacList.Clear();
			}
		}//if (_turnCharacList.Count > 0)
		if (_deadList.Count > 0) {
			// Dead entries are copied out first so Hp.Die runs without holding the lock, and
			// MonDead called from inside Die cannot deadlock.
			_tempDeadList.Clear();
			lock (_deadList) {
				for (int i = 0; i < _deadList.Count; i++) {
					_tempDeadList.Add(_deadList[i]);
				}
				_deadList.Clear();
			}
			for (int i = 0; i < _tempDeadList.Count; i++) {
				_tempDeadList[i].hp.Die(_tempDeadList[i].givedDeskCharac);
			}
		}//if (_deadList.Count > 0)
	}//Update() END

	public override void FixedUpdate() {
		if (_setParentList.Count > 0) {
			lock (_setParentList) {
				for (int i = 0; i < _setParentList.Count; i++) {
					setParentInform spi = _setParentList[i];
					// Entries whose target is inactive or whose transform is destroyed are dropped
					// for good.
					if (!spi.targetCharac.isActive || spi.deskTf == null)
						continue;
					// Parent, then scale, then position: local values are set after parenting so
					// they are relative to the new parent.
					spi.deskTf.parent = spi.parentTf;
					spi.deskTf.localScale = spi.localScale;
					spi.deskTf.localPosition = spi.localPos;
					spi.targetCharac.AddChild(spi.deskTf);
				}
				_setParentList.Clear();
			}
		}
	}//FixedUpdate() END

	#region 상대좌표로 오브젝트를 옮김(비동기화)
	/// <summary>
	/// 상대좌표로 오브젝트를 타겟으로 옮김(비동기화)
	/// </summary>
	/// <param name="deskTf">옮길 Tf</param>
	/// <param name="targetCharac">타겟 캐릭터</param>
	/// <param name="parentTf">부모 인덱스</param>
	/// <param name="localScale"></param>
	/// <param name="localPos"></param>
	public void SetParent(Transform deskTf, Character targetCharac, Transform parentTf, Vector3 localScale, Vector3 localPos) {
		lock (_setParentList) {
			_setParentList.Add(new setParentInform(deskTf, targetCharac, parentTf, localScale, localPos));
		}
	}
	#endregion

	#region 캐릭터 오브젝트 방향 전환(타격조건의 캐릭터 타격관련)
	/// <summary>
	/// 캐릭터의 방향을 전환시킵니다.
	/// </summary>
	/// <param name="deskTf">타겟 캐릭터의 Tf</param>
	public void TurnCharac(Transform deskTf) {
		lock (_turnCharacList) {
			_turnCharacList.Add(deskTf);
		}
	}
	#endregion

	/// <summary>
	/// 몬스터 Hp가 0 이하가 되었을 때 호출된다, 비동기로 해놓음
	/// </summary>
	public void MonDead(Hp hp, Character givedDeskCharac) {
		lock (_deadList) {
			_deadList.Add(new CharacDeadInform(hp, givedDeskCharac));
		}
	}
}
