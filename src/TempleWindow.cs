/*
 * Shows a temple's panel in the stage view: level, hourly production rate, resource icon, and one
 * of four states. Level 0 shows the locked prompt; upState 0 shows the upgrade button; a level-up
 * in progress shows a countdown; a passed end time shows the completion button. The countdown runs
 * on LobbyManager, is stopped when this window is disabled, and calls UpdateStuatus when it
 * expires, which switches to the completion button. OnLevelUp claims the finished level from the
 * server. A game-start check blocks temple stages when the player lacks the tickets or jewels
 * required by their daily clear count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TempleWindow : MonoBehaviour
{
	public GameObject upgradeCompButtonObj;
	public GameObject upgradeButtonObj;
	public GameObject openPlzObj;
	public GameObject levelRibbonObj;

	public StageItem stageItem;
	public TempleLevelUpWindow templeLevelUpWindow;


	public UISprite templeSprite;
	public UISprite needSecondResourceSprite;
	public UILabel levelLabel;
	public UILabel restTimeLabel;
	public UILabel storeLabel;
	public UILabel rewardSpeedLabel;
	public UILabel dccLabel;
	public UISlider restTimeSlider;
	public UISlider storeSlider;
	public RewardItem rewardItem;

	bool[] _isShowTiming;


	void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	void Awake()
	{
		// The completion button is created at runtime 150 units below the panel, wired to
		// OnLevelUp, and kept hidden until a level-up finishes.
		upgradeCompButtonObj = GameManager.Instance.LoadPrefab("Lobby/Prefabs/Temple/button_LvUp_Comp", transform, Vector3.down * 150f, Vector3.one);
		upgradeCompButtonObj.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "OnLevelUp"));
		upgradeCompButtonObj.SetActive(false);

		_isShowTiming = new bool[11];
		if(templeLevelUpWindow != null)
		{
			templeLevelUpWindow.gameObject.SetActive(false);
		}
	}

	void Start()
	{
		MainLobby.Instance.gameStartCheckCallback += CheckEnoughResource;
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// The coroutine runs on LobbyManager, not on this object, so disabling the window does not
	/// stop it; OnDisable stops it by hand, and the null check covers LobbyManager already being
	/// gone.
	/// </summary>
	Coroutine _timerCoroutine;
	void OnDisable()
	{
		if (_timerCoroutine != null)
		{
			if (LobbyManager.Instance != null)
			{
				LobbyManager.Instance.StopCoroutine(_timerCoroutine);
			}
			_timerCoroutine = null;
		}
	}

	public void UpdateStuatus(TempleData td)
	{
		templeSprite.spriteName = "temple" + td.id;
		templeSprite.MakePixelPerfect();

		// Level 0 means not opened yet; only the open prompt is shown.
		if(td.level == 0)
		{
			openPlzObj.SetActive(true);
			levelRibbonObj.SetActive(false);
			restTimeSlider.gameObject.SetActive(false);
			upgradeButtonObj.SetActive(false);
			upgradeCompButtonObj.SetActive(false);
			levelLabel.text = string.Empty;
		}
		else
		{
			levelLabel.text = Localization.Get("@Level.") + td.level.ToString("00");
			print(td.lvUpEndTime + ", " + GameManager.Instance.CurTime);
			if(td.upState == 0)
			{	
				ShowUpgradeButton();
			}		
			else
			{
				// A level-up in progress shows the completion button once the current time reaches
				// its end time, and the countdown otherwise.
				if(GameManager.Instance.CurTime >= td.lvUpEndTime)
				{
					ShowLvUpSuccessButton();
				}
				else
				{
					ShowTimer(td);
				}
			}
		}

		int value = Mathf.RoundToInt(WorldMapLobby.GetRewardAmountPerMinute(td.id, td.level) * 60f * 10f);
		if(value % 10 == 0)
		{
			rewardSpeedLabel.text = string.Format(Localization.Get("@ProductionSpeedDesc1"), (value * 0.1f));
		}
		else
		{
			rewardSpeedLabel.text = string.Format(Localization.Get("@ProductionSpeedDesc2"), (value * 0.1f));
		}

		rewardItem.rewardType = WorldMapLobby.Instance.GetTempleResourceType(td.id);
		// Draws the icon for the temple's resource type; the label below is then overwritten with
		// its full name.
		StageInformLobby.Instance.GetRewardsIcon(rewardItem, 1, -1, 144f , true);

		rewardItem.rewardAmoutLabel.text = StageInformLobby.Instance.GetRewardsFullName(rewardItem.rewardType, 1);
	}
		
	public void OnShow()
	{
		if(templeLevelUpWindow != null)
		{
			templeLevelUpWindow.ShowLevelUpWindow(StageInformLobby.Instance.stageWindow.stageItem.curTempleData);		
		}
	}

	public void ShowTimer(TempleData td)
	{
		restTimeSlider.gameObject.SetActive(true);
		upgradeCompButtonObj.SetActive(false);
		upgradeButtonObj.SetActive(false);
		levelRibbonObj.SetActive(true);
		openPlzObj.SetActive(false);
		_timerCoroutine = LobbyManager.Instance.StartCoroutine(_StartTimer(td));
	}

	public void OnLevelUp()
	{
		int stageId = SelectStageLobby.Instance.SelectStageId.Value;
		IngameStageType ist = GameManager.Instance.GetIngameStageType(stageId);
		// Removes the stage-type value from the stage id and divides by 100; for example stage 305
		// with a type value of 5 gives chapter 3.
		int chapter = (stageId - (int)ist) / 100;
		TempleData td = WorldMapLobby.Instance.FindTempleData(chapter);
		// On success the temple takes the server's level and returns to idle, so the refresh shows
		// the upgrade button again.
		ConnectServer.Instance.WaitSuccessTempleLvUp(td, delegate(int templeLvel) {
			td.level = templeLvel;
			td.upState = 0;
			td.lvUpEndTime = 0;
			UpdateStuatus(td);
			LobbySoundManager.Instance.PlaySuccessSound();	
		});
	}

	public void ShowLvUpSuccessButton()
	{
		restTimeSlider.gameObject.SetActive(false);
		upgradeButtonObj.SetActive(false);
		upgradeCompButtonObj.SetActive(true);
		openPlzObj.SetActive(false);
		levelRibbonObj.SetActive(true);
	}

	public void ShowUpgradeButton()
	{
		restTimeSlider.gameObject.SetActive(false);
		upgradeCompButtonObj.SetActive(false);
		upgradeButtonObj.SetActive(true);
		openPlzObj.SetActive(false);
		levelRibbonObj.SetActive(true);
	}

	IEnumerator _StartTimer(TempleData td)
	{
		while(true)
		{
			// Remaining time in CurTime's units, split below into days, hours, minutes and seconds
			// using 86400, 3600 and 60.
			int restTime = td.lvUpEndTime - GameManager.Instance.CurTime;
			if(restTime <= 0) 
			{
				_timerCoroutine = null;
				UpdateStuatus(td);
				yield break;
			}

			// Fraction of the level-up time still remaining, from 1 at start down toward 0.
			restTimeSlider.value = (float)restTime / (float)td.requireTime;

			List<string> restTimeStrs = new List<string>();
			// At most two units are shown, and the tests are strict: 90061 gives 1 day and 1 hour;
			// 125 gives 2 minutes and 5 seconds; exactly 3600 gives 60 minutes and 0 seconds.
			if(restTime > 86400)
			{
				restTimeStrs.Add(string.Format(Localization.Get("@TimeDay"), (restTime / 86400)));
				restTime = restTime % 86400;
			}
			if(restTime > 3600)
			{
				restTimeStrs.Add(string.Format(Localization.Get("@TimeHour"), (restTime / 3600)));
				restTime = restTime % 3600;
			}
			if(restTimeStrs.Count < 2 && restTime > 60)
			{
				restTimeStrs.Add(string.Format(Localization.Get("@TimeMin"), (restTime / 60)));
				restTime = restTime % 60;
			}
			if(restTimeStrs.Count < 2)
			{
				restTimeStrs.Add(string.Format(Localization.Get("@TimeSec"), (restTime)));
			}
			restTimeStrs.Add(Localization.Get("@UpgradeRestTime"));
			restTimeLabel.text = string.Join(" ", restTimeStrs.ToArray());


			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Can only clear isOk, never set it, and leaves it unchanged for stages that are not temple
	/// stages.
	/// </summary>
	void CheckEnoughResource(int stageId, ref bool isOk)
	{
		IngameStageType ist = GameManager.Instance.GetIngameStageType(stageId);
		if (ist != IngameStageType.temple)
		{
			return;
		}

		// Zero or one clear today needs nothing; two, three and four need at least 3, 6 and 9
		// tickets; any higher count compares jewels to 999999999.
		switch (PlayerData.Instance.templeDailyClearCount)
		{
		case 0:
		case 1:
			break;

		case 2:
			if ((int)PlayerData.Instance.ticket.Value < 3)
			{
				isOk = false;
			}
			break;

		case 3:
			if ((int)PlayerData.Instance.ticket.Value < 6)
			{
				isOk = false;
			}
			break;

		case 4:
			if ((int)PlayerData.Instance.ticket.Value < 9)
			{
				isOk = false;
			}
			break;

		default:
			if ((int)PlayerData.Instance.jewel.Value < 999999999)
			{
				isOk = false;
			}
			break;
		}
	}
}
