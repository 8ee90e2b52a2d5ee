/*
 * Skill-point screen. Awake loads the skill prefabs from Resources into a key-to-skill map and
 * into per-tab key lists. Tapping a tab feeds that tab's keys into the draggable list, which binds
 * each row through UpdateSkillPoints, and then the first matching skill is clicked automatically.
 * The reset button shows a pass or a 50-jewel cost, and confirming sends a reset request to the
 * server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SkillPointWindow : MonoBehaviour
{
    public UIDraggablePanel2    udp2;

    public ShowSPStatItem        curSpStatItem;
    public ShowSPStatItem        nextSpStatItem;

    public UISprite                spInformSprite;
    public UISprite                arrowSprite;

    public UILabel                havingPointLabel;
    public UILabel                spNameLabel;
    public UILabel                needPointLabel;

    public GameObject            buyButtonObj;
    public GameObject            buyMaxButtonObj;
    public UILabel               maxLearnCountLabel;
    public UILabel               maxLearnCostLabel;

    public UILabel               curScoreLabel;
    /// <summary>
    /// Keys are the prefab numbers found by Awake; values are the prefabs' SkillPointBase
    /// components.
    /// </summary>
    public Dictionary<int, SkillPointBase> skillPointDic;
    public List<int>[]                     skillPointIdxList;

    public                        int count_Max;

    public UISprite               resetIconSprite;
    public UILabel                resetPriceLabel;

    /// <summary>
    /// Tab id of the last selection, used to pick the key list for row binding and for the
    /// auto-click.
    /// </summary>
    private                     int _tappedIdx;

    public                        int count_One = 1;

    private                        bool _isAwaked = false;
    
    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
    
    public void Awake()
    {
        if (_isAwaked)
            return;
        _isAwaked = true;

        count_One = 1;

        LobbyManager.Instance.UpdateMedal();

        SkillPointLobby.Instance.showPeak = GameManager.Instance.LoadPrefab("SkillPoints/Prefabs/ShowPeak",
            udp2.transform, Vector3.zero, Vector3.one);

        // There is one list per tab type below max, so every skill's tapIdx must be below max.
        skillPointIdxList = new List<int>[(int)SkillPointTapType.max];
        for (int i = 0; i < (int)SkillPointTapType.max; i++)
            skillPointIdxList[i] = new List<int>();
        
        skillPointDic     = new Dictionary<int, SkillPointBase>();
        
        var j = 0;
        while (true)
        {
            var prefab = Resources.Load("SkillPoints/Prefabs/" + j) as GameObject;
            if (prefab == null)
            {
	            // On a missing prefab, a multiple of 100 tries the next number; any other number
	            // jumps to the next hundred. With prefabs 0 to 2 present, 3 misses and moves to
	            // 100, 100 misses to 101, and 101 misses to 200.
	            if(j % 100 == 0)
		            j += 1;
	            else
		            j = j / 100 * 100 + 100;

                // 최대 유저 레벨보다 높은 스킬인덱스는 스킵
                if (j > LobbyManager.Instance.MAX_USERLEVEL_GRADE * 100)
                    break;
                
                continue;
            }

            var script = prefab.GetComponent<SkillPointBase>();

            // Keys only increase, so Add never meets a duplicate; the upper bound is checked only
            // after a miss.
            skillPointDic.Add(j, script);
            skillPointIdxList[(int) script.tapIdx].Add(j);
            
            j += 1;
        }
    }

    public void OnEnable()
    {
        // A held reset pass shows a cost of one pass; otherwise the button shows 50 jewels,
        // matching the price given to the confirm window.
        if (Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_ResetSkillPoint))
        {
            resetIconSprite.atlas = LobbyManager.Instance.inventoryAtlas;
    		resetIconSprite.spriteName = 100001.ToString();
    		resetPriceLabel.text = "x1";
        }
        else
        {
            resetIconSprite.atlas = LobbyManager.Instance.commonAtlas;
            resetIconSprite.spriteName = "jewel";
            resetPriceLabel.text = "50";
        }
    }

    public void OnTap(bool isOn, int id, Transform tf)
    {
        if (isOn == true)
        {
            // Selecting lifts every widget under the tab by 3 depth and deselecting lowers it by
            // 3, so a paired select and deselect restores the original depths.
            foreach (var w in tf.GetComponentsInChildren<UIWidget>())
                w.depth += 3;

            var lb        = tf.GetComponentInChildren<UILabel>();
            lb.gradientTop    = new Color32(255, 254, 251, 255);
            lb.gradientBottom = new Color32(227, 187, 100, 255);
            
            var sp        = tf.GetComponentInChildren<UISprite>();
            sp.spriteName = sp.spriteName.Replace("_P", string.Empty) + "_P";
            
            _tappedIdx    = id;

            // Rebuilds the draggable list with one row per key of this tab.
            udp2.Init(skillPointIdxList[(int) id].Count, UpdateSkillPoints, true);
            
            StartCoroutine(_TouchFirstItem());
        }
        else
        {
            foreach (var w in tf.GetComponentsInChildren<UIWidget>())
                w.depth -= 3;

            var lb        = tf.GetComponentInChildren<UILabel>();
            lb.gradientTop    = new Color32(204, 182, 154, 255);
            lb.gradientBottom = new Color32(145, 130, 110, 255);

            var sp = tf.GetComponentInChildren<UISprite>();
            sp.spriteName = sp.spriteName.Replace("_P", string.Empty);
        }
    }

    private IEnumerator _TouchFirstItem()
    {
        SkillPointLobby.Instance.showPeak.SetActive(false);
        yield return null;
        SkillPointLobby.Instance.showPeak.SetActive(true);

        // Clicks the first key of the tab that has a matching row in the list; if no row is found,
        // nothing is clicked.
        foreach (var idx in skillPointIdxList[_tappedIdx])
        {
            var si = SkillPointLobby.Instance.FindSkillItem(skillPointDic[idx]);
            if (si != null)
            {
                si.GetComponent<UIEventTrigger>().OnClick();
                break;
            }
        }
    }

    private void UpdateSkillPoints(UIListItem uli, int idx, bool isUpdateAll)
    {
        // Rejects negative indices and indices at or past the total number of loaded skills across
        // all tabs.
        if (idx >= skillPointDic.Count || idx < 0)
            return;

        var si = uli.Target.GetComponent<SkillItem>();
        // Maps row idx to a key through the current tab's list; for example, row 2 of keys [0, 1,
        // 101] gives 101.
        si.skillPointBase = skillPointDic[skillPointIdxList[_tappedIdx][(int) idx]];
        SkillPointLobby.Instance.UpdateSkillItem(si);
    }

    public void OnResetSkillPoint()
    {
        // Holding a reset pass makes the jewel price 0.
        var price = 50;
        if (Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_ResetSkillPoint))
            price = 0;

        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(
        Localization.Get("@AskResetSkill"), RewardType.jewel, price, 0, Confirm);
    }

    void Confirm(RewardType priceType, int price, int val)
    {
        // Confirming only starts the server's reset-skill-point request.
        ConnectServer.Instance.WaitResetSkillPoint();
    }
}
