/*
 * Collects object work requested from any thread, such as pool returns, creation from loaded
 * objects, activation changes, preloads and deletions, into separate locked lists. Update then
 * replays that work on the main thread and clears each list. It also owns a list of
 * EmptySingletonBase objects created in Awake and forwards Awake, Start, Update, FixedUpdate and
 * OnDestroy to them in insertion order. Requesters only append under a list's lock; only Update
 * reads and empties the lists.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 쓰레드에서 요청된 오브젝트 생성/활성화/삭제/풀 반환 작업을 모아
/// 메인 쓰레드의 Update에서 처리합니다.
/// 가벼운 싱글톤(EmptySingleton)들의 생명주기 함수도 대신 호출합니다.
/// </summary>
public sealed class ParallelManager : Singleton<ParallelManager> {
	public delegate void Callback(float argv);

	/// <summary>
	/// The Singleton base teardown runs first, then each hosted singleton's OnDestroy;
	/// p_AttackManager's sets its end flag so its worker loops stop.
	/// </summary>
	void OnDestroy() {
		base.OnDestroy();
		for (int i = 0; i < _singletons.Count; i++)
			_singletons[i].OnDestroy();
	}
	List<PushInform> _pushList;		//비동기화에서 pushObj관련
	List<PushInform> _pushListList; //비동기화에서 pushObj관련
	/***************************************/
	List<GameObject> _enableObjList;	//비동기화에서 SetActive(활성화) 관련
	List<GameObject> _disableObjList;	//비동기화에서 SetActive(비활성화) 관련
	List<MakeInform> _makeObjList;		//비동기화에서 생성 관련
	List<MakeInform> _preLoadList;		//비동기화에서 예약로드 관련
	List<string> _delList;				//비동기화에서 사물 삭제관련
	List<Object> _delObjList;			//비동기화에서 사물 삭제관련
	List<EmptySingletonBase> _singletons;	//가벼운 싱글톤들(관리할 객체)

	void Awake() {
		Singleton<ParallelManager>._instance = this;
		_singletons = new List<EmptySingletonBase>();
		/*********************************************/
		_singletons.Add(new p_TfManager());
		_singletons.Add(new p_InSoundManager());
		_singletons.Add(new p_CharacControlManager());
		_singletons.Add(new p_MeshManager());
		_singletons.Add(new p_AttackManager());
		_singletons.Add(new p_ShootObjManager());
		_singletons.Add(new p_RunManager());
		_singletons.Add(new p_PlayManager());

		// Pvp_AttackManager is hosted only in PvP mode and is added last, so it wakes and updates
		// after the others.
		if (DefineManager.IsPvp)
			_singletons.Add(new Pvp_AttackManager());
		/*********************************************/
		for (int i = 0; i < _singletons.Count; i++)
			_singletons[i].Awake();

		// The request lists are created after the hosted Awake calls, so nothing may be queued
		// here from a hosted Awake.
		_pushList = new List<PushInform>();
		_pushListList = new List<PushInform>();
		_enableObjList = new List<GameObject>();
		_disableObjList = new List<GameObject>();
		_makeObjList = new List<MakeInform>();
		_preLoadList = new List<MakeInform>();
		_delList = new List<string>();
		_delObjList = new List<Object>();
	}

	void Start() {
		for (int i = 0; i < _singletons.Count; i++)
			_singletons[i].Start();
	}

	public void FixedUpdate() {
		for (int i = 0; i < _singletons.Count; i++)
			_singletons[i].FixedUpdate();
	}

	/// <summary>
	/// Hosted singletons update first. Queued requests are then drained in a fixed order: single
	/// pool returns, list pool returns, creations, enables, disables, preloads, deletions by name
	/// and destroys. An object queued for both enable and disable in one frame ends up disabled.
	/// </summary>
	void Update() {
		for (int i = 0; i < _singletons.Count; i++)
			_singletons[i].Update();

		/**************비동기 처리(싱글톤 제외)**************/
		if (_pushList.Count > 0) {
			// Count is read without the lock only as a cheap skip; an item added just after the
			// check is handled next frame.
			lock (_pushList) {
				for (int i = 0; i < _pushList.Count; i++)
					BaseObjPoolManager.HidePush(_pushList[i].objName, _pushList[i].ob);
				_pushList.Clear();
			}
		}
		if (_pushListList.Count > 0) {
			lock (_pushListList) {
				for (int i = 0; i < _pushListList.Count; i++)
					BaseObjPoolManager.HidePushList(_pushListList[i].objName, _pushListList[i].ob);
				_pushListList.Clear();
			}
		}
		if (_makeObjList.Count > 0) {
			lock (_makeObjList) {
				for (int i = 0; i < _makeObjList.Count; i++) {
					Character deskCharac = _makeObjList[i].deskCharac;
					// Requests whose target character is null or inactive are dropped rather than
					// retried.
					if (deskCharac == null || !deskCharac.isActive)
						continue;
					BaseObjPoolManager.MakeObjFromLoadedObj(deskCharac, _makeObjList[i].obj, 9999);
				}
				_makeObjList.Clear();
			}
		}
		if (_enableObjList.Count > 0) {
			lock (_enableObjList) {
				for (int i = 0; i < _enableObjList.Count; i++) {
					if (_enableObjList[i] != null)
						_enableObjList[i].SetActive(true);
				}
				_enableObjList.Clear();
			}
		}
		if (_disableObjList.Count > 0) {
			lock (_disableObjList) {
				for (int i = 0; i < _disableObjList.Count; i++) {
					if (_disableObjList[i] != null)
						_disableObjList[i].SetActive(false);
				}
				_disableObjList.Clear();
			}
		}
		if (_preLoadList.Count > 0) {
			lock (_preLoadList) {
				for (int i = 0; i < _preLoadList.Count; i++) {
					Character deskCharac = _preLoadList[i].deskCharac;
					if (deskCharac == null || !deskCharac.isActive)
						continue;
					// The first two entries of pathAndName go in as separate arguments, so the
					// array needs at least two elements.
					BaseObjPoolManager.PreMakeObj(_preLoadList[i].pathAndName[0], _preLoadList[i].pathAndName[1],
						deskCharac, _preLoadList[i].maxObjCount);
				}
				_preLoadList.Clear();
			}
		}
		if (_delList.Count > 0) {
			lock (_delList) {
				for (int i = 0; i < _delList.Count; i++) {
					BaseObjPoolManager.DeleteObj(_delList[i]);
				}
				_delList.Clear();
			}
		}
		if (_delObjList.Count > 0) {
			lock (_delObjList) {
				for (int i = 0; i < _delObjList.Count; i++) {
					// Null entries are skipped; Unity's overloaded null check also skips objects
					// that were already destroyed.
					if (_delObjList[i] != null)
						Destroy(_delObjList[i]);
				}
				_delObjList.Clear();
			}
		}
		/***************************************************/
	}

	/// <summary>
	/// 게임 오브젝트의 활성화 상태를 변경합니다
	/// </summary>
	/// <param name="go">게임 오브젝트</param>
	/// <param name="isActive">활성화 상태</param>
	public void SetActive(GameObject go, bool isActive) {
		// Only enqueues; the active state changes during the next main-thread Update.
		if (isActive) {
			lock (_enableObjList) {
				_enableObjList.Add(go);
			}
		}
		else {
			lock (_disableObjList) {
				_disableObjList.Add(go);
			}
		}
	}

	/// <summary>
	/// 게임 오브젝트를 생성합니다.
	/// </summary>
	/// <param name="loadedObj">로드할 게임 오브젝트</param>
	/// <param name="deskCharac">타겟 캐릭터</param>
	public void Make(GameObject loadedObj, Character deskCharac) {
		lock (_makeObjList) {
			_makeObjList.Add(new MakeInform(loadedObj, deskCharac));
		}
	}

	/// <summary>
	/// 게임 오브젝트를 예약 로드 합니다.
	/// </summary>
	public void PreLoadObj(string[] pathAndName, Character deskCharac, int maxObjCount) {
		lock (_preLoadList) {
			_preLoadList.Add(new MakeInform(pathAndName, deskCharac, maxObjCount));
		}
	}

	/// <summary>
	/// 게임 오브젝트를 삭제합니다.
	/// </summary>
	/// <param name="objName">삭제할 오브젝트 이름</param>
	public void DelObj(string objName) {
		lock (_delList) {
			_delList.Add(objName);
		}
	}
	/// <summary>
	/// 게임 오브젝트를 삭제합니다.
	/// </summary>
	/// <param name="obj">삭제할 오브젝트</param>
	public void DelObj(Object obj) {
		lock (_delObjList) {
			_delObjList.Add(obj);
		}
	}

	/// <summary>
	/// 사물객체를 다시 오브젝트 풀로 되돌립니다.
	/// </summary>
	/// <param name="objName">사물객체 이름</param>
	/// <param name="ob">사물객체</param>
	public void Push(string objName, ObjBase ob) {
		lock (_pushList) {
			_pushList.Add(new PushInform(objName, ob));
		}
	}

	/// <summary>
	/// 사물객체리스트를 다시 오브젝트 풀로 되돌립니다.
	/// </summary>
	/// <param name="objName">사물객체 이름</param>
	/// <param name="ob">사물객체리스트</param>
	public void PushList(string objName, ObjBase ob) {
		lock (_pushListList) {
			_pushListList.Add(new PushInform(objName, ob));
		}
	}
	
	/// <summary>
	/// Push and PushList both use this struct; the list an entry sits in decides which pool method
	/// Update calls.
	/// </summary>
	private struct PushInform {
		public string objName;
		public ObjBase ob;

		public PushInform(string objName_, ObjBase ob_) {
			objName = objName_;
			ob = ob_;
		}
	}
	/// <summary>
	/// Serves two request kinds: Make fills obj and leaves pathAndName null, while PreLoadObj fills
	/// pathAndName and maxObjCount and leaves obj null.
	/// </summary>
	private struct MakeInform {
		public GameObject obj;
		public string[] pathAndName;
		public Character deskCharac;
		public int maxObjCount;
		public MakeInform(GameObject obj_, Character deskCharac_) {
			obj = obj_;
			deskCharac = deskCharac_;
			maxObjCount = 9999;
			pathAndName = null;
		}
		public MakeInform(string[] pathAndName_, Character deskCharac_, int maxObjCount_) {
			pathAndName = pathAndName_;
			deskCharac = deskCharac_;
			maxObjCount = maxObjCount_;
			obj = null;
		}
	}
}
