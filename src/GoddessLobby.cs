/*
 * Lobby stage for the goddess screen, plus hard-coded tables for goddess quests, experience and
 * rune conversion. Init stores the instance and hides the window taken from LobbyManager. Enter
 * shows the window. If PlayerData has no goddess data yet, Enter waits for the server call before
 * SuccessGetGoddessInform fills the window; otherwise it fills it at once. The other methods are
 * switch tables and localization lookups keyed by goddess id and level. GetRuneExpForGoddess
 * combines rune level, rune attribute and goddess attribute into an experience value.
 */
using UnityEngine;

public class GoddessLobby : LobbyStage
{
	private static GoddessLobby _instance = null;
	
	public GoddessWindow goddessWindow;

	/// <summary>
	/// Read and written only through CurGoddessAttribute in this class.
	/// </summary>
	private int _curGoddessAtt = 0;

	public static GoddessLobby Instance
	{
		get
		{
			return _instance;
		}
	}

	public int CurGoddessAttribute
	{
		get
		{
			return _curGoddessAtt;
		}
		set
		{
			_curGoddessAtt = value;
		}
	}

	public override void OnDestroy()
	{
		_instance = null;
		DestroyLink.Play(this);
	}

	public override void Init()
	{
		_instance = this;
		goddessWindow = LobbyManager.Instance.scene_Goddess;
		goddessWindow.gameObject.SetActive(false);
	}

	public override void Enter()
	{
		goddessWindow.gameObject.SetActive(true);
		Debug.Log(PlayerData.Instance.goddessDatas);
		// The server request is made only while goddessDatas is null. The callback ignores its
		// json argument and just refreshes the window once the wait completes.
		if (PlayerData.Instance.goddessDatas == null)
		{
			ConnectServer.Instance.WaitGetGoddessInform((json) =>
			{
				SuccessGetGoddessInform();
			}
			);
		}
		else
			SuccessGetGoddessInform();
	}

	public override void Leave()
	{
		goddessWindow.gameObject.SetActive(false);
	}

	public override void Update()
	{
	}
	
	public void SuccessGetGoddessInform()
	{
		// Only the missing items are created. For example, needing 6 with 4 existing creates 2.
		// When more items exist than are needed, none are removed here.
		int needCount = goddessWindow.GetShowGoddessCount();
		Debug.Log("NeedCount = " + needCount);
		if(goddessWindow.showGoddessItems.Count < needCount)
		{
			goddessWindow.MakeShowGoddessItem(needCount - goddessWindow.showGoddessItems.Count);
		}
		goddessWindow.UpdateGoddessItems();
	}

