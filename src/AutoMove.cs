/*
 * Adds an Auto toggle button to the character UI that switches the character between hunting
 * targets on its own and following another character. MyFixedUpdate drives both modes on a tick
 * counter. With Auto on, it picks targets that become the enemy detector's forced target and
 * watches event targets in _AutoOnLoop. With Auto off, _AutoOffLoop trails the character whose id
 * was given to Set. _loopCor holds whichever coroutine is running.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public sealed class AutoMove : D0_SkillBase {
	private Character _targetCharac;
	private Character _preTargetCharac;
	private Coroutine _loopCor;
	private GameObject _autoMovButtonObj;
	private int _followCharacId;
	/// <summary>
	/// Monster count at which event-type monsters stop being chosen and an _AutoOnLoop pursuit is
	/// abandoned; Awake sets it to 3.
	/// </summary>
	private int _maxMonCount;
	private bool _isAuto;
	private int _autoCount;
	/// <summary>
	/// privateIdx of the last event target that started _AutoOnLoop, so the same target does not
	/// restart it on every check.
	/// </summary>
	private int _lastTagetIdx;

	private MyDynamicStringSprite _buttonLabel;

	public AutoMove() {
	}

	public override void Destroyed(Component comp, bool isImmediate) {
		PlayManager.Instance.characUI.openAction -= OpenedCharacUI;
		Singleton<ParallelManager>.Instance.DelObj(_autoMovButtonObj);
		base.Destroyed(comp, isImmediate);
	}

	#region FixedUpdate
	void Awake() {
		base.Awake();

		if(_isPvp) {
			return;
		}

		_autoMovButtonObj = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/BaseButton", PlayManager.Instance.characUI.transform, new Vector3(4.21f, -6.05f, 0.0f), Vector3.one);
		_autoMovButtonObj.GetComponent<MyUIButton>().Set(this, "AutoMove", "OnClickAuto");
		_buttonLabel = _autoMovButtonObj.GetComponentInChildren<MyDynamicStringSprite>(true);
		_buttonLabel.Text = "Auto Off";

		PlayManager.Instance.characUI.openAction += OpenedCharacUI;

		_maxMonCount = 3;
	}

	void OnEnable() {
		AddOnlyPlaySceneFixedUpdate();
	}

	void OnDisable() {
		DelOnlyPlaySceneFixedUpdate();
	}

	void Start() {
		InitStart();
	}

	private void OpenedCharacUI(int codId) {
		// Shows the button only while the opened character UI is focused on this character.
		if(PlayManager.Instance.focusingCharac.privateIdx == _charac.privateIdx) {
			_autoMovButtonObj.SetActive(true);
		} else {
			_autoMovButtonObj.SetActive(false);
        }
	}

	public void OnClickAuto(GameObject go = null) {
		if(_isAuto) {
			if(_buttonLabel != null) {
				_buttonLabel.Text = "Auto Off";
			}
			if(_loopCor != null) {
				StopCoroutine(_loopCor);
				_loopCor = null;
			}
		} else {
			if(_buttonLabel != null) {
				_buttonLabel.Text = "Auto On";
			}
		}
		// Both branches reach this point, so any running loop, including an _AutoOffLoop, is
		// stopped on every toggle; later MyFixedUpdate ticks start the loop for the new mode.
		if(_loopCor != null) {
			StopCoroutine(_loopCor);
			_loopCor = null;
		}
		_isAuto = !_isAuto;
	}

    public override void MyFixedUpdate() {
		if(_isPvp) {
			return;
		}

		if(_isAuto) {
			_autoCount++;
			// In Auto mode the counter is reset only after a search, so once it passes 5 the
			// checks run on every tick until the character has no attack target and is not
			// running.
			if(_autoCount > 5) {
				if(_attack.Target == null && !_charac.run.IsRunning) {
					FindNextTarget();
					_autoCount = 0;
				}
				
				if(_targetCharac != null && _lastTagetIdx != _targetCharac.privateIdx && _targetCharac.IsContain(Character.CharacType.Event)) {
					_lastTagetIdx = _targetCharac.privateIdx;
					if(_loopCor != null) {
						StopCoroutine(_loopCor);
					}
					_loopCor = StartCoroutine(_AutoOnLoop(_charac.myPos));
				}
			}
		} else {
			_autoCount++;
			if(_autoCount > 5) {
				_autoCount = 0;
				if(_loopCor == null) {
					// With Auto off, the follow loop starts at most every sixth tick and only when
					// no loop is running, so it restarts after _AutoOffLoop ends and clears
					// _loopCor.
					_loopCor = StartCoroutine(_AutoOffLoop());
				}
			}
		}
	}

	private void FindNextTarget() {
		// Any active boss is chosen before the nearest monster is considered.
		_targetCharac = GetActivingBoss();
		if(_targetCharac == null) {
			if(_charac == null || _charac.enemyDtr == null) {
				return;
			}

			List<Character> monList = _charac.enemyDtr.monList;

			float preDisPow = 99999.0f;
			Vector2 myPos = _charac.myPos;
			try {
				for(int i=0; i < monList.Count; i++) {
					if(monList[i] == null) {
						continue;
					}
					Vector2 monPos = monList[i].myPos;
					Vector2 v = monPos - myPos;
					v.y *= 2.0f;

					// Once 3 or more monsters are listed, event-type monsters are skipped.
					// Distance uses the same doubled y as the skills' range checks.
					if(monList.Count >= _maxMonCount && monList[i].IsContain(Character.CharacType.Event)) {
						continue;
					}

					float nextDisPow = v.x * v.x + v.y * v.y;
					if(nextDisPow < preDisPow) {
						_targetCharac = monList[i];
						preDisPow = nextDisPow;
                    }
				}
			} catch(System.Exception ex) {
				Exception e = ex;
				Debug.Log("AutoMove Error = " + e);
			}

			// A stone-type choice is dropped while the story zone cannot be joined, leaving no
			// target for this search.
			if(_targetCharac != null && _targetCharac.IsContain(Character.CharacType.Stone) && !EventManager.Instance.IsCanJoinStoryZone) {
				_targetCharac = null;
			}
		}

		ProccessServeralType();
	}

	private void ProccessServeralType() {
		if(_targetCharac == null) {
			return;
		}

		// In either branch the forced target is set only when the choice differs from the previous
		// one, so repeated searches on the same target leave the detector alone.
		if(_targetCharac.IsContainLeastOne(Character.CharacType.Boss | Character.CharacType.Central)) {
			if(_preTargetCharac == _targetCharac) {
				return;
            }

			_preTargetCharac = _targetCharac;
			_charac.enemyDtr.SetCompulsionTarget(_targetCharac, true);
		} else {
			if(_preTargetCharac == _targetCharac) {
				return;
			}

			_preTargetCharac = _targetCharac;
			_charac.enemyDtr.SetCompulsionTarget(_targetCharac, true);
		}
	}

	private void RunToTarget() {
		Vector2 v = _targetCharac.myPos - _charac.myPos;
		if(v.x > 100.0f) {
			v = _targetCharac.myPos - new Vector2(-174.5f, -12.5f);
		} else if(v.x < -100.0f) {
			v = _targetCharac.myPos - PlayManager.Instance.Main_2_Story_Pos;
		}

		float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		// Aims for a point half the attack range short of the target along the approach direction,
		// with the y offset halved to match the flattened distances.
		float range = _attack.AttackRange * 0.5f;
		float x = -MyMathManager.Cos(angle) * range;
		float y = -MyMathManager.Sin(angle) * range * 0.5f;
		Vector2 targetPos = _targetCharac.myPos + new Vector2(x, y);
		Location location = PlayManager.Instance.GetLocation(_targetCharac.myPos);
		_charac.run.TargetPos = PlayManager.Instance.GetCanMovePosition(location, targetPos, _charac.myPos, false);
		_charac.run.ResetNextTargetPos();
	}

	private IEnumerator _AutoOffLoop() {
		Character targetCharac = null;
		for(int i=0; i < CharacManager.Instance.characList.Count; i++) {
			if(CharacManager.Instance.characList[i].id == _followCharacId) {
				targetCharac = CharacManager.Instance.characList[i];
				break;
            }
        }
		if(targetCharac == null) {
			yield return null;
			_loopCor = null;
			yield break;
		}

		Vector3 preTargetPos = Vector3.zero;
		// Checks once a second. The character is sent somewhere only when the followed character's
		// run target differs from the last one seen.
		while(targetCharac.isActive) {
			yield return new WaitForSeconds(1.0f);

			Vector3 curTargetPos = targetCharac.run.TargetPos;
			if(curTargetPos != preTargetPos) {
				preTargetPos = curTargetPos;
				Location location = PlayManager.Instance.GetLocation(curTargetPos);
                // If the destination lies in another location, the character is first sent to the
                // matching transition point instead.
                if(location != _charac.run.MyLocation) {
					if(location == Location.storyZone) {
						_charac.run.TargetPos = PlayManager.Instance.Main_2_Story_Pos;
                    } else {
                        _charac.run.TargetPos = PlayManager.Instance.Story_2_Main_Pos;
                    }
                } else {
                    _charac.run.TargetPos = PlayManager.Instance.GetCanMovePosition(location, curTargetPos, _charac.myPos, true);
					_charac.run.ResetNextTargetPos();
                }
            }
        }
		yield return null;
		_loopCor = null;
    }

	private IEnumerator _AutoOnLoop(Vector2 myPos) {
		while(_targetCharac != null && !_targetCharac.hp.IsDie) {
			int monCount = 0;
			monCount = _charac.enemyDtr.monList.Count;
			// With too many monsters, the forced target is cleared and a new search runs, ending
			// this loop; the loop otherwise ends when the target dies or becomes null.
			if(monCount >= _maxMonCount) {
				if(_charac.GetComponent<EnemyDetector>().CompulsionTarget) {
					_charac.GetComponent<EnemyDetector>().SetCompulsionTarget(null, false);
				}
				FindNextTarget();
				yield break;
			}
			if(!_targetCharac.hp.isBoss) {
				Character charac;
				if((charac = GetActivingBoss()) != null) {
					_targetCharac = charac;
					ProccessServeralType();
					yield break;
				}
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	private Character GetActivingBoss() {
		for(int i=0; i < MonsterManager.Instance.allBossMonsterList.Count; i++) {
			if(MonsterManager.Instance.allBossMonsterList[i].isActive) {
				return MonsterManager.Instance.allBossMonsterList[i];
			}
		}

		return null;
	}
	#endregion

	#region Get&Set
	public void Set(int skillId, int followCharacId) {
		_followCharacId = followCharacId;
		BaseSet(skillId, null, 5);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_AutoMove"), new object[0] { }, new Srlz_SkillInform.ParamType[] { }, 0);
	}
	
	public override void UpdateSkillInformValue() {
		
	}
	#endregion
}
