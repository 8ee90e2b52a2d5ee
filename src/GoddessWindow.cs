/*
 * Fills the goddess selection grid. It shows one item for each chapter up to the world map's max
 * chapter, dimmed when the player owns no goddess with that id, followed by every owned goddess
 * whose id is past that chapter. GetShowGoddessCount returns that total, which is how many entries
 * UpdateGoddessItems reads from showGoddessItems. MakeShowGoddessItem creates those entries
 * inactive under the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoddessWindow : MonoBehaviour
{
	public UIGrid grid;

	public GameObject selectGoddessWindowObj;

	public GoddessInformWindow goddessInformWindow;

	public List<ShowGoddessItem> showGoddessItems;

	void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	void Awake()
	{
		showGoddessItems = new List<ShowGoddessItem>();

		selectGoddessWindowObj.SetActive(true);
		goddessInformWindow.gameObject.SetActive(false);
	}

	void OnEnable()
	{
	}
	
	/// <summary>
	/// For example, a max chapter of 5 with owned ids 2, 7 and 9 gives 5 + 2 = 7.
	/// </summary>
	public int GetShowGoddessCount()
	{
		int maxChapter = WorldMapLobby.Instance.GetMaxChapter();

		int result = maxChapter;

		foreach(GoddessData gd in PlayerData.Instance.goddessDatas)
		{
			if(gd.id > maxChapter)
            {
                ++result;
            }
		}
		return result;
	
	}
    
    public void MakeShowGoddessItem(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/Goddess/showGoddessItem", grid.transform, Vector3.zero, Vector3.one);
            showGoddessItems.Add(go.GetComponent<ShowGoddessItem>());
            go.SetActive(false);
        }
    }

	GoddessData FindGoddessData(int gdId)
	{
		foreach(GoddessData gd in PlayerData.Instance.goddessDatas)
		{
			if(gd.id == gdId)
            {
                return gd;
            }
		}

		return null;
	}

	/// <summary>
	/// showGoddessItems must already hold at least GetShowGoddessCount entries. The shared counter
	/// count walks through them across both loops.
	/// </summary>
	public void UpdateGoddessItems()
	{
		int count = 0;

		int mapMaxChap = WorldMapLobby.Instance.GetMaxChapter();

		for(int i = 1; i <= mapMaxChap; i++)
		{
			ShowGoddessItem sgi = showGoddessItems[count++];

			GoddessData gd = FindGoddessData(i);
			sgi.goddessData = gd;
			// With no owned goddess for this chapter, the item shows a dark placeholder with empty
			// labels and a null goddessData.
			if(gd == null)
			{
				sgi.nameLabel.text = string.Empty;
				sgi.levelLabel.text = string.Empty;
				sgi.goddessSprite.spriteName = "goddess" + i;
				sgi.goddessSprite.color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				sgi.attributeSprite.spriteName = "att_none";
			}
			else
			{
				sgi.nameLabel.text = GoddessLobby.Instance.GetGoddessName(gd.id);
                // At or above the max level the label reads "@Max" instead of a padded level.
                sgi.levelLabel.text = gd.level >= GoddessLobby.Instance.GetMaxLevel() ? Localization.Get("@Max") : Localization.Get("@Lv") + gd.level.ToString("00");
                sgi.goddessSprite.spriteName = "goddess" + gd.id;
				sgi.goddessSprite.color = Color.white;
				sgi.attributeSprite.spriteName = "att" + GoddessLobby.Instance.GetGoddessAttribute(gd.id);
			}
			
			sgi.gameObject.SetActive(true);
		}

		for(int i = 0; i < PlayerData.Instance.goddessDatas.Count; i++)
		{
			GoddessData gd = PlayerData.Instance.goddessDatas[i];
			
			if(gd.id <= mapMaxChap)// goddesses up to the max chapter are already shown above
				continue;

			ShowGoddessItem sgi = showGoddessItems[count++];
			sgi.goddessData = gd;

			sgi.nameLabel.text = GoddessLobby.Instance.GetGoddessName(gd.id);
            sgi.levelLabel.text = gd.level >= GoddessLobby.Instance.GetMaxLevel() ? Localization.Get("@Max") : Localization.Get("@Lv") + gd.level.ToString("00");
            sgi.goddessSprite.spriteName = "goddess" + gd.id;
			sgi.attributeSprite.spriteName = "att" + GoddessLobby.Instance.GetGoddessAttribute(gd.id);

			sgi.gameObject.SetActive(true);
		}

		grid.Reposition();
	}
}