	/// <summary>
	/// Two-level lookup by goddess id and then level. Levels other than 1–4 fall to that goddess's
	/// default row, and ids outside 1–10 return a two-entry array. Each call builds a new array, so
	/// a caller can change it without affecting later calls.
	/// </summary>
	public int[] GetNeedQuestMats(int goddessId, int level)
	{
		switch(goddessId)
		{
			case 1:
				switch(level)
				{
					case 1: return new int[]{101006, 30,	102000, 20,	102007, 15,	103000, 10,	113004, 30};
					case 2: return new int[]{104000, 10,	105001, 5,	114004, 10,	115002, 5,	1118, 1,	5000, 100000};
					case 3: return new int[]{104007, 25,	105000,	10,	115004, 10,	1129, 1,	1215, 1,	110000, 5};
					case 4: return new int[]{106000, 10,	115004,	20,	1200, 1,	1225, 1,	1202, 1,	110000, 10};
					default: return new int[]{100000, 2,	5002, 100,	110000, 10};
				}
			case 2:
				switch(level)
				{
					case 1: return new int[]{101001, 25,	102001, 20,	103001, 15,	104001, 10,	114000, 5	};
					case 2: return new int[]{102007, 25,	104001, 15,	115002, 5,	5000, 100000,5006, 3000,5005, 500,};
					case 3: return new int[]{102005, 25,	104003, 20,	105001, 10,	115002, 12,	5000, 120000,110000, 5};
					case 4: return new int[]{106001, 10,	115002, 20,	5000, 300000,5006, 10000,1204, 1,	110000, 10};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 3:
				switch(level)
				{
					case 1: return new int[]{101002, 25,	102002, 15,	103002, 10,	104002, 5,	113003, 40	};
					case 2: return new int[]{102001, 30,	104005, 15,	113001, 10,	113003, 30,	114003, 25,	5006, 3000	};
					case 3: return new int[]{104002, 25,	105002, 10,	105007, 5,	114003, 30,	115000, 5,	110000, 5	};
					case 4: return new int[]{103007, 25,	104009, 20,	105007, 10,	106002, 10,	115003, 25,	110000, 10	};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 4:
				switch(level)
				{
					case 1: return new int[]{102003, 20,	103003, 15,	113001, 30,	114001, 10,	10205, 1};
					case 2: return new int[]{101003, 30,	114000, 15,	114001, 15,	114003, 15,	10207, 1,	5000, 100000};
					case 3: return new int[]{105003, 10,	114001, 30,	115001, 10,	10304, 1,	5000, 200000,	110000, 5};
					case 4: return new int[]{104003, 15,	104007, 20,	106003, 10,	115001, 20,	10400, 1,	110000, 10};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 5:
				switch(level)
				{
					case 1: return new int[]{101000, 30,	101009, 20,	113003, 20,	114000, 10,	5006, 1000};
					case 2: return new int[]{101004, 30,	104004, 10,	104007, 10,	104009, 10,	114000, 30,	5000, 120000};
					case 3: return new int[]{105004, 10,	105005, 10,	105006, 10,	105009, 10,	115004, 10,	110000, 5};
					case 4: return new int[]{106004, 10,	115000, 25,	1211, 1,	1217, 1,	1218, 1,	110000, 10};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 6:
				switch(level)
				{
					case 1: return new int[]{103005, 15,	105009, 1,	113000, 15,	113002, 20,	113004, 15	};
					case 2: return new int[]{101005, 30,	102005, 20,	103008, 15,	104006, 10,	105002, 5,	114002, 30	};
					case 3: return new int[]{104005, 20,	113002, 30,	114002, 25,	115004, 10,	5006, 5000,	110000, 5	};
					case 4: return new int[]{106008, 3,		106005, 8,	114000, 25,	115002, 15,	115004, 10,	110000, 10	};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 7:
				switch(level)
				{
					case 1: return new int[]{101006, 20,	102004, 10,	102008, 20,	113004, 25,	114000, 10	};
					case 2: return new int[]{102006, 20,	103004, 15,	103006, 20,	103008, 15,	106005, 1,	114001, 25	};
					case 3: return new int[]{105006, 10,	105007, 10,	105008, 10,	114003, 35,	115001, 10,	110000, 5	};
					case 4: return new int[]{106006, 8,		106009, 3,	115001, 15,	115002, 10,	5000, 300000,	110000, 10	};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 9:
				switch(level)
				{
					case 1: return new int[]{103003, 10,	104000, 5,	104004, 5,	113000, 30,	5006, 1000	};
					case 2: return new int[]{101008, 20,	103001, 25,	103009, 25,	104005, 20,	114000, 25,	5006, 3000	};
					case 3: return new int[]{101008, 30,	102008, 25,	103008, 20,	114001, 25,	115000, 10,	110000, 5	};
					case 4: return new int[]{106008, 8,		115001, 8,	115002, 8,	115003, 8,	115004, 8,	110000, 10	};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 10:
				switch(level)
				{
					case 1: return new int[]{101004, 20,	103002, 15,	104008, 5,	113003, 25,	5000, 100000	};
					case 2: return new int[]{101009, 30,	102009, 30,	113004, 30,	114002, 15,	114003, 15,	5006, 2500,	};
					case 3: return new int[]{103009, 20,	105005, 10,	106007, 3,	114003, 20,	115004, 10,	110000, 5};
					case 4: return new int[]{102004, 25,	105009, 10,	106009, 10,	114001, 15,	115003, 25,	110000, 10};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			case 8:
				switch(level)
				{
					case 1: return new int[]{101007, 30,	102007, 25,	104007, 5,	106008, 1,	113004, 30	};
					case 2: return new int[]{103007, 20,	104001, 15,	106001, 1,	114002, 30,	5006, 3000,	5000, 150000	};
					case 3: return new int[]{102003, 25,	103000, 30,	104009, 20,	114004, 30,	115000, 10,	110000, 5	};
					case 4: return new int[]{104008, 25,	106003, 3,	106007, 8,	115001, 10,	115004, 15,	110000, 10	};
					default: return new int[]{100000, 2,	5002, 100,	110000, 5};
				}
			// Reached for any goddessId without its own case, including zero and negative ids.
			default:		return new int[]{5000, 50};
		}
	}
	
	public string GetQuestTitleString(int goddessId, int level)
	{
		// The title key has an underscore after the prefix; the inform key does not. Goddess 1 at
		// level 2 gives "@GoddessQuestTitle_1_2" and "@GoddessQuestInform1_2".
		if(Localization.Exists("@GoddessQuestTitle_" + goddessId + "_" + level))
		{
			return Localization.Get("@GoddessQuestTitle_" + goddessId + "_" + level);
		}
		return string.Empty;
	}

	public string GetQuestInformString(int goddessId, int level)
	{
		if(Localization.Exists("@GoddessQuestInform" + goddessId + "_" + level))
		{
			return Localization.Get("@GoddessQuestInform" + goddessId + "_" + level);
		}
		return string.Empty;
	}

	public int GetGoddessAttribute(int id)
	{
		// Attributes run 0 to 4. Unknown ids share attribute 0 with goddesses 5 and 9. The value
		// 10 never comes from here; GetRuneAttribute uses it for a rune that matches any goddess.
		switch(id)
		{
			case 1: return 4;
			case 2: return 2;
			case 3: return 3;
			case 4: return 1;
			case 5: return 0;
			case 6: return 2;
			case 7: return 1;
			case 8: return 4;
			case 9: return 0;
			case 10: return 3;
			default: return 0;
		}
	}

	public string GetGoddessName(int id)
	{
		// The full name needs the pre-name key. If it is missing, the result is empty even when a
		// nickname exists. If only the nickname is missing, the result ends in a space.
		if(Localization.Exists("@GoddessPreName" + id))
		{
			return Localization.Get("@GoddessPreName" + id) + " " + GetGoddessNickName(id);
		}
		return string.Empty;
	}

	public string GetGoddessNickName(int id)
	{
		if(Localization.Exists("@GoddessNickName" + id))
		{
			return Localization.Get("@GoddessNickName" + id);
		}
		return string.Empty;
	}

	public string GetLvUpText(int goddessId)
	{
		// The integer overload of Random.Range excludes its upper bound, so i is 0 to 3. For
		// example, goddess 3 may give "@GoddessLevelUpText3_2".
		int i = Random.Range(0, 4);
		if (Localization.Exists("@GoddessLevelUpText" + goddessId + "_" + i))
		{
			return Localization.Get("@GoddessLevelUpText" + goddessId + "_" + i);
		}
		return string.Empty;
	}

	public int GetMaxLevel()
	{
		// GetGoddessNeedExp has entries for levels 1 to 4, each labelled as a step to the next
		// level, ending at this maximum.
		return 5;
	}

	///<summary>
	///퀘스트를 클리어하기 위해 얻어야 할 신앙량들을 반환한다.
	///</summary>
	public int GetGoddessNeedExp(int goddessId, int level)
	{
		// Levels outside 1–4 return 1, and goddess ids outside 1–10 return 0.
		switch(goddessId)
		{
			case 1:
				switch(level)
				{
					//1->2
					case 1:		return 20000;
					//2->3
					case 2:		return 50000;
					//3->4
					case 3:		return 100000;
					//4->5
					case 4:		return 280000;
					default:	return 1;
				}
			case 2:
				switch(level)
				{
					//1->2
					case 1:		return 13333;
					//2->3
					case 2:		return 33333;
					//3->4
					case 3:		return 66667;
					//4->5
					case 4:		return 186667;
					default:	return 1;
				}
			case 3:
				switch(level)
				{
					//1->2
					case 1:		return 30000;
					//2->3
					case 2:		return 60000;
					//3->4
					case 3:		return 120000;
					//4->5
					case 4:		return 290000;
					default:	return 1;
				}
			case 4:
				switch(level)
				{
					//1->2
					case 1:		return 25000;
					//2->3
					case 2:		return 60000;
					//3->4
					case 3:		return 150000;
					//4->5
					case 4:		return 260000;
					default:	return 1;
				}
			case 5:
				switch(level)
				{
					//1->2
					case 1:		return 30000;
					//2->3
					case 2:		return 70000;
					//3->4
					case 3:		return 140000;
					//4->5
					case 4:		return 300000;
					default:	return 1;
				}
			case 6:
				switch(level)
				{
					//1->2
					case 1:		return 25000;
					//2->3
					case 2:		return 60000;
					//3->4
					case 3:		return 150000;
					//4->5
					case 4:		return 300000;
					default:	return 1;
				}
			case 7:
				switch(level)
				{
					//1->2
					case 1:		return 35000;
					//2->3
					case 2:		return 70000;
					//3->4
					case 3:		return 160000;
					//4->5
					case 4:		return 285000;
					default:	return 1;
				}
			case 8:
				switch(level)
				{
					//1->2
					case 1:		return 30000;
					//2->3
					case 2:		return 75000;
					//3->4
					case 3:		return 155000;
					//4->5
					case 4:		return 290000;
					default:	return 1;
				}
			case 9:
				switch(level)
				{
					//1->2
					case 1:		return 32000;
					//2->3
					case 2:		return 65000;
					//3->4
					case 3:		return 170000;
					//4->5
					case 4:		return 285000;
					default:	return 1;
				}
			case 10:
				switch(level)
				{
					//1->2
					case 1:		return 25000;
					//2->3
					case 2:		return 65000;
					//3->4
					case 3:		return 180000;
					//4->5
					case 4:		return 280000;
					default:	return 1;
				}
			default:	return 0;
		}
	}

	public int GetRuneAttribute(int runeId)
	{
		// Rune 110000 gets attribute 10, which GetRuneExpForGoddess treats as matching every
		// goddess.
		if (runeId == 110000) return 10;
		// Any other rune uses its last three digits: 113004 gives 4.
		int attIdx = runeId % 1000;
		return attIdx;
	}

	public int GetRuneLevel(int runeId)
	{
		// For example, 113004 gives 3004 / 1000 = 3. Rune 110000 gives 0, and any id below 111000
		// truncates to 0 or less; both become level 9.
		int level = (runeId - 110000) / 1000;
		if (level <= 0) return 9;
		return level;
	}

	private int GetRuneExp(int level)
	{
		switch(level)
		{
			case 1: return 160;
			case 2: return 290;
			case 3: return 720;
			case 4: return 1200;
			case 5: return 2800;
			// Any level outside 1–5 gives 9999, including the 9 that GetRuneLevel returns for
			// 110000 and low ids.
			default: return 9999;
		}
	}

	public int GetRuneExpForGoddess(int goddessId, int runeId)
	{
		int runeLevel = GetRuneLevel(runeId);
		int originExp = GetRuneExp(runeLevel);
		int goddessAtt = GetGoddessAttribute(goddessId);
		int runeAtt = GetRuneAttribute(runeId);

		// A rune whose attribute matches the goddess, or the universal rune, gives 1.5 times the
		// base, rounded. Goddess 1 (attribute 4) with rune 113004 gives level 3, so 720 becomes
		// 1080.
		if(goddessAtt == runeAtt || runeAtt == 10)
		{
			return Mathf.RoundToInt(originExp * 1.5f);
		}
		return originExp;
	}
}
