/*
 * Drives the achievement screen. Awake builds the category buttons, wires the exit and platform
 * buttons, and counts completable achievements. Clicking a category updates catKey and catName and
 * rebuilds the udp2 list from that category's data in PlayerData. udp2 then calls UpdateAchieve
 * for each visible row, which reads the list for catKey, so catKey must be set before any
 * udp2.Init call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementWindow : MonoBehaviour
{
	public GameObject		exitbtn;			// 뒤로 돌아가는 버튼
	public UISprite			platformIcon;		// 구글/iOS 업적 보여주는 플렛폼별 아이콘
	public UIGrid			containergrid;		// 업적 카테고리 컨테이너 그리드
	/// <summary>
	/// Drives both the number of buttons built in Awake and the enum values cast from 0 to 3.
	/// </summary>
	private int				catbtnCount = 4;	// 업적 카테고리 버튼 개수
	/// <summary>
	/// Index of the selected category, cast to AchieveCategory to look up its list in the
	/// achievement data.
	/// </summary>
	private int				catKey;				// 현재 받고 있는 업적.
	/// <summary>
	/// Name of the selected category. OnClickCatBtn compares it with the clicked button's name to
	/// ignore repeat clicks.
	/// </summary>
	private string			catName;			// 현재 받고 있는 업적 이름.
	public List<AchieveCategoryBtn>	btns;				// 오브젝트 리스트.
	public UIDraggablePanel2		udp2;				// 업적 리스트
	
	void OnDestroy () {	DestroyLink.Play(this); }
	#region // Awake
	void Awake () 
	{
		// Category 0 is selected at start, matching the button that is marked not pressable below.
		catKey = 0;
		catName = AchieveCategory.success.ToString();
		GameObject lobbyEventObj = GameObject.Find("LobbyEventReciever");
		UIEventTrigger uet = exitbtn.GetComponent<UIEventTrigger>();
		// The exit button calls OnGoToMainScene on the LobbyEventReciever scene object, which must
		// exist when Awake runs.
		EventDelegate ed = new EventDelegate(lobbyEventObj.GetComponent<LobbyEventReciever>(), "OnGoToMainScene");
		uet.onClick.Add(ed);
		
		btns = new List<AchieveCategoryBtn>();
		for(int i = 0; i < catbtnCount; i ++)
		{
			GameObject obj = Resources.Load<GameObject>("Lobby/Prefabs/Achievement/AchieveCategoryBtn");
			
			GameObject go = Instantiate(obj);
			Transform tr = go.transform;
			tr.parent = this.transform;
			// Buttons sit in a row 215 units apart. For example, i = 3 gives x = -720 + 645 = -75.
			tr.localPosition = new Vector3(-720 + i * 215, 230, 0);
			tr.localScale = Vector3.one;
			
			AchieveCategoryBtn btn = tr.GetComponent<AchieveCategoryBtn>();
			// The button name is the enum name for i. OnClickCatBtn matches it against catName to
			// find catKey.
			btn.btnName = ((AchieveCategory)i).ToString();
			btn.SetBtnKey(Localization.Get("@AchieveCategory" + i));
			
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.target = this;
			eventDelegate.methodName = "OnClickCatBtn";
			// The clicked button is passed to OnClickCatBtn as its single argument.
			eventDelegate.parameters[0] = new EventDelegate.Parameter();
			eventDelegate.parameters[0].value = btn;
			btn.eventTrigger.onClick.Add(eventDelegate);
			
			btns.Add(btn);
		}
		
		EventDelegate platformButtonDelegate = new EventDelegate();
		platformButtonDelegate.target = this;
		platformButtonDelegate.methodName = "OnShowAchievement";
		platformIcon.GetComponent<UIEventTrigger>().onClick.Add(platformButtonDelegate);
		platformIcon.spriteName = "Platform_Android";
		
		// The initial category's button is marked not pressable.
		btns[0].Pressable = false;
		// Runs after btns is filled so each button can receive its count.
		CheckCompleteCount();
	}
	
	private void OnShowAchievement()
	{
		OBROVELPlatformManager.Instance.OnShowAchievement();
	}
	#endregion
	
	/// <summary>
	/// 업적 카테고리버튼 클릭이벤트.
	/// </summary>
	/// <param name="btn">버튼</param>
	public void OnClickCatBtn(AchieveCategoryBtn btn)
	{
		// Clicking the current category does nothing, so the list is not rebuilt.
		if(catName == btn.btnName)
			return;

		catName = btn.btnName;
		Dictionary<AchieveCategory, List<AchievementData>> tempList = PlayerData.Instance.achievementData.datas;

		// Re-enables every button and finds the index whose name matches the new category.
		for (int i = 0; i < btns.Count; i++)
		{
			btns[i].Pressable = true;
			if (catName == btns[i].btnName)
			{
				catKey = i;
			}
		}
		
		btn.Pressable = false;
		
		// Scrolls back to the top before the list is rebuilt with the new category's item count.
		udp2.SetDragAmount(0, 0, false);
		udp2.Init(tempList[(AchieveCategory)catKey].Count, UpdateAchieve, true);
	}
	
	/// <summary>
	/// Returns the window to category 0 with its button not pressable, then rebuilds the list from
	/// the top.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < btns.Count; i++)
		{
			btns[i].Pressable = true;
		}
		
		btns[0].Pressable = false;
		
		catKey = 0;
		udp2.SetDragAmount(0, 0, false);
		
		AchieveCategory cat = AchieveCategory.success;
		AchievementCatData catData = PlayerData.Instance.achievementData;
		
		catName = cat.ToString();
		udp2.Init(catData.datas[(AchieveCategory)catKey].Count, UpdateAchieve, true);
	}
	
	/// <summary>
	/// Counts achievements that are completable and whose currentCount is above -1. Each count goes
	/// to its category button, and the total goes to the lobby icon. Does nothing if the
	/// achievement data is not loaded yet.
	/// </summary>
	public void CheckCompleteCount()
	{
		if(PlayerData.Instance.achievementData == null)
			return;
		
		Dictionary<AchieveCategory, List<AchievementData>> achieveData = PlayerData.Instance.achievementData.datas;
		AchievementLobby achievementLobby = AchievementLobby.Instance;
		int summaryCompleteTotalCount = 0;
		for(int i = 0; i < achieveData.Count; i ++)
		{
			// Treats dictionary position i as category i, so the keys must cover 0 to Count-1.
			AchieveCategory achieveCategory = ((AchieveCategory)i);
			int completeTotalCount = 0;
			for(int j = 0; j < achieveData[achieveCategory].Count; j ++)
			{
				if(achieveData[achieveCategory][j].IsCompletable() &&
					achieveData[achieveCategory][j].currentCount > -1)
					completeTotalCount ++;
			}
			if (btns != null && btns.Count > i)
			{
				btns[i].AddCompleteCount(completeTotalCount);
			}
			summaryCompleteTotalCount += completeTotalCount;
		}
		achievementLobby.SetIconCount(summaryCompleteTotalCount);
	}
	
	public void UpdateAchieve(UIListItem uli, int idx, bool isUpdateAll)
	{
		AchievementCatData catData = PlayerData.Instance.achievementData;
		AchievementData ad = catData.datas[(AchieveCategory)catKey][idx];
		
		AchievementItem ai = uli.Target.GetComponent<AchievementItem>();
		
		// Picks the icon by the hundreds of the achievement index. For example, index 305 gives
		// "achieve_icon_3".
		int bgKey = ad.index / 100;
		ai.icon.spriteName = "achieve_icon_" + bgKey;
		ai.count = ad.rewardCount;
		ai.index = ad.index;
		ai.rewardItem.rewardType = ad.rewardType;
		ai.SetAchieveInform (ad);
		
		StageInformLobby.Instance.GetRewardsIcon(ai.rewardItem, ai.count, -1, 150, false);
		
		// 트윈 꼬이는 문제로 추가.
		UIWidget[] widgets = uli.Target.GetComponentsInChildren<UIWidget>();
		for(int i = 0; i < widgets.Length; i++)
		{
			widgets[i].enabled = false;
			widgets[i].enabled = true;
		}
	}
}
