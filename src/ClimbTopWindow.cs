/*
 * Runs the climb ranking screen with three tabs, where 0 lists ranks around the player, 1 the top
 * ranks and 2 search results, and _tappedIdx picks both the list and the matching scroll panel.
 * SetInform shows the chosen list, or asks the server through GetRankData when that list is empty.
 * SuccessGetRanks merges the reply into the list, rebuilds the panel with Init and restores the
 * scroll position in _FindPosition. Stopping a panel at either end calls ReachEndRank, which pages
 * in ten more ranks above or below, while _isConnecting blocks further requests. Update also shows
 * the countdown to the weekly reset and reloads the data when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ClimbTopWindow : MonoBehaviour
{
	public GameObject[] searchObjs;
	public GameObject[] noSearchObjs;
	public GameObject noRankedInformObj;
	public GameObject noSearchResultObj;
	public UILabel titleLabel;
	public UILabel restTimeLabel;
	public UILabel needHeartLabel;
	public ClimbUserInfoWindow climbUserInfoWindow;
	public RankRewardsWindow rankRewardWindow;
	public ClimbTopRuleWindow ruleWindow;
	public UIDraggablePanel2[] udp2;
	public UIGrid grid;
	public TopRankItem myRankItem;
	public MyClimbTopRankItem myInformItem;
	public GameObject[] scroll;
	/// <summary>
	/// Search results for tab 2; filled by SuccessGetRanks and emptied by CantFindTargetInform and
	/// ClearRankData.
	/// </summary>
	public List<RankInform> climbRankSearchList;
	/// <summary>
	/// The list shown by the current tab. It is a reference to one of the three lists, not a copy,
	/// so adding to the chosen list changes what Init and UpdateWii read.
	/// </summary>
	List<RankInform> rankList;
	/// <summary>
	/// Current tab, 0 to 2; it also indexes udp2 and scroll.
	/// </summary>
	int _tappedIdx;
	bool _isStarted;
	/// <summary>
	/// Frames left until Update recomputes the countdown.
	/// </summary>
	int _updateCount;
	bool _isResetRankData;
	/// <summary>
	/// True from a rank request until 1.5 seconds after its reply is laid out, or until the window
	/// is disabled; ReachEndRank does nothing while it is set.
	/// </summary>
	bool _isConnecting;

	/// <summary>
	/// Heart cost shown in needHeartLabel and passed on when the game starts.
	/// </summary>
	int _needHeart = 20;

	protected void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	void Awake()
	{
		climbRankSearchList = new List<RankInform>();
		// Every panel reports when it stops moving, so paging works on whichever tab is active.
		for (int i = 0;i < udp2.Length;i++)
		{
			udp2[i].onStoppedMoving += ReachEndRank;
		}
		
		climbUserInfoWindow.gameObject.SetActive(false);
		rankRewardWindow.gameObject.SetActive(false);
		ruleWindow.gameObject.SetActive(false);
	}

	void Start()
	{
		_isStarted = true;
	}

	void OnEnable()
	{
		SetInform();
		needHeartLabel.text = _needHeart.ToString();
	}

	void Update()
	{
		// The counter starts at 0, so the first frame computes at once; after that it runs from 10
		// down past 0, giving a recompute about every 11 frames.
		_updateCount--;
		
		if (_updateCount < 0)
		{
			_updateCount = 10;
			
			DateTime nowDt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			nowDt = nowDt.Add(new TimeSpan(0, 0, GameManager.Instance.CurTime));
			nowDt = nowDt.AddHours(9f); // 대한민국 시간으로 변경
			
			int weekVal = (int)nowDt.DayOfWeek;
			// Days to the next Monday, with Sunday as 0: Sunday gives 1, Saturday 2 and Monday 7,
			// so the target is always a later day at 05:00.
			int nextWeek = ((7 - weekVal) % 7) + 1;
			
			DateTime endWeek = new DateTime(nowDt.Year, nowDt.Month, nowDt.Day, 5, 0, 0);
			endWeek = endWeek.AddDays(nextWeek);
			
			TimeSpan result = endWeek - nowDt;
			// On Monday before 05:00 the target is a week plus a few hours away; at 03:00 the span
			// is 7 days 2 hours, and dropping a week leaves 2 hours.
			if (result.Days >= 7)
			{
				result = endWeek - nowDt.AddDays(7d);
			}

			restTimeLabel.text = result.ToString();
			
			// The countdown has reached zero, for example at exactly Monday 05:00, where the span
			// works out to 7 days and the week is dropped.
			if (result.Ticks <= 10)
			{
				StartCoroutine(_ResetRankDatas());
			}
		}
	}

	protected void OnDisable()
	{
		// Cleared here because a _FindPosition coroutine stopped by deactivating the object would
		// never reach its own reset.
		_isConnecting = false;
		for (int i = 0;i < udp2.Length;i++)
		{
			udp2[i].RemoveAll(false);
		}
	}

	IEnumerator _ResetRankDatas()
	{
		// The flag is not cleared in this class, so the reset runs at most once per instance; the
		// two-second wait comes before the lists are emptied and reloaded.
		if (_isResetRankData)
		{
			yield break;
		}

		_isResetRankData = true;
		yield return new WaitForSeconds(2f);

		// With the lists empty, SetInform requests fresh ranks instead of showing old ones.
		ClearRankData();
		climbUserInfoWindow.ShutDownUserInform();

		SetInform();
	}

	public void ClearRankData()
	{
		PlayerData.Instance.climbRankMyList.Clear();
		PlayerData.Instance.climbRankTopList.Clear();

		if (climbRankSearchList != null)
		{
			climbRankSearchList.Clear();
		}
	}

	public void CantFindTargetInform()
	{
		// The search tab is rebuilt empty and the no-result marker is shown.
		climbRankSearchList.Clear();
		Init(true);
		noSearchResultObj.SetActive(true);
	}

	public void FindUserAndOpenInform(string targetName)
	{
		// Looks through the rows currently built in the active tab's grid and opens the first
		// whose name matches by CompareTo; nothing happens when no row carries that name.
		foreach (Transform child in udp2[_tappedIdx].gridObj.transform)
		{
			TopRankItem tri = child.GetComponent<TopRankItem>();
			
			if (tri.climbInform != null && tri.climbInform.name.CompareTo(targetName) == 0)
			{
				OnShowClimbUserInfo(tri);
				break;
			}
		}
	}

	public void OnShowRankRewardWindow()
	{
		rankRewardWindow.gameObject.SetActive(true);
	}

	public void OnShowRuleWindow()
	{
		ruleWindow.gameObject.SetActive(true);
	}

	public void OnShowClimbUserInfo(TopRankItem topRankItem)
	{
		// Tapping the row whose info is already open closes it; any other row replaces the open
		// info.
		if (topRankItem.IsShowing)
		{
			climbUserInfoWindow.ShutDownUserInform();
		}
		else
		{
			climbUserInfoWindow.ShowClimbUserInform(topRankItem);
		}
	}

	public void OnTapRank(bool isOn, int id, Transform tf)
	{
		// On selection the tab's widgets move three depth steps up, the label gets the light
		// gradient and rises to y 49, and the sprite gets the "_P" suffix; the off branch reverses
		// each step.
		if (isOn)
		{
			UIWidget[] uws = tf.GetComponentsInChildren<UIWidget>();
			
			for (int i = 0;i < uws.Length;i++)
			{
				uws[i].depth = uws[i].depth + 3;
			}
			
			UILabel nameLabel = tf.GetComponentInChildren<UILabel>();
			
			nameLabel.gradientTop = new Color32(255, 254, 251, 255);
			nameLabel.gradientBottom = new Color32(227, 187, 100, 255);
			nameLabel.transform.localPosition = (Vector3.up * 49f);
			
			UISprite sp = tf.GetComponentInChildren<UISprite>();
			
			// Removing "_P" first keeps the suffix single if the tab is turned on twice.
			sp.spriteName = sp.spriteName.Replace("_P", string.Empty) + "_P";
			
			// Set before SetInform so that it picks the list of the new tab.
			_tappedIdx = id;
			
			SetInform();
			scroll[id].gameObject.SetActive(true);
			
			// Only tab 2 shows the search controls; the other tabs show the non-search objects.
			if (id != 2)
			{
				foreach (GameObject go in searchObjs)
				{
					go.SetActive(false);
				}
				
				foreach (GameObject go in noSearchObjs)
				{
					go.SetActive(true);
				}
			}
			else
			{
				foreach (GameObject go in searchObjs)
				{
					go.SetActive(true);
				}
				
				foreach (GameObject go in noSearchObjs)
				{
					go.SetActive(false);
				}
			}
		}
		else
		{
			UIWidget[] uws = tf.GetComponentsInChildren<UIWidget>();
			
			for (int i = 0;i < uws.Length;i++)
			{
				uws[i].depth = uws[i].depth - 3;
			}	
			
			UILabel nameLabel = tf.GetComponentInChildren<UILabel>();
			
			nameLabel.gradientTop = new Color32(204, 182, 154, 255);
			nameLabel.gradientBottom = new Color32(145, 130, 110, 255);
			nameLabel.transform.localPosition = (Vector3.up * 39f);
			
			UISprite sp = tf.GetComponentInChildren<UISprite>();
			
			sp.spriteName = sp.spriteName.Replace("_P", string.Empty);
			
			scroll[id].gameObject.SetActive(false);
		}
	}

	public void SetInform()
	{
		// On first activation OnEnable runs before Start, so the SetInform call from OnEnable
		// returns here without doing anything.
		if (!_isStarted)
		{
			return;
		}
		
		titleLabel.text = LobbyManager.Instance.scene_SelectChallenge.climbTopNameLabel.text;

		noSearchResultObj.SetActive(false);
		noRankedInformObj.SetActive(false);
		
		// Any index outside 0 to 2 keeps the previous list.
		switch (_tappedIdx)
		{
		case 0: rankList = PlayerData.Instance.climbRankMyList; break;
		case 1: rankList = PlayerData.Instance.climbRankTopList; break;
		case 2: rankList = climbRankSearchList; break;
		default: break;
		}
		
		if (rankList.Count <= 0)
		{
			switch (_tappedIdx)
			{
			case 0:
			{
				// An unranked player has nothing around them to fetch, so the empty list and the
				// no-rank marker are shown. Otherwise the server gets a min and max of -1, with
				// the player's own data included.
				if (PlayerData.Instance.myClimbRankData.rank <= 0)
				{
					Init(false);
					noRankedInformObj.SetActive(true);
				}
				else
				{
					GetRankData(false, -1, -1, true);
				}
				
				break;
			}
			case 1:
			{
				// The top tab starts with ranks 1 to 6.
				GetRankData(false, 1, 6, false);
				break;
			}
			case 2:
			{
				// Search results come only from a search, so nothing is requested here.
				if (climbRankSearchList.Count <= 0)
				{
					noSearchResultObj.SetActive(true);
				}

				Init(false);
				break;
			}
			default:
				break;
			}
		}
		else
		{
			Init(false);
		}

		MainLobby.Instance.UpdateExpRank(PlayerData.Instance.userLevelData.curLevel, myRankItem.rankIcon, myRankItem.tierIcon, null, 0.7f);
	}

	/// <summary>
	/// Pages in ten more ranks when a panel stops at its top or bottom edge.
	/// </summary>
	void ReachEndRank()
	{
		if (_isConnecting || rankList.Count <= 0)
		{
			return;
		}

		UIDraggablePanel2 udp2 = null;
		for (int i = 0;i < this.udp2.Length;i++)
		{
			if (this.udp2[i].gameObject.activeInHierarchy == true)
			{
				udp2 = this.udp2[i];
				break;
			}
		}

		if (udp2 == null)
		{
			return;
		}

		float cellHeight = udp2.CellHeight;
		// Scrollable range is rows times cell height minus view height. With 25 items, one per
		// line, cells of 100 and a view of 600, it is 2500 - 600 = 1900, so a stop between 10 and
		// 1890 counts as mid-list and does nothing.
		int rankCount = Mathf.CeilToInt((float)udp2.ItemCount / (float)udp2.LineCount);
		float viewHeight = udp2.panel.GetViewSize().y;
		float maxHeight = rankCount * cellHeight - viewHeight;

		Transform tf = udp2.transform;
		float height = tf.localPosition.y;

		if (height > 10f && height < maxHeight - 10f)
		{
			return;
		}

		bool isUpRank = (height < 10f);

		if (isUpRank)
		{
			if (rankList.Count > 0)
			{
				// The list already starts at rank 1.
				if (rankList[0].rank <= 1)
				{
					return;
				}

				// Requests the ten ranks just above the first row: a first rank of 25 gives 15 to
				// 24, and a first rank of 5 gives 1 to 4 after clamping.
				int _minRank = rankList[0].rank - 10;
				int _maxRank = rankList[0].rank - 1;
				
				if (_minRank < 1)
				{
					_minRank = 1;
				}

				GetRankData(true, _minRank, _maxRank, false);
			}
		}
		else
		{
			// Requests the ten ranks after the last row, such as 41 to 50 after rank 40, unless
			// that start is already at or past the user count.
			int _minRank = rankList[rankList.Count - 1].rank + 1;
			int _maxRank = _minRank + 9;

			if (_minRank >= PlayerData.Instance.myClimbRankData.totalUser)
			{
				return;
			}

			GetRankData(false, _minRank, _maxRank, false);
		}
	}

	/// <summary>
	/// Sets _isConnecting before the request so further edge stops don't send another;
	/// _FindPosition or OnDisable clears it.
	/// </summary>
	void GetRankData(bool isUping, int min, int max, bool isIncludeMyData)
	{
		_isConnecting = true;
		ConnectServer.Instance.WaitGetRanks(isUping, min, max, isIncludeMyData);
	}	

	public void SuccessGetRanks(bool isStartFirst, bool isGetMyData, bool isUping, int min, int max, ClimbRankData myClimbRankData, int[] score, ClimbSpecData[] climbInform)
	{
		// rankList is switched to the current tab's list only while the reply is merged, then set
		// back to the reference it held before.
		List<RankInform> backUp = rankList;

		switch (_tappedIdx)
		{
		case 0: rankList = PlayerData.Instance.climbRankMyList; break;
		case 1: rankList = PlayerData.Instance.climbRankTopList; break;
		case 2:
		{
			rankList = climbRankSearchList;
			noSearchResultObj.SetActive(false);
			break;
		}
		default: break;
		}

		if (isUping)
		{
			// Walks the reply backwards and inserts each entry at the front so rows end up
			// ascending: with min 15 and ten scores, 24 goes in first and 15 last, ahead of the
			// old first row. Entry i gets rank min + i, so score and climbInform must match index
			// for index.
			for (int i = score.Length - 1;i >= 0;i--)
			{
				int rank = min + i;
				
				rankList.Insert(0, new RankInform(rank, score[i], climbInform[i]));
			}
		}
		else
		{
			for (int i = 0;i < score.Length;i++)
			{
				int rank = min + i;

				rankList.Add(new RankInform(rank, score[i], climbInform[i]));
			}
		}

		rankList = backUp;

		// The panel offset before the rebuild tells _FindPosition where the view was.
		float preHeight = udp2[_tappedIdx].transform.localPosition.y;
		Init(isStartFirst);
		StartCoroutine(_FindPosition(isUping, preHeight));
	}	

	IEnumerator _FindPosition(bool isUpping, float preHeight)
	{
		// Waits two frames after Init before moving the panel.
		yield return null;
		yield return null;
		
		if (isUpping)
		{
			// Index of the row that was at the top: an offset of 250 with cells of 100 gives row
			// 2.
			int idx = (int)(preHeight / udp2[_tappedIdx].CellHeight);
			udp2[_tappedIdx].SetIndexHeadtoTail(idx, true);
			
			// After an upward load, the clip offset, the panel position and every row are shifted
			// by nine cell heights, which is 900 with cells of 100.
			float intervalHeight = udp2[_tappedIdx].CellHeight * 9;
			
			udp2[_tappedIdx].GetComponent<UIPanel>().clipOffset = Vector2.up * -intervalHeight;
			udp2[_tappedIdx].GetComponent<UIPanel>().transform.localPosition = Vector3.up * intervalHeight;
			
			foreach (Transform tf in udp2[_tappedIdx].gridObj.transform)
			{
				tf.localPosition -= Vector3.up * intervalHeight;
			}
		}
		else
		{
			int idx = (int)(preHeight / udp2[_tappedIdx].CellHeight);
			udp2[_tappedIdx].SetIndexHeadtoTail(idx, true);
		}
		
		// Paging stays blocked for another 1.5 seconds after the move.
		yield return new WaitForSeconds(1.5f);
		
		_isConnecting = false;
	}

	public void Init(bool isStartFirst)
	{
		ClimbRankData climbRankData = PlayerData.Instance.myClimbRankData;
		
		int level = PlayerData.Instance.userLevelData.curLevel;
		
		int rank = PlayerData.Instance.GetLevelRank(level);
		int tier = PlayerData.Instance.GetLevelTier(level);
		
		// Rebuilds the active tab's panel with one row per list entry; UpdateWii fills each row.
		udp2[_tappedIdx].Init(rankList.Count, UpdateWii, isStartFirst);
		
		// 랭킹 등수 처리
		{
			// For an unranked player, the rank shows as no-rank and myRank is set to the user
			// count; the marker appears only on tab 0.
			if (climbRankData.rank < 1)
			{
				myRankItem.myRank = climbRankData.totalUser;
				myRankItem.rankLabel.text = Localization.Get("@NoRanked");
				
				if (_tappedIdx == 0)
				{
					noRankedInformObj.SetActive(true);
				}
			}
			else
			{
				myRankItem.myRank = climbRankData.rank;
				myRankItem.rankLabel.text = climbRankData.rank.ToString();
			}
		}
		
		myRankItem.nameLabel.text = PlayerData.Instance.myName;
		// Floors cleared is lastWave minus 1, kept at 0 or more: a lastWave of 12 shows 11 and a
		// lastWave of 0 shows 0. The [ff0000] and [-] tags color the floor text red.
		int cnt =  climbRankData.climbScoreInform.lastWave -1 >= 0 ? climbRankData.climbScoreInform.lastWave -1 : 0;
		myRankItem.timePlusBonusScoreLabel.text = string.Format("[ff0000]{0}[-]  {1}", string.Format(Localization.Get("@SomeFloor"), cnt),
		                                                        string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(climbRankData.climbScoreInform.timeScore + climbRankData.climbScoreInform.totalBonusScore)));
		
		
		myInformItem.expRankLabel.text = LobbyManager.Instance.GetRankName(rank) + " " + tier;
		myInformItem.rankIcon.spriteName = rank.ToString();
		
		if (climbRankData.rank < 1)
		{
			myInformItem.rankLabel.text = Localization.Get("@NoRanked");
		}
		else
		{
			ClimbTopLobby.Instance.SetRankString(myInformItem.rankLabel, climbRankData.rank, climbRankData.totalUser, true);
		}
		myInformItem.waveLabel.text = string.Format(Localization.Get("@SomeFloor"), climbRankData.climbScoreInform.lastWave -1 >= 0 ? climbRankData.climbScoreInform.lastWave -1 : 0);
		myInformItem.timeScoreLabel.text = string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(climbRankData.climbScoreInform.timeScore));
		myInformItem.bonusScoreLabel.text = string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(climbRankData.climbScoreInform.totalBonusScore));
		myInformItem.totalScoreLabel.text = string.Format(Localization.Get("@SomeScore"), LobbyManager.Instance.Number2DotNumberStr(climbRankData.climbScoreInform.timeScore + climbRankData.climbScoreInform.totalBonusScore));
	}

	/// <summary>
	/// Row callback from the panel; indexes outside rankList are ignored.
	/// </summary>
	void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
	{
		if (idx < 0 || idx >= rankList.Count)
		{
			return;
		}
		
		TopRankItem tri = uli.Target.GetComponent<TopRankItem>();
		
		tri.myRank = rankList[idx].rank;
		tri.climbInform = rankList[idx].climbInform;
		tri.rankLabel.text = string.Format(Localization.Get("@SomeRanking"), rankList[idx].rank);
		UpdateRankBg(rankList[idx].rank, tri.rankBg);
		tri.nameLabel.text = rankList[idx].climbInform.name;
		tri.waveLabel.text = string.Format(Localization.Get("@SomeFloor"), rankList[idx].climbInform.climbScoreInform.lastWave - 1);
		
		tri.timePlusBonusScoreLabel.text = LobbyManager.Instance.Number2DotNumberStr(rankList[idx].timePlusBonusScore);
		tri.IsShowing = tri.IsShowing;
		tri.myResultScore = rankList[idx].timePlusBonusScore;
		tri.myLevel = rankList[idx].climbInform.level;
		
		MainLobby.Instance.UpdateExpRank(rankList[idx].climbInform.level, tri.rankIcon, tri.tierIcon, null, 1f);
	}

	void UpdateRankBg(int rank, UISprite us)
	{
		// Background by rank and by percent of all users. With 1000 users, rank 2 is 0.2%, not
		// above 1, so it falls to the bg_Rank1 rule; rank 50 is 5% and gets bg_Rank2, and rank 51
		// gets "none". The rank 2 and rank 3 cases give those ranks bg_Rank1 and bg_Rank2 in small
		// pools, such as rank 3 of 40 users at 7.5%.
		float rankPercent = (float)rank / (float)PlayerData.Instance.myClimbRankData.totalUser * 100f;

		if (rank == 1)
		{
			us.spriteName = "bg_Rank" + 0;
		}
		else if (rank == 2 && rankPercent > 1f)
		{
			us.spriteName = "bg_Rank" + 1;
		}
		else if (rank == 3 && rankPercent > 5f)
		{
			us.spriteName = "bg_Rank" + 2;
		}
		else if (rankPercent <= 0.1f)
		{
			us.spriteName = "bg_Rank" + 0;
		}
		else if (rankPercent <= 1f)
		{
			us.spriteName = "bg_Rank" + 1;
		}
		else if (rankPercent <= 5f)
		{
			us.spriteName = "bg_Rank" + 2;
		}
		else
		{
			us.spriteName = "none";
		}

		us.MakePixelPerfect();
	}

	public int TappedIdx
	{
		get
		{
			return _tappedIdx;
		}
	}

	public void OnPressShowMyBaseScore(Transform tf)
	{
		ShowBaseScore(tf, PlayerData.Instance.myClimbRankData.climbScoreInform.lastFlowTime, PlayerData.Instance.myClimbRankData.climbScoreInform.seconds, PlayerData.Instance.myClimbRankData.climbScoreInform.totalSkipTime);
	}

	public void OnPressShowMyBonusScore(Transform tf)
	{
		ShowBonusScore(tf, PlayerData.Instance.myClimbRankData.climbScoreInform);
	}

	public void OnReleaseShowInform()
	{
		StageInformLobby.Instance.ReleaseShowInform();
	}

	/// <summary>
	/// Builds the three time lines of the tooltip; ClimbUserInfoWindow calls it with other players'
	/// values.
	/// </summary>
	public void ShowBaseScore(Transform tf, int lastFlowTime, int secs, int totalSkipSecs)
	{
		string maxLifeTimeStr = string.Format(Localization.Get("@LastFlowTimeScoreDesc"), LobbyManager.Instance.SecondsToTimeStr(lastFlowTime));
		string seconsStr = string.Format(Localization.Get("@TimeScoreDesc"), LobbyManager.Instance.SecondsToTimeStr(secs));
		string skipTimeStr = string.Format(Localization.Get("@SkipScoreDesc"), LobbyManager.Instance.SecondsToTimeStr(totalSkipSecs));
		
		StageInformLobby.Instance.PressShowInform(tf.position, Localization.Get("@TimeScore"), maxLifeTimeStr + "\n" + seconsStr + "\n" + skipTimeStr, 500f, null);
	}

	public void ShowBonusScore(Transform tf, ClimbScoreInform climbScoreInform)
	{
		string abilBonusStr = string.Empty;
		if (climbScoreInform.abilBonus > 0)
		{
			// Each value is scaled by 0.01 before formatting, so 1500 shows as 15; the ability
			// line stays empty when abilBonus is 0 or less.
			abilBonusStr = string.Format(Localization.Get("@BonusScoreAbilityDesc"), climbScoreInform.abilBonus * 0.01f);
		}

		string bonusScoreInform = string.Format(Localization.Get("@BonusScoreDesc"),
		                                        climbScoreInform.compose * 0.01f,
		                                        climbScoreInform.kill * 0.01f,
		                                        climbScoreInform.destroyStone * 0.01f,
		                                        climbScoreInform.quest * 0.01f,
		                                        abilBonusStr,
		                                        climbScoreInform.rankBonus * 0.01f);
		
		StageInformLobby.Instance.PressShowInform(tf.position, Localization.Get("@BonusScore"), bonusScoreInform, 500f, null);
	}

	public void GameStart()
	{
		int weekVal = LobbyManager.Instance.scene_SelectChallenge.WeekVal;
		// Starts the run for the current WeekVal with _needHeart as the heart cost.
		MainLobby.Instance.GameStart(new MySecurityInt(weekVal, MySecurity.MySecurityType.none), new MySecurityInt(0, MySecurity.MySecurityType.none), false, new MySecurityInt(_needHeart, MySecurity.MySecurityType.none), null);
	}
}
