using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class p_AttackManager : EmptySingleton<p_AttackManager> {
	List<AtkSchedulerItem> _ingObjs;//진행중인 오브젝트
	List<AtkInform> _tempList;		//비동기화에서 터치 관련
	List<AtkInform> _needProccessList;//프로세스 되어야할 오브젝트

	System.Threading.Thread[] _atkThreads;
	bool _isEnd;
	int _threadCount;
	private const int MAX_POP_COUNT = 15;

	public override void OnDestroy() {
		base.OnDestroy();
		_isEnd = true;
	}

	public override void Awake() {
		_instance = this;
		_ingObjs = new List<AtkSchedulerItem>();
		_tempList = new List<AtkInform>();
		_needProccessList = new List<AtkInform>();

		// One core is left to the main thread and the worker count is held between 1 and 3.
		_threadCount = SystemInfo.processorCount - 1;
		if (_threadCount > 3)
			_threadCount = 3;
		else if (_threadCount < 1)
			_threadCount = 1;

		if (DefineManager.IsUseMultiThread) {
			_atkThreads = new System.Threading.Thread[_threadCount];
			for (int i = 0; i < _threadCount; i++) {
				ReStartThread(i);
			}
		}
		else {
			// When multithreading is off, the same queue is drained by a coroutine on PlayManager.
			PlayManager.Instance.StartCoroutine(_MainThread());
		}
	}

	/// <summary>
	/// Cycles through three phases: wait until the attack starts (0), the hit timing (1), and after
	/// the attack (2).
	/// </summary>
	private class AtkSchedulerItem {
		public Attack attack;
		public int[] restFrames;
		int pointer;
		int curCount;

		/// <summary>
		/// 액션 주기 스키쥴러(split + 리스트 조회)
		/// </summary>
		/// <param name="atk">액션대상</param>
		/// <param name="atkRestFrame_">액션 총 프레임 시간</param>
		public AtkSchedulerItem(Attack atk, int atkRestFrame_) {
			attack = atk;
			restFrames = new int[3];
			SetAtkFrame(atkRestFrame_);
			curCount = 1;
			pointer = 0;
		}
		//해당 함수가 필요한 이유는 x2, x2(변속기어) 같은 경우
		//액션 타입이 변경되었으므로 액션 프레임이 바뀔 수 밖에 없기 때문에 어쩔 수 없이 넣어주는 함수임(ModAttack에서 핸들)
		public void SetAtkFrame(int atkRestFrame_) {
			// Worked example: UseAtkFrame 100, AtkTotalTime 40, timing 15 gives 60 frames of
			// waiting, 15 to the hit and 25 after.
			restFrames[0] = atkRestFrame_ - attack.AtkTotalTime;
			restFrames[1] = attack.AtkTimingFrame;
			restFrames[2] = attack.AtkTotalTime - restFrames[1];
			// If the wait has been shortened below the current countdown, the countdown is cut so
			// the new period takes over. A result of 0 or less still fires on the next tick.
			if (pointer == 0 && curCount > restFrames[0])
				curCount = restFrames[0] - 1;
		}

		/// <summary>
		/// 액션 처리 하는 함수
		/// 반환되는 액션 타입 방식을 통해 사물 객체의 행동이 결정됨
		/// </summary>
		/// <returns>해당 프레임에서 액션 결과를 반환함</returns>
		public int Process1Frame() {
			curCount--;
			if (curCount <= 0) {
				// The phase that just ended is what gets returned, and the pointer advances to the
				// next phase.
				int rstPointer = pointer++;
				if (pointer >= 3)
					pointer = 0;

				// Adding rather than assigning keeps any overshoot, so a short phase does not
				// drift.
				curCount += restFrames[pointer];
				return rstPointer;
			}
			return -1;
		}

		/// <summary>
		/// 액션 시나리오(AtkWoWs,AtkSoS,...)의 재시작 [FristPlayAttack == false]
		/// 그러나, 진행하다 FirstPlayAttack이 아닌 경우, 액션을 다시 처음 부터 플레이
		/// </summary>
		public void ReStart() {
			// Steps back to the phase that just fired, with curCount of 1 so it fires again on the
			// next frame.
			pointer--;
			if (pointer < 0)
				pointer = 2;

			curCount = 1;
		}
	}

	/// <summary>
	/// 메인 쓰레스가 연산을 수행하는 쓰레드입니다(코루틴)
	/// </summary>
	IEnumerator _MainThread() {
		AtkInform ai = new AtkInform();
		Stack<AtkInform> myStack = new Stack<AtkInform>();
		while (!_isEnd) {
			bool isNeedSleep = false;
			if (myStack.Count <= 0)
				isNeedSleep = true;
			else
				ai = myStack.Pop();

			if (isNeedSleep) {
				//코루틴 이므로 sleep 영향받지 않게
				yield return new WaitForFixedUpdate();
				lock (_needProccessList) {
					int allCount = _needProccessList.Count;
					// At most MAX_POP_COUNT items are taken per pass so other workers can share
					// the queue.
					int popCount = allCount > MAX_POP_COUNT ? MAX_POP_COUNT : allCount;
					for (int i = 0; i < popCount; i++)
						myStack.Push(_needProccessList[i]);
					_needProccessList.RemoveRange(0, popCount);
				}
			}
			else if (ai.asi != null) {
				ProccessASI(ai);
			}
		}
	}

	/// <summary>
	/// 쓰레드를 재시작 합니다
	/// 재시작은 쓰레드가 어떠한 이유에서 종료가 되었을 시 실행됩니다.
	/// </summary>
	void ReStartThread(int idx) {
		System.Threading.Thread st = new System.Threading.Thread(delegate() {
			SubThread(idx);
		});
		st.Start();
		_atkThreads[idx] = st;
		Debug.Log("ReStart AtkThread " + idx);
	}

	/// <summary>
	/// 쓰레드가 수행하는 함수입니다
	/// </summary>
	void SubThread(int idx) {
		AtkInform ai = new AtkInform();
		Stack<AtkInform> myStack = new Stack<AtkInform>();
		while (!_isEnd) {
			bool isNeedSleep = false;
			if (myStack.Count <= 0)
				isNeedSleep = true;
			else
				ai = myStack.Pop();

			if (isNeedSleep) {
				// The 4 ms sleep keeps an idle worker from spinning on the lock.
				System.Threading.Thread.Sleep(4);
				lock (_needProccessList) {
					int allCount = _needProccessList.Count;
					int popCount = allCount > MAX_POP_COUNT ? MAX_POP_COUNT : allCount;
					for (int i = 0; i < popCount; i++)
						myStack.Push(_needProccessList[i]);
					_needProccessList.RemoveRange(0, popCount);
				}
			}
			else if (ai.asi != null) {
				ProccessASI(ai);
			}
		}
		Debug.Log("Del Atk Thread");
	}

	private void ProccessASI(AtkInform ai) {
		switch (ai.type) {
			case 0:
				// If the first play is refused, the phase is rewound so it is tried again on the
				// next frame.
				if (!ai.asi.attack.FirstPlayAttack())
					lock (_ingObjs) {
						ai.asi.ReStart();
					}
				break;
			case 1:
				//GiveDamage에서 Firm(타격 결정한)을 하거나 했을 경우를 나타냅니다
				//즉, 오브젝트 생성 / 타격 관련 처리가 되어짐을 말합니다.
				if (ai.asi.attack.GiveDamage()) {/*타격함수 발생 부분*/}
				break;
			case 2:
				//공격 완료 후 후처리 전처리 부분
				ai.asi.attack.PlaySomethingAfterAtk();
				break;
			default:
				break;
		}
		//강제효과 끝날 때 처리
		ai.asi.attack.ProccessCompulsion();
	}

	public override void Update() { }
	public override void FixedUpdate() {
		if (DefineManager.IsUseMultiThread) {
			// A worker that has stopped is replaced here once per fixed update.
			for (int i = 0; i < _threadCount; i++)
				if (!_atkThreads[i].IsAlive)
					ReStartThread(i);
		}

		// Due items are gathered under _ingObjs first, then moved into the shared queue under a
		// separate lock, so the two locks are never held together.
		_tempList.Clear();
		lock (_ingObjs) {
			for (int i = 0; i < _ingObjs.Count; i++) {
				AtkSchedulerItem asi = _ingObjs[i];
				int type = asi.Process1Frame();
				if (type >= 0)
					_tempList.Add(new AtkInform(asi, type));
			}
		}
		lock (_needProccessList) {
			for (int i = 0; i < _tempList.Count; i++) {
				_needProccessList.Add(_tempList[i]);
			}
		}
	}

	public void ModAttack(int preFrame, int curFrame, Attack attack) {
		// offset is computed but never used.
		int offset = curFrame - preFrame;

		lock (_ingObjs) {
			for (int i = 0; i < _ingObjs.Count; i++) {
				if (_ingObjs[i].attack == attack) {
					_ingObjs[i].SetAtkFrame(curFrame);
					break;
				}
			}
		}
	}

	public void AddAttack(Attack attack) {
		lock (_ingObjs) {
			_ingObjs.Add(new AtkSchedulerItem(attack, attack.UseAtkFrame.Value));
		}
	}
	public void DelAttack(Attack attack) {
		lock (_ingObjs) {
			for (int i = 0; i < _ingObjs.Count; i++) {
				if (_ingObjs[i].attack == attack) {
					_ingObjs.RemoveAt(i);
					break;
				}
			}
		}
		lock (_needProccessList) {
			for (int i = 0; i < _needProccessList.Count; i++) {
				if (_needProccessList[i].asi.attack == attack) {
					// Already-queued phases for the attack are also dropped so workers never run a
					// removed attack; items a worker has already popped can still run.
					_needProccessList.RemoveAt(i--);
				}
			}
		}
	}

	private struct AtkInform {
		public AtkSchedulerItem asi;
		public int type;
		public AtkInform(AtkSchedulerItem asi_, int type_) {
			asi = asi_;
			type = type_;
		}
	}
}
