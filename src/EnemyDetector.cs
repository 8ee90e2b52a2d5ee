/*
 * Keeps, per character, a private copy of the enemies it may target and picks targets from it. On
 * enable it copies the current list from the PvP monster manager when the owner is a PvP
 * character, and from the regular monster manager otherwise. It registers that copy with the same
 * manager's add/delete list, and unregisters it on disable. FindMonsterInRange scans the copy in
 * round-robin order for the first enemy inside a flattened elliptical range. Target and
 * SetCompulsionTarget push the chosen character into the owner's attack component; a forced target
 * also goes to its run component and to the target's targetMe list.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class EnemyDetector : MonoBehaviour {

	// F i e l d s
	public bool            isActive = false;
	private Character      _targetCharac;
	private Character      _compulsionCharac;
	private Character      _charac;
	/// <summary>
	/// Rebuilt on every enable, and that same instance is handed to a manager, so replacing it
	/// while enabled would leave the manager holding the old list.
	/// </summary>
	public List<Character> monList;
	/// <summary>
	/// Start index for the next scan, advanced by one per call so that successive searches begin at
	/// different enemies.
	/// </summary>
	private int            _monsterListIdx;

	// P e r s i s t e n t  
    void Awake() {
        _charac = GetComponent<Character>();
		monList = new List<Character>();
    }

	void OnEnable() {
	    // Awake has already cached _charac, which the Target setter needs in order to clear the
	    // attack target.
	    Target = null;
	    isActive = true;
		monList = new List<Character>();
		if (GetComponent<Character>().IsContain(Character.CharacType.Pvp)) {
			if (Singleton<PvpMonsterManager>.Instance != null) {
				List<Character> monList = Singleton<PvpMonsterManager>.Instance.pvpMonsterList;
				for (int i = 0; i < monList.Count; ++i) {
					this.monList.Add(monList[i]);
				}
				Singleton<PvpMonsterManager>.Instance.pvpMonAddDelList.Add(this.monList);
			}
		}
		else {
			if (MonsterManager.Instance != null) {
				List<Character> monList = MonsterManager.Instance.monsterList;
				for (int i = 0; i < monList.Count; ++i) {
					this.monList.Add(monList[i]);
				}
				MonsterManager.Instance.monAddDelList.Add(this.monList);
			}
		}
	}

	void OnDisable() {
		isActive = false;
        if (GetComponent<Character>().IsContain(Character.CharacType.Pvp)) {
            if (Singleton<PvpMonsterManager>.Instance != null) {
				// Remove matches by reference, so this only unregisters the list if monList is
				// still the instance that OnEnable registered.
				Singleton<PvpMonsterManager>.Instance.pvpMonAddDelList.Remove(monList);
            }
        }
        else {
            if (MonsterManager.Instance != null) {
				MonsterManager.Instance.monAddDelList.Remove(monList);
            }
        }
	}

	private void GenMon(Character newMon) {
		monList.Add(newMon);
	}

	private void DieMon(Character dieMon) {
		monList.Remove(dieMon);
	}

    // =============================================================
    // P r o p e r t i e s
	public Character Target {
        get {
            return _targetCharac;
        }

        set {
            _targetCharac = value;
            _charac.attack.Target = value;
        }
    }

	public Character CompulsionTarget {
		get {
			return _compulsionCharac;
		}
	}

    // 시전자가 보낸 패킷 : 강제로 타겟을 설정(저격, 도발 등에서 사용)
    public void SetCompulsionTarget(Character target, bool isSendServer = true) {
        // Only a non-PvP character in a PvP match reports the forced target to the server, and it
        // sends 0 when the target is being cleared.
        if (isSendServer && DefineManager.IsPvp && !_charac.IsContain(Character.CharacType.Pvp) && Singleton<PvpManager>.Instance != null) {
            Singleton<PvpManager>.Instance.SendCompulsionTarget(_charac.privateIdx, target == null ? 0 : target.privateIdx);
        }
        try {
            if (target != null && isActive) {
                // Adding before removing the old entry: re-forcing the same target holds this
                // detector twice for a moment, and the list keeps one entry after the removal.
                target.hp.targetMe.Add(this);
            }
            if (_compulsionCharac != null) {
                _compulsionCharac.hp.targetMe.Remove(this);
            }
        } catch (System.Exception e) {
            Debug.LogError("SetCompulsion 1 - " + e);
        }
        // ------------------------
        // 현재 활성화된 경우만 작용
        try {
            // A null target always clears all four references, even while inactive; a non-null
            // target is applied only while active.
            if (target != null) {
                if (isActive) {
                    _targetCharac     = target;
                    _compulsionCharac = target;
                    _charac.attack.CompulsionTarget = target;
                    _charac.run.TargetCharac = target;
                }
            }
            else {
                _targetCharac     = target;
                _compulsionCharac = target;
                _charac.attack.CompulsionTarget = target;
                _charac.run.TargetCharac = target;
            }
        } catch (System.Exception e) {
            Debug.LogError("SetCompulsion 2 - " + e);
        }  
	}

	public Character FindMonsterInRange(Vector2 myPos, float atkRange) {
		// Pre-incremented and wrapped to 0 once it reaches Count, so with 3 enemies successive
		// calls start at 1, 2, 0, 1; with an empty list both loops are skipped and null is
		// returned.
		++_monsterListIdx;
        try {
		    if (_monsterListIdx >= monList.Count) {
		        _monsterListIdx = 0;
		    }
		    float atkRange2 = atkRange * atkRange;
		    for (int i = _monsterListIdx; i < monList.Count; ++i) {
		        Character charac = monList[i];
		        Vector2 dis = charac.myPos - myPos;
				// For enemies larger than 0.5, the gap is shrunk by the enemy's size along the
				// direction to it (half that size vertically) and clamped at zero, so a point
				// inside the body counts as distance 0.
				if (charac.mySize > 0.5f) {
		            dis.x = Mathf.Abs(dis.x);
		            dis.y = Mathf.Abs(dis.y);
		            float angle = Mathf.Atan2(dis.y, dis.x);
		            dis.x -= Mathf.Cos(angle) * charac.mySize;
		            dis.y -= Mathf.Sin(angle) * charac.mySize * 0.5f;
		            if (dis.x < 0) {
		                dis.x = 0;
		            }
		            if (dis.y < 0) {
		                dis.y = 0;
		            }
		        }
		        // Vertical distance counts double, so the range is an ellipse half as tall as it
		        // is wide: with range 2, an offset of (1, 0.8) gives 1 + 2.56 = 3.56 < 4 and is
		        // hit, while (0, 1.1) gives 4.84 and is not.
		        dis.y *= 2;
		        if (dis.x * dis.x + dis.y * dis.y < atkRange2 && !charac.IsContain(Character.CharacType.Central)) {
		            return charac;
		        }
		    }

		    // The second pass wraps around to cover the enemies before the start index.
		    for (int i = 0; i < _monsterListIdx; ++i) {
		        Character charac = monList[i];
		        Vector2 dis = charac.myPos - myPos;
				if (charac.mySize > 0.5f) {
		            dis.x = Mathf.Abs(dis.x);
		            dis.y = Mathf.Abs(dis.y);
		            float angle = Mathf.Atan2(dis.y, dis.x);
		            dis.x -= Mathf.Cos(angle) * charac.mySize;
		            dis.y -= Mathf.Sin(angle) * charac.mySize * 0.5f;
		            if (dis.x < 0) {
		                dis.x = 0;
		            }
		            if (dis.y < 0) {
		                dis.y = 0;
		            }
		        }
		        dis.y *= 2;
		        if (dis.x * dis.x + dis.y * dis.y < atkRange2 && !charac.IsContain(Character.CharacType.Central)) {
		            return charac;
		        }
		    }
        } catch (System.Exception e) {
            // Any exception is logged, and the method falls through to return null.
            Debug.Log("EnemyDetector Err = " + e);
        }

	    return null;
	}
}
