/*
 * The magic level-up window. It lists every magic the player owns through udp2 and marks cells
 * that are selected or equipped. ShowLevelUpWindow activates the window, which runs OnEnable
 * first, then builds the list. ShutDownLevelUpWindow removes the rows before deactivating.
 */
using UnityEngine;

/// <summary>
/// 아이템창 오브젝트 클래스.
/// </summary>
public class LevelUpArtifactWindow : SystemBackBase
{
	public ShowCostItem showCostItem;
	public UILabel informLabel;
	public ShowWeaponItem showArtifactItem;
	public ArtifactItem[] levelUpArtifactItems;
	public UIWidget[] levelUpButtonWidgets;
	public GameObject informStrObj;

	public UIGrid grid;
	public UIDraggablePanel2 udp2;

	void OnDestroy () { base.OnDestroy(); DestroyLink.Play(this); }

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		// The base disable logic always runs. Clearing the cells is skipped only when there is no
		// grid.
		base.OnDisable();
		if(grid == null)
			return;
		
		// Returns the equipped marker of every cell to its pool.
		foreach(Transform tr in grid.transform)
		{
			ArtifactItem ai = tr.GetComponent<ArtifactItem>();
			ai.EquipCheck = false;
		}

        LobbyManager.Instance.defaultWindow.ResetShowGold();
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable ()
	{
		base.OnEnable ();

		// Hides every grade marker on the preview item and shows zero cost each time the window
		// opens.
		foreach(GameObject grade in showArtifactItem.grades)
		{
			grade.SetActive(false);
		}

		ShowCost(0);
		LobbyManager.Instance.defaultWindow.SetShowGold(5, new Vector3(-106f, 421 ,0f));
	}

	/// <summary>
	/// Shows the level up window.
	/// </summary>
	public void ShowLevelUpWindow()
	{
        gameObject.SetActive(true);
		// Init runs after SetActive, so OnEnable's reset happens before the list is filled.
		Init();
		ShowInformStr(false, Localization.Get ("@SelectEnhanceMagic"), 120);
	}

	public void Init()
	{
		// The row count is the full magic inventory. No filter is applied, unlike the grade-up
		// list.
		udp2.Init(PlayerData.Instance.magicDatas.Count, UpdateAi, true);
	}

	public void ShutDownLevelUpWindow()
	{
		udp2.RemoveAll(false);
        gameObject.SetActive(false);
	}

	private void UpdateAi(UIListItem uli, int idx, bool isUpdateAll)
	{
		if(PlayerData.Instance.magicDatas.Count <= idx)
		{
			return;
		}

		ArtifactItem ai = uli.ai;
		MagicData ad = PlayerData.Instance.magicDatas[idx];

		// On a partial refresh, a cell that already holds this magic is left as it is.
		if(isUpdateAll == false && ai.myMagicData == PlayerData.Instance.magicDatas[idx]) 
			return;

		ai.myMagicData = ad;

		ai.grade = MagicDataManager.Instance.GetGrade(ad.itemId);
		ai.gradeSprite.spriteName = "grade" + ai.grade;

		GameManager.Instance.GetMagicAtlas(ad.itemId, delegate(UIAtlas atlas) 
		                               {
			ai.iconSprite.atlas = atlas;
			ai.iconSprite.spriteName = ad.itemId.ToString();
			ai.iconSprite.MakePixelPerfect();

			ai.bg.atlas = atlas;
			ai.bg.spriteName = "bg" + ai.grade.ToString();
			
			ai.bg_Icon.atlas = atlas;
			ai.bg_Icon.spriteName = "bg_Magic" + ai.grade;
		});

		// Magic at or above the max level shows "+ Max"; otherwise the label shows its level, for
		// example "+ 7".
		if(ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel())
			ai.levelLabel.text = "+ Max";
		else
			ai.levelLabel.text = "+ " + ai.myMagicData.itemLevel;
		
		// Trims len to the filled prefix of slots, stopping at the first empty one.
		int len = levelUpArtifactItems.Length;
		for(int i = 0; i < len; i++)
		{
			if(levelUpArtifactItems[i].myMagicData == null)
			{
				len = i;
				break;
			}
		}
		
		int itemId = ad.magicTableId;
		bool isChecked = false;
		for(int i = 0; i < len; i++)
		{
			if(itemId == levelUpArtifactItems[i].myMagicData.magicTableId)
			{
				ai.Check = true;
				isChecked = true;
				break;
			}
		}
		// Without a slot match, the cell is checked only if it is the magic currently clicked in
		// the lobby.
		if(isChecked == false)
		{
			if(ArtifactLobby.Instance.clickedAd == ai.myMagicData)
			{
				ai.Check = true;
			}
			else
			{
				ai.Check = false;
			}
		}

        ArtifactLobby.Instance.artifactWindow.CheckEquipping(ai);
		ai.transform.localScale = Vector3.one * 0.8f;
	}


	public void ShowCost(int price)
	{
		showCostItem.ShowCost(RewardType.gold, price);
	}
	public void ShowInformStr(bool isWarning, string str, int timerFrame = 120)
	{
		informStrObj.GetComponent<Timer>().timerFrame = timerFrame;
		informStrObj.SetActive(false);
		informStrObj.SetActive (true);
		UILabel label = informStrObj.GetComponentInChildren<UILabel>();
		label.text = str;
		if(isWarning)
		{
			label.color = Color.red;
		}
		else
		{
			label.color = new Color32(232, 181, 12, 255);
		}
	}
	public void ShutDownInformStr()
	{
		informStrObj.SetActive(false);
	}
}
