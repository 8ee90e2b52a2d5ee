/*
 * Times, each frame, ten million increments of one field, done either by returning the new value
 * or by passing it by ref. The mode switches on each left mouse release.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class test1 : MonoBehaviour {
	Stopwatch sw;
	long timer;
	private int p;
	private int val;
	private System.Func<int,int> cb;
    List<System.Action> actionList;
    void Awake() {
		sw = new Stopwatch();
		p = 0;
		val = 0;
		cb = TestCall;
        actionList = new List<System.Action>();
    }

    void Hi(System.Action action) {
        actionList.Add(action);
    }
    
	void Update() {
		// The stopwatch starts here and stops in LateUpdate, so the printed ticks also cover other
		// work run between the two in the frame.
		sw.Reset();
		sw.Start();

		if (Input.GetMouseButtonUp(0)) {
			print("Switch");
			p++;
		}
		int _p = p % 2;
		switch (_p) {
		case 0:
			for (int i = 0; i < 10000000; i++) {
				val = TestNoRef (val);
			}
			break;
		case 1:
			for (int i = 0; i < 10000000; i++) {
				TestRef (ref val);
			}
			break;
		default:
			break;
		}

	}

	int TestNoRef(int val) {
		return val += 1;
	}

	void TestRef(ref int reslutVal) {
		reslutVal += 1;
	}

	int TestCall(int p) {
		return p + 1;
	}

	void LateUpdate() {
		sw.Stop();

		print((p % 3) + " type Consume Tick = " + sw.ElapsedTicks);
	}
}
