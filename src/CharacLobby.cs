/*
 * Runs the character lobby stage: class tabs, a scrolling list of character icons for the selected
 * class, the equipped-weapon panel, a compose-chart overlay and a rank-up window. Init builds the
 * per-class id lists once and pre-creates pools of badge objects. Enter and TapClicked lead to
 * UpdateCharacs, which resets the draggable panel; the panel then calls UpdateList for each
 * visible row. UpdateList and UpdateIcon use GetBuyStatus to pick a plain icon, a "can buy" badge
 * or a lock cover, moving pooled objects between the two stacks and _curBuyStatusDic. A purchase
 * flows from TryBuyCharacter through the confirm window, Confirm and _BuyCharac, with the chosen
 * id shared in _tempCharacId.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// One compose-chart undo entry: FindMyPositionInChart pushes the tab and index being viewed, and
/// UndoFindPosition pops it to return there.
/// </summary>
public class ChartPosition {
	public int tapIdx;
	public int myIdx;

	public ChartPosition(int tapIdx_, int myIdx_) {
		tapIdx = tapIdx_;
		myIdx = myIdx_;
	}
}

public class CharacLobby : LobbyStage {
	public CharacWindow characWindow;

	/// <summary>
	/// Character ids grouped by class type, in the order each class first appears in
	/// characterInform. The array is indexed both by tab index and by classType.Value.
	/// </summary>
	List<int>[] _classIdList;

	/// <summary>
	/// Pools of badge objects, pre-built in Init (20 lock covers, 15 buy badges). A borrowed badge
	/// is reparented under an icon and pushed back when freed.
	/// </summary>
	Stack<GameObject> _iconLockCover;
	Stack<GameObject> _iconCanBuy;
	/// <summary>
	/// Maps a position in the current tab's list (not a character id) to the badge attached there.
	/// A name starting with "lock" marks a lock cover, which decides the pool it returns to.
	/// </summary>
	Dictionary<int, GameObject> _curBuyStatusDic;
	Stack<ChartPosition> _chartPosStack;

	int _stage;

	/// <summary>
	/// Tab where the last chart lookup landed; -1 means no lookup history is active.
	/// </summary>
	int currentFoundChartTapIdx = -1;

	/// <summary>
	/// Character being bought or shown in the rank-up window; _BuyCharac and UpdateIcons read it.
	/// </summary>
	MySecurityInt _tempCharacId;

	static CharacLobby _instance = null;
	
	public Action entered;
	/// <summary>
	/// Set by Enter so that the next tab selection fires `entered` once, after a delay.
	/// </summary>
	bool _isEntered;

	int _curTapIdx;

	public override void OnDestroy() {
		_instance = null;

		DestroyLink.Play(this);
	}

	/// <summary>
	/// Sets the singleton and the badge pools, hides the windows, and computes _classIdList once.
	/// Characters added later must go through AddedCharac or DeletedCharac.
	/// </summary>
	public override void Init() {
		_instance = this;
		_chartPosStack = new Stack<ChartPosition>();
		_curBuyStatusDic = new Dictionary<int, GameObject>();

		characWindow = LobbyManager.Instance.scene_Charac;
		characWindow.characRankUpInformWindow.gameObject.SetActive(false);
		characWindow.gameObject.SetActive(false);

		_tempCharacId = new MySecurityInt(0, MySecurity.MySecurityType.none);

		_iconLockCover = new Stack<GameObject>();
		GameObject lockCoverIconOrigin = Resources.Load("Lobby/Prefabs/lockCoverIcon") as GameObject;
		for (int i = 0; i < 20; i++) {
			GameObject go = GameObject.Instantiate(lockCoverIconOrigin) as GameObject;
			go.transform.parent = characWindow.udp2.transform;
			go.transform.localScale = Vector3.one;
			go.SetActive(false);
			_iconLockCover.Push(go);
		}
		_iconCanBuy = new Stack<GameObject>();
		GameObject iconCanBuyOrigin = Resources.Load("Lobby/Prefabs/iconCanBuy") as GameObject;
		for (int i = 0; i < 15; i++) {
			GameObject go = GameObject.Instantiate(iconCanBuyOrigin) as GameObject;
			go.transform.parent = characWindow.udp2.transform;
			go.transform.localScale = Vector3.one;
			go.SetActive(false);
			_iconCanBuy.Push(go);
		}

		_stage = 0;

		characWindow.composeChartWindow.gameObject.SetActive(false);

		DateTime curTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);//1970년 1월 1일은 목요일
		curTime = curTime.Add(new TimeSpan(0, 0, GameManager.Instance.CurTime));
		// Seconds from GameManager's clock are added to the Unix epoch and shifted nine hours
		// before being compared with each timetable's startTime.
		curTime = curTime.AddHours(9);
		// A character is listed if its id is below the hidden start index for its grade, or if it
		// is evolved (EvolveExp of at least 10) with an id below 400, or if a descend timetable
		// entry is active now. A timetable maps to a character as (stageId - stage type) / 10;
		// with stage type 3, stageId 1233 gives 1230 / 10 = 123. The time window is checked only
		// here, at Init.
		_classIdList = GameManager.Instance.characterInform
			.Where(ci => ci != null
				&& (ci.id < GameManager.Instance.GetCharacHiddenStartIdx(GameManager.Instance.GetCharacGrade(ci.id))
					|| ((ci.EvolveExp >= 10 && ci.id < 400)
						|| GameManager.Instance.descendTimeTableList
							.Where(dtt => (dtt.stageId - (int)GameManager.Instance.GetIngameStageType(dtt.stageId)) / 10 == ci.id
								&& dtt.startTime <= curTime
									&& curTime < dtt.startTime.AddHours(dtt.continueHour)).OrderBy(dtt => dtt.startTime).Any())))
			.GroupBy(ci => ci.classType.Value, ci => ci.id)
			.Select(g => g.ToList()).ToArray();
	}

	/// <summary>
	/// If the saved tab is not on, clicking it lets the tab handler refresh; otherwise the list is
	/// refreshed directly.
	/// </summary>
	public override void Enter() {
		characWindow.gameObject.SetActive(true);

		if (!characWindow.taps[_curTapIdx].value) {
			characWindow.taps[_curTapIdx].OnClick();
		} else {
			UpdateCharacs();
		}

		UpdateInform(_curTapIdx);

		_isEntered = true;
	}

	public override void Leave() {
		characWindow.gameObject.SetActive(false);
	}

	public override void Update() {

	}

	/// <summary>
	/// Every borrowed badge goes back to its pool and the map is cleared before the panel re-init.
	/// UpdateList keys badges by list position, so stale entries would point at the wrong rows.
	/// </summary>
	public void UpdateCharacs() {
		foreach (KeyValuePair<int, GameObject> kvp in _curBuyStatusDic) {
			if (String.Compare(kvp.Value.name, 0, "lock", 0, 4) == 0) {
				_iconLockCover.Push(kvp.Value);
			} else {
				_iconCanBuy.Push(kvp.Value);
			}
			kvp.Value.SetActive(false);
		}
		_curBuyStatusDic.Clear();

		characWindow.udp2.Init(_classIdList[_curTapIdx].Count, new UIDraggablePanel2.ChangeIndexDelegate(UpdateList), true);
	}

	/// <summary>
	/// classType indexes the equipped-weapon slots. With no weapon, id 499 is used for the picture,
	/// the level shows 0 and the frames use "none". Otherwise the slot's WeaponData is matched
	/// against PlayerData.weaponDatas to read its id, grade and level.
	/// </summary>
	void UpdateInform(int classType) {
		WeaponData curWeaponData = PlayerData.Instance.weaponEquipData.wds[classType];
		int weaponId = 0;
		int curLevel = 0;
		int myGrade = 0;
		if (curWeaponData == null) {
			weaponId = 499;
			characWindow.classInform.weaponBg.spriteName = "none";
			characWindow.classInform.gradeSprite.spriteName = "none";
		} else {
			foreach (WeaponData wd in PlayerData.Instance.weaponDatas) {
				if (wd == curWeaponData) {
					weaponId = wd.weaponId;
					myGrade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(weaponId);
					curLevel = wd.level;
					break;
				}
			}
			characWindow.classInform.weaponBg.spriteName = WeaponLobby.Instance.weaponBgPreName + myGrade;
			characWindow.classInform.gradeSprite.spriteName = "grade" + myGrade;
			characWindow.classInform.gradeSprite.MakePixelPerfect();
		}

		// The atlas arrives in a callback, so the sprite is set once it has loaded; the lambda
		// captures this call's weaponId.
		GameManager.Instance.GetWeaponAtlas(weaponId, (atlas) => {
			characWindow.classInform.weaponSprite.atlas = atlas;
			characWindow.classInform.weaponSprite.spriteName = weaponId.ToString();
			characWindow.classInform.weaponSprite.MakePixelPerfect();
		});
		characWindow.classInform.weaponLevelLabel.text = Localization.Get("@ItemLevel") + " " + curLevel;
		characWindow.classInform.weaponId = weaponId;
	}

	/// <summary>
	/// Returns 0 if the character is already evolved, 2 if it is locked, and 1 if it can be bought.
	/// Each chart row whose first element equals characId is a recipe. The outer index i is checked
	/// as a character that must be evolved, then each material from index 1 is checked. The first
	/// matching recipe decides; no recipe means 1.
	/// </summary>
	int GetBuyStatus(int characId) {
		if (GameManager.Instance.characterInform[characId].EvolveExp >= 10) {
			return 0;
		}
		int[][][] composeChart = ComposeChartManager.Instance.composeChart;
		for (int i = 0; i < composeChart.Length; i++) {
			for (int j = 0; j < composeChart[i].Length; j++) {
				if (composeChart[i][j] == null) {
					continue;
				}
				if (composeChart[i][j][0] == characId) {//찾음
					if (GameManager.Instance.characterInform[i].EvolveExp < 10) {
						return 2;
					}
					for (int materials = 1; materials < composeChart[i][j].Length; materials++) {
						int curMat = composeChart[i][j][materials];
						// 496, 497 and 498 also skip the element that follows them. For {123, 5,
						// 497, 7, 450}, only 5 is checked: 7 is skipped and 450 is ignored because
						// it is 400 or more.
						if (curMat == 496 || curMat == 497 || curMat == 498) {
							materials++;
							continue;
						}
						if (curMat >= 400 || curMat < 0) {
							continue;
						}
						if (GameManager.Instance.characterInform[curMat].EvolveExp < 10) {
							return 2;
						}
					}
					return 1;
				}
			}
		}
		return 1;
	}

	/// <summary>
	/// Callback from the confirm window. additionalVal carries the price index that TryBuyCharacter
	/// passed in.
	/// </summary>
	public void Confirm(RewardType priceType, int price, int additionalVal) {
		LobbyManager.Instance.StartCoroutine(_BuyCharac(additionalVal, priceType, price));
	}

	/// <summary>
	/// After the server call returns, closes the popups, shows the new-character info and refreshes
	/// icons from the bought character onward.
	/// </summary>
	IEnumerator _BuyCharac(int idx, RewardType priceType, int price) {
		yield return ConnectServer.Instance.WaitBuyCharacInCharacLobby(_tempCharacId.Value, priceType, price);
		LobbyManager.Instance.DeletePopupWindow = true;
		LobbyManager.Instance.LetsConfirmAll();

		CharacBookLobby.Instance.ShowCharacInform(_tempCharacId.Value, false, CharacBookLobby.CharacInformType.newCharac, 0, null);

		UpdateIcons();
	}

	/// <summary>
	/// isCanBuy, set by UpdateList or UpdateIcon, tells the info window whether to offer purchase.
	/// </summary>
	public void ClickedCharacIcon(BoolID boolId, CharacIconItem cii) {
		CharacBookLobby.Instance.ShowCharacInform(cii.characId, cii.isCanBuy, CharacBookLobby.CharacInformType.none, 0, null);
	}

	/// <summary>
	/// Handles both the on and off toggle events of a class tab. On: highlights the tab, refreshes
	/// the weapon panel, loads the class illustration and rebuilds the list.
	/// </summary>
	public void TapClicked(bool isOn, int id, Transform tf) {
		if (isOn) {
			tf.GetComponent<MyUIButtonAction>().OnPress(true);
			tf.GetComponentInChildren<UILabel>().color = new Color32(255, 215, 95, 255);

			UpdateInform(id);
			GameManager.Instance.UpdateMemory();
			AssetBundles.AssetBundleManager.LoadAsset<Texture2D>("LobbyNPC_" + id + "_N", (tex) => {
				characWindow.classIllerSprite.spriteMaterial.mainTexture = tex;
				characWindow.classIllerSprite.spriteSize.x = (float)characWindow.classIllerSprite.spriteMaterial.mainTexture.width;
				characWindow.classIllerSprite.spriteSize.y = (float)characWindow.classIllerSprite.spriteMaterial.mainTexture.height;
				characWindow.classIllerSprite.Awake();
				characWindow.classIllerSprite.GetComponent<SetRenderQueue>().enabled = false;
				characWindow.classIllerSprite.GetComponent<SetRenderQueue>().enabled = true;
			});
			// Per-class x offsets for the illustration; ids outside 0 to 7 keep the previous
			// position.
			switch(id) {
			case 0:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-522f, -406.5f, -0.01f);
				break;
			case 1:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-530f, -406.5f, -0.01f);
				break;
			case 2:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-586f, -406.5f, -0.01f);
				break;
			case 3:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-552f, -406.5f, -0.01f);
				break;
			case 4:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-581f, -406.5f, -0.01f);
				break;
			case 5:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-579f, -406.5f, -0.01f);
				break;
			case 6:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-555f, -406.5f, -0.01f);
				break;
			case 7:
				characWindow.classIllerSprite.transform.localPosition = new Vector3(-506.5f, -406.5f, -0.01f);
				break;
			default:
				break;
			}
			
			// Must be set before UpdateCharacs, which reads _curTapIdx to choose the list.
			_curTapIdx = id;
			UpdateCharacs();

			// Fires `entered` only for the first tab selection after Enter, half a second later.
			if (_isEntered) {
				_isEntered = false;
				if (entered != null) {
					LobbyManager.Instance.StartCoroutine(_InvokeEnter());
				}
			}
		} else {
			tf.GetComponent<MyUIButtonAction>().OnPress(false);
			tf.GetComponentInChildren<UILabel>().color = Color.white;
		}
	}

	IEnumerator _InvokeEnter() {
		yield return new WaitForSeconds(0.5f);
		entered();
	}

	/// <summary>
	/// Quadratic ease-out between sv and tv. A value of 0 gives sv, 1 gives tv, and 0.5 gives sv +
	/// 0.75 × (tv - sv).
	/// </summary>
	Vector3 easeOutQuad(float value, Vector3 sv, Vector3 tv) {
		return sv + (tv - sv) * (-value * (value - 2));
	}

	/// <summary>
	/// The undo button and indicator are visible only while there is chart history to undo.
	/// </summary>
	void UpdateChartPosStack() {
		if (_chartPosStack.Count > 0) {
			characWindow.composeChartWindow.undoButton.SetActive(true);
			characWindow.composeChartWindow.showingIcon.SetActive(true);
		} else {
			characWindow.composeChartWindow.undoButton.SetActive(false);
			characWindow.composeChartWindow.showingIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Switching to a grade tab other than the one a lookup landed on drops the undo history. "_P"
	/// is stripped before it is appended, so repeated on-events keep a single suffix: "tab_P"
	/// becomes "tab", then "tab_P" again.
	/// </summary>
	public void TapGrade(bool isOn, int id, Transform tf) {
		if (isOn && currentFoundChartTapIdx != -1 && id != currentFoundChartTapIdx) {
			currentFoundChartTapIdx = -1;
			_chartPosStack.Clear();
		}
		if (isOn) {
			foreach (UISprite sprite in tf.GetComponentsInChildren<UISprite>()) {
				sprite.spriteName = sprite.spriteName.Replace("_P", string.Empty) + "_P";
			}
			characWindow.composeChartWindow.TapGrade(id);
			UpdateChartPosStack();
			tf.GetComponentInChildren<UILabel>().transform.localPosition = Vector3.up * 139f;
		} else {
			foreach (UISprite sprite in tf.GetComponentsInChildren<UISprite>()) {
				sprite.spriteName = sprite.spriteName.Replace("_P", string.Empty);
			}
			tf.GetComponentInChildren<UILabel>().transform.localPosition = Vector3.up * 128f;
		}
	}

	/// <summary>
	/// A negative tapIdx means the item has no chart position, so nothing changes. Otherwise the
	/// result being viewed is pushed, so undo can come back, and the chart jumps to the item's own
	/// tab and id.
	/// </summary>
	public void FindMyPositionInChart(ComposeChartMatItem ccmi) {
		if (ccmi.tapIdx < 0) {
			return;
		}

		_chartPosStack.Push(new ChartPosition(ccmi.resultTapIdx, ccmi.resultIdx));
		currentFoundChartTapIdx = ccmi.tapIdx;
		characWindow.composeChartWindow.Find(new int[] { ccmi.tapIdx, ccmi.myId });
		UpdateChartPosStack();
	}

	/// <summary>
	/// The popped entry's tab becomes the current lookup tab; once the stack is empty it resets to
	/// -1.
	/// </summary>
	public void UndoFindPosition() {
		if (_chartPosStack.Count > 0) {
			ChartPosition cp = _chartPosStack.Pop();
			currentFoundChartTapIdx = cp.tapIdx;
			characWindow.composeChartWindow.UndoFindPosition(cp);
			UpdateChartPosStack();
		}
		if (_chartPosStack.Count == 0) {
			currentFoundChartTapIdx = -1;
		}
	}

	public bool isShowingComposeChart;

	public void ShowComposeChart() {
		UpdateChartPosStack();
		LobbyManager.Instance.StartCoroutine(_ShowComposeChart());
	}

	/// <summary>
	/// Waits one frame before showing the window; isShowingComposeChart turns true only then, not
	/// when ShowComposeChart returns.
	/// </summary>
	IEnumerator _ShowComposeChart() {
		yield return null;
		isShowingComposeChart = true;
		characWindow.composeChartWindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Closing the chart discards all lookup history.
	/// </summary>
	public void ShutDownComposeChart() {
		_chartPosStack.Clear();
		isShowingComposeChart = false;
		characWindow.composeChartWindow.gameObject.SetActive(false);
	}

	public int CurStage { get { return _stage; } }
	public static CharacLobby Instance { get { return _instance; } }

	/// <summary>
	/// Panel callback; idx is the position in the current tab's list, and out-of-range positions
	/// are ignored. Status 0 frees any badge. Status 1 ensures a buy badge at the corner (43, 43).
	/// Status 2 ensures a centred lock cover. A badge of the wrong kind is swapped through the
	/// pools; a badge of the right kind is left as is.
	/// </summary>
	public void UpdateList(UIListItem uli, int idx, bool isUpdateAll) {
		if (idx < 0 || idx >= _classIdList[_curTapIdx].Count) { return; }
		int index = _classIdList[_curTapIdx][idx];
		CharacIconItem cii = uli.Target.GetComponent<CharacIconItem>();
		cii.characId = index;
		cii.characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(index);
		cii.characIcon.spriteName = GameManager.Instance.s_CharacNames[index];
		cii.characIcon.MakePixelPerfect();

		string evoLv = CharacBookLobby.GetEvolveLevelString(GameManager.Instance.characterInform[index].EvolveExp);
		cii.rankIcon.spriteName = "grade_" + evoLv + "_s";
		cii.rankIcon.MakePixelPerfect();

		cii.nameLabel.text = GameManager.Instance.GetCharacName(index);
		cii.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(index);

		cii.transform.localScale = Vector3.one * 1.25f;

		int buyStatus = GetBuyStatus(index);
		GameObject tempObj = null;
		switch (buyStatus) {
		case 0:
			cii.characIcon.color = Color.white;
			cii.isCanBuy = true;
			if (_curBuyStatusDic.TryGetValue(idx, out tempObj)) {
				if (String.Compare(tempObj.name, 0, "lock", 0, 4) == 0) {
					_iconLockCover.Push(tempObj);
				} else {
					_iconCanBuy.Push(tempObj);
				}
				tempObj.SetActive(false);
				_curBuyStatusDic.Remove(idx);
			}
			break;
		case 1:
			cii.characIcon.color = new Color(0.2f, 0.2f, 0.2f);
			cii.isCanBuy = true;
			if (_curBuyStatusDic.TryGetValue(idx, out tempObj)) {
				if (String.Compare(tempObj.name, 0, "lock", 0, 4) == 0) {
					_iconLockCover.Push(tempObj);
					tempObj.SetActive(false);
					tempObj = _iconCanBuy.Pop();
					tempObj.transform.parent = cii.transform;
					tempObj.transform.localPosition = new Vector3(43f, 43f, 0f);
					tempObj.transform.localScale = Vector3.one;
					tempObj.SetActive(true);
					_curBuyStatusDic[idx] = tempObj;
				}
			} else {
				tempObj = _iconCanBuy.Pop();
				tempObj.transform.parent = cii.transform;
				tempObj.transform.localPosition = new Vector3(43f, 43f, 0f);
				tempObj.transform.localScale = Vector3.one;
				tempObj.SetActive(true);

				_curBuyStatusDic.Add(idx, tempObj);
			}
			break;
		case 2:
			cii.characIcon.color = new Color(0.2f, 0.2f, 0.2f);
			cii.isCanBuy = false;
			if (_curBuyStatusDic.TryGetValue(idx, out tempObj)) {
				if (String.Compare(tempObj.name, 0, "lock", 0, 4) != 0) {
					_iconCanBuy.Push(tempObj);
					tempObj.SetActive(false);
					tempObj = _iconLockCover.Pop();
					tempObj.transform.parent = cii.transform;
					tempObj.transform.localPosition = Vector3.zero;
					tempObj.transform.localScale = Vector3.one;
					tempObj.SetActive(true);
					_curBuyStatusDic[idx] = tempObj;
				}
			} else {
				tempObj = _iconLockCover.Pop();
				tempObj.transform.parent = cii.transform;
				tempObj.transform.localPosition = Vector3.zero;
				tempObj.transform.localScale = Vector3.one;
				tempObj.SetActive(true);

				_curBuyStatusDic.Add(idx, tempObj);
			}
			break;
		default:
			break;
		}

		// Overrides the 1.25 scale set above, so the item ends at 1.2 in x and y.
		cii.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
	}

	/// <summary>
	/// Finds _tempCharacId in the current tab and refreshes it and every entry after it. Does
	/// nothing if the character is in another tab.
	/// </summary>
	void UpdateIcons() {
		int idx = -1;
		for (int i = 0; i < _classIdList[_curTapIdx].Count; i++) {
			if (_classIdList[_curTapIdx][i] == _tempCharacId.Value) {
				idx = i;
				break;
			}
		}
		if (idx < 0) {
			return;
		}
		for (int i = idx; i < _classIdList[_curTapIdx].Count; i++) {
			UpdateIcon(_classIdList[_curTapIdx][i]);
		}
	}

	/// <summary>
	/// Only the first grid child showing characId is updated. The rank icon is shrunk to a quarter
	/// of its pixel-perfect size. The list position is found again because _curBuyStatusDic is
	/// keyed by position; the badge rules are the same as in UpdateList.
	/// </summary>
	void UpdateIcon(int characId) {
		foreach (Transform tf in characWindow.udp2.gridObj.transform) {
			CharacIconItem cii = tf.GetComponent<CharacIconItem>();
			if (cii != null && cii.characId == characId) {
				string evoLv = CharacBookLobby.GetEvolveLevelString(GameManager.Instance.characterInform[characId].EvolveExp);
				cii.rankIcon.spriteName = "grade_" + evoLv + "_s";
				cii.rankIcon.MakePixelPerfect();
				cii.rankIcon.localSize *= 0.25f;
				int idx = 0;
				for (int i = 0; i < _classIdList[_curTapIdx].Count; i++) {
					if (_classIdList[_curTapIdx][i] == characId) {
						idx = i;
						break;
					}
				}

				int buyStatus = GetBuyStatus(characId);
				GameObject tempObj = null;
				switch (buyStatus) {
				case 0:
					cii.characIcon.color = Color.white;
					cii.isCanBuy = true;
					if (_curBuyStatusDic.TryGetValue(idx, out tempObj)) {
						if (String.Compare(tempObj.name, 0, "lock", 0, 4) == 0) {
							_iconLockCover.Push(tempObj);
						} else {
							_iconCanBuy.Push(tempObj);
						}
						tempObj.SetActive(false);
						_curBuyStatusDic.Remove(idx);
					}
					break;
				case 1:
					cii.characIcon.color = new Color(0.2f, 0.2f, 0.2f);
					cii.isCanBuy = true;
					if (_curBuyStatusDic.TryGetValue(idx, out tempObj)) {
						if (String.Compare(tempObj.name, 0, "lock", 0, 4) == 0) {
							_iconLockCover.Push(tempObj);
							tempObj.SetActive(false);
							tempObj = _iconCanBuy.Pop();
							tempObj.transform.parent = cii.transform;
							tempObj.transform.localPosition = new Vector3(43f, 43f, 0f);
							tempObj.transform.localScale = Vector3.one;
							tempObj.SetActive(true);
							_curBuyStatusDic[idx] = tempObj;
						}
					} else {
						tempObj = _iconCanBuy.Pop();
						tempObj.transform.parent = cii.transform;
						tempObj.transform.localPosition = new Vector3(43f, 43f, 0f);
						tempObj.transform.localScale = Vector3.one;
						tempObj.SetActive(true);

						_curBuyStatusDic.Add(idx, tempObj);
					}
					break;
				case 2:
					cii.characIcon.color = new Color(0.2f, 0.2f, 0.2f);
					cii.isCanBuy = false;
					if (_curBuyStatusDic.TryGetValue(idx, out tempObj)) {
						if (String.Compare(tempObj.name, 0, "lock", 0, 4) != 0) {
							_iconCanBuy.Push(tempObj);
							tempObj.SetActive(false);
							tempObj = _iconLockCover.Pop();
							tempObj.transform.parent = cii.transform;
							tempObj.transform.localPosition = Vector3.zero;
							tempObj.transform.localScale = Vector3.one;
							tempObj.SetActive(true);
							_curBuyStatusDic[idx] = tempObj;
						}
					} else {
						tempObj = _iconLockCover.Pop();
						tempObj.transform.parent = cii.transform;
						tempObj.transform.localPosition = Vector3.zero;
						tempObj.transform.localScale = Vector3.one;
						tempObj.SetActive(true);

						_curBuyStatusDic.Add(idx, tempObj);
					}
					break;
				default:
					break;
				}

				break;
			}
		}
	}

	/// <summary>
	/// Null character info is ignored. A new id is appended to its class list and the visible tab
	/// is rebuilt; an id already present only refreshes icons.
	/// </summary>
	public void AddedCharac(int characId) {
		CharacterInform ci = GameManager.Instance.characterInform[characId];
		if (ci == null) {
			return;
		}
		if (!_classIdList[ci.classType.Value].Contains(characId)) {
			_classIdList[ci.classType.Value].Add(characId);
			UpdateCharacs();
		} else {
			UpdateIcons();
		}
	}

	/// <summary>
	/// Mirrors AddedCharac: removes the id and rebuilds, or only refreshes icons if it was not
	/// listed.
	/// </summary>
	public void DeletedCharac(int characId) {
		CharacterInform ci = GameManager.Instance.characterInform[characId];
		if (ci == null) {
			return;
		}

		if (_classIdList[ci.classType.Value].Contains(characId)) {
			_classIdList[ci.classType.Value].Remove(characId);
			UpdateCharacs();
		} else {
			UpdateIcons();
		}
	}

	/// <summary>
	/// Fills the rank-up window for characId and stores it in _tempCharacId. The previous rank
	/// sprite uses curLevel - 1.
	/// </summary>
	public void ShowCharacRankUp(int characId, int curLevel) {
		_tempCharacId.Value = characId;

		CharacRankUpInformWindow cwindow = characWindow.characRankUpInformWindow;

		cwindow.characNameLabel.text = string.Format(Localization.Get("@CharacRankUpText"), GameManager.Instance.GetCharacName(characId));
		cwindow.statusLabel.text = CharacBookLobby.GetEvolveLevelStatus(characId, curLevel);

		CharacterInform ci = GameManager.Instance.characterInform[characId];
		int myGrade = GameManager.Instance.GetCharacGrade(characId);

		cwindow.characAttributeSprite.spriteName = "attribute" + ci.attribute;
		cwindow.characAttributeSprite.MakePixelPerfect();

		cwindow.characAttributeSprite.transform.localScale = Vector3.one * 0.8f;

		cwindow.characBgSprite.spriteName = "bg_CharacCard" + ci.classType.Value;
		cwindow.lobbyCharacSprite.CharacName = GameManager.Instance.s_CharacNames[characId];
		// Moves the character sprite down by 0.75 of its height.
		cwindow.lobbyCharacSprite.transform.localPosition = Vector3.down * cwindow.lobbyCharacSprite.spriteSize.y * 0.5f * 1.5f;

		cwindow.curRankSprite.spriteName = "grade_" + CharacBookLobby.GetEvolveLevelStringWithLevel(curLevel);
		cwindow.preRankSprite.spriteName = "grade_" + CharacBookLobby.GetEvolveLevelStringWithLevel(curLevel - 1);

		// Card back index is (grade - 1) / 2 in integer division: grades 1 and 2 give 0, 3 and 4
		// give 1, and 5 gives 2.
		cwindow.cardBgSprite.spriteName = "card_Back" + ((myGrade - 1) / 2);
		cwindow.cardBgJewelSprite.spriteName = "cardJewel1";

		// The first myGrade grade markers are shown and the rest hidden; myGrade must not exceed
		// grades.Length.
		for (int i = 0; i < myGrade; i++) {
			cwindow.grades[i].SetActive(true);
		}
		for (int i = myGrade; i < cwindow.grades.Length; i++) {
			cwindow.grades[i].SetActive(false);
		}
		cwindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Closing the rank-up window shows the character info window again.
	/// </summary>
	public void ShutDownCharacRankUp() {
		characWindow.characRankUpInformWindow.gameObject.SetActive(false);
		CharacBookLobby.Instance.characInformWindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Evolved characters cannot be bought. The price index picks one entry, whose range encodes
	/// the currency: above 200,000,000 is powder minus that offset, so 200,000,050 costs 50 powder.
	/// Above 100,000,000 is jewel, so 100,000,300 costs 300 jewel. Anything else is gold at face
	/// value.
	/// </summary>
	public void TryBuyCharacter(int idx, int characId) {
		if (GameManager.Instance.characterInform[characId].EvolveExp >= 10) { return; }
		int price = GameManager.Instance.GetCharacBuyPrice(characId)[idx];
		if (price > 200000000) {
			LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskBuySomething"), GameManager.Instance.GetCharacName(characId)),
				RewardType.powder, price - 200000000, idx,
				Confirm);
		} else if (price > 100000000) {
			LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskBuySomething"), GameManager.Instance.GetCharacName(characId)),
				RewardType.jewel, price - 100000000, idx,
				Confirm);
		} else {
			LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskBuySomething"), GameManager.Instance.GetCharacName(characId)),
				RewardType.gold, price, idx,
				Confirm);
		}
		// Stored when the window opens, before the player confirms, so Confirm and _BuyCharac know
		// which character to buy.
		_tempCharacId.Value = characId;
	}
}
