/*
 * Runs the lobby's achievement feature: Init creates the badge button and the achievement window,
 * Enter re-sorts every category list in the player's achievement data and shows the window, and
 * Leave hides it. The most recently initialized instance is reachable through a static accessor
 * until it is destroyed. SetIconCount updates the badge from outside. Init must run first, because
 * it assigns the badge and window that the other methods use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementLobby : LobbyStage
{
		private GameObject achievementBtn;
		private Button_Achievement badgeCount;
		public AchievementWindow window;
		public AchievementLobby ()
		{
		}

		private static AchievementLobby _instance = null;

		public static AchievementLobby Instance {
				get {
						return _instance;
				}
		}

		public override void OnDestroy ()
		{
				_instance = null;
				DestroyLink.Play (this);
		}

		public override void Init ()
		{
				_instance = this;
				MainWindow scene_Main=LobbyManager.Instance.scene_Main;
				GameObject prefab;
				prefab = Resources.Load<GameObject> ("Lobby/Prefabs/Achievement/Button_Achievement");
				achievementBtn = MonoBehaviour.Instantiate (prefab) as GameObject;
				achievementBtn.transform.parent = scene_Main.transform;
				achievementBtn.transform.localPosition = new Vector3 (- 695f, 255f, 0f);
				achievementBtn.transform.localScale = new Vector3 (1f, 1f, 1f);
				UIEventTrigger triggerButton = achievementBtn.GetComponent<UIEventTrigger> ();
				// The click is bound by method name on the main window, so renaming that method
				// leaves the button doing nothing.
				EventDelegate del = new EventDelegate (scene_Main, "OnGoToAchievementScene");
				triggerButton.onClick.Add (del);
				badgeCount = achievementBtn.GetComponent<Button_Achievement> ();
				badgeCount.count = 0;
				
				GameObject windowPrefab;
				windowPrefab = Resources.Load<GameObject> ("Lobby/Prefabs/Achievement/AChievementWindow");
				GameObject windowObj = MonoBehaviour.Instantiate (windowPrefab) as GameObject;
                // The window goes under whichever object is named Anchor; GameObject.Find returns
                // null if there is none, and reading transform would then throw.
                windowObj.transform.parent =GameObject.Find("Anchor").transform;
                windowObj.transform.localPosition = Vector3.zero;
				windowObj.transform.localScale=Vector3.one;
				window = windowObj.GetComponent<AchievementWindow> ();  
				LobbyManager.Instance.scene_Achievement = window;
				window.CheckCompleteCount ();
		}

		public override void Enter ()
		{
				Dictionary<AchieveCategory, List<AchievementData>> PD=PlayerData.Instance.achievementData.datas;
				// This treats the keys as the category values 0 to Count-1; a missing category
				// makes the lookup in SortAchievementData throw.
				for (int i = 0; i < PD.Count; i++) {
						SortAchievementData ((AchieveCategory)i);
				}
				window.gameObject.SetActive (true);
				window.Init ();
		}

		public override void Leave ()
		{
				window.gameObject.SetActive (false);
		}

		public override void Update ()
		{
		}
 
		public void SetIconCount (int count)
		{
				// Zero or negative counts hide the badge instead of showing a number.
				if (count > 0) {
						badgeCount.completeObj.SetActive (true);
						badgeCount.completeCountLabel.text = count.ToString ();
				} else {
						badgeCount.completeObj.SetActive (false);
				}
		}
		public void SortAchievementData(AchieveCategory cat)
        {
                Dictionary<AchieveCategory, List<AchievementData>> PD=PlayerData.Instance.achievementData.datas;
                List<AchievementData> data= PD[cat];
                // Entries with a negative currentCount sink to the end, then completable entries
                // come first, then entries sort by ascending index; for example, a completable
                // index 7 comes before an incomplete index 2.
                data.Sort(delegate(AchievementData v1, AchievementData v2) {
                            bool iv1SCS = v1.currentCount<0f;
                            bool iv2SCS = v2.currentCount<0f;
                            if (iv1SCS!= iv2SCS)
                            {
                                return (iv1SCS != true) ? -1 : 1;
                            }

                            bool canCompleteV1 = v1.IsCompletable();
                            bool canCompleteV2 = v2.IsCompletable();
                            if (canCompleteV1 != canCompleteV2)
                            {
                                return (canCompleteV1 != false) ? -1 : 1;
                            }

                            return v1.index - v2.index;
                        });
                
        }
}
