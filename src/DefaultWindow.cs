/*
 * Drives the lobby's top bar: it switches between a powder counter and a ticket counter, moves the
 * gold panel, toggles the chat window between its big and small forms and shows the current
 * lobby's title. SetStageName is the main entry point; it records the stage type, sets the
 * localized title and sizes the title highlight from the label.
 */
using UnityEngine;

public class DefaultWindow : MonoBehaviour 
{
	public UIPanel goldPanel;

	public GameObject showPowderObj;
	public GameObject showTicketObj;
	public GameObject backBtnObj;
	public GameObject chatBtnObj;

	public UILabel showGoldLabel;
	public UILabel showJewelLabel;
	public UILabel showTicketLabel;
	public UILabel showPowderLabel;
	public UILabel showHeartLabel;
	public UILabel showHeartTimer;
	public UILabel stageLabel;

	public UISprite stageLabelBg;
	public UISprite stageLabelLight;
	public UISprite bgSprite;

	public ChatWindow chatWindow;

	public int curStageType = 0;

	void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	void OnEnable()
	{
	}

	void Start()
	{
	}

	/// <summary>
	/// ShowPowder and ShowTicket keep exactly one of the two counters active.
	/// </summary>
	public void ShowPowder()
	{
		this.showTicketObj.SetActive(false);
		this.showPowderObj.SetActive(true);
	}

	public void ShowTicket()
	{	
		this.showTicketObj.SetActive(true);
		this.showPowderObj.SetActive(false);
	}
	
	public void SetShowGold(int panelDepth, Vector3 pos)
	{
		goldPanel.depth = panelDepth;
		goldPanel.transform.localPosition = pos;
	}

	/// <summary>
	/// Restores the gold panel to its default depth and position after SetShowGold has moved it.
	/// </summary>
	public void ResetShowGold()
	{
		goldPanel.depth = -1;
		goldPanel.transform.localPosition = new Vector3(-160, 479, 0);
	}

	/// <summary>
	/// Uses the big window's active state as the toggle: it opens the big form if that form is
	/// hidden, and otherwise returns to the small one.
	/// </summary>
	public void OpenChatWindow()
	{
		if(this.chatWindow.bigWindow.gameObject.activeSelf)
			this.chatWindow.OnOpenWindow(false);
		else
			this.chatWindow.OnOpenWindow(true);
	}

	public void OnCloseChatBigWindow()
	{
		this.chatWindow.OnOpenWindow(false);
	}

	public void HideBg()
	{
		bgSprite.enabled = false;
	}

	public void ShowBg()
	{
		bgSprite.enabled = true;
	}

	/// <summary>
	/// Every call shows the back button and records the type. Some lobbies also switch to the
	/// powder counter; the other listed cases leave the counters as they were. An unlisted type
	/// clears the title, hides its background, shows tickets and returns before the highlight is
	/// resized.
	/// </summary>
	public void SetStageName(StageType stageType)
	{
		this.backBtnObj.SetActive(true);
		this.curStageType = (int)stageType;

		switch(stageType)
		{
		case StageType.StageType_GuerrillaShopLobby:
			this.stageLabel.text = Localization.Get("@BlackMarket");
			this.ShowPowder();
			break;
		case StageType.StageType_AbillityLobby:
			this.stageLabel.text = Localization.Get("@Ability");
			break;
		case StageType.StageType_ArtifactLobby:
			this.stageLabel.text = Localization.Get("@MagicManage");
			this.ShowPowder();
			break;
		case StageType.StageType_PostLobby:
			this.stageLabel.text = Localization.Get("@PostManage");
			break;
		case StageType.StageType_CharacLobby:
			this.stageLabel.text = Localization.Get("@CharacManage");
			this.ShowPowder();
			break;
		case StageType.StageType_GoddessLobby:
			this.stageLabel.text = Localization.Get("@TempleScene");
			break;
		case StageType.StageType_SkillPointLobby:
			this.stageLabel.text = Localization.Get("@SkillManage");
			break;
		case StageType.StageType_WorldMapLobby:
			this.stageLabel.text = Localization.Get("@WorldMap");
			break;
		case StageType.StageType_SelectStageLobby:
			this.stageLabel.text = Localization.Get("@SelectStage");
			break;
		case StageType.StageType_StageInformLobby:
			this.stageLabel.text = Localization.Get("@StageInform");
			break;
		case StageType.StageType_SelectChallengeLobby:
			this.stageLabel.text = Localization.Get("@SelectDifficulty");
			break;
		case StageType.StageType_ClimbTopLobby:
			this.stageLabel.text = Localization.Get("@ClimbTower");
			break;
		case StageType.StageType_AbyssLobby:
			this.stageLabel.text = Localization.Get("@AbyssDungeon");
			break;
		case StageType.StageType_ShopLobby:
			this.stageLabel.text = Localization.Get("@Shop");
			break;
		case StageType.StageType_WeaponLobby:
			this.stageLabel.text = Localization.Get("@WeaponManage");
			this.ShowPowder();
			break;
		case StageType.StageType_AchievementLobby:
			this.stageLabel.text = Localization.Get("@Achievement");
			break;
		default:
			this.stageLabel.text = string.Empty;
			this.stageLabelBg.enabled = false;
			this.ShowTicket();
			return;
		}

		// The highlight is sized from the new label width plus 50, with a fixed height of 95.
		this.stageLabelLight.localSize = new Vector2(this.stageLabel.localSize.x + 50, 95);
		this.stageLabelBg.enabled = true;
	}
}
