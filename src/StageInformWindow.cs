/*
 * Pools reward item objects for this window. Set must run first, because it creates the stack and
 * loads eight hidden items placed at rewardItemStartLocalPos plus i times rewardItemIntervalPos.
 * PopRewardItem reuses a pooled item, or loads a new one at the parent's origin when the stack is
 * empty. PushRewardItem hides an item and returns it to the pool. ShutDown returns every child of
 * rewardItemsParent that is not already pooled, then hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageInformWindow : SystemBackBase
{
    public UILabel stageNameLabel;
    public UILabel heartCountLabel;
    [HideInInspector]
    public Stack<RewardItem> rewardItems;
    public Transform rewardItemsParent;
    public Vector3 rewardItemStartLocalPos;
    public Vector3 rewardItemIntervalPos;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    public void Set()
    {
        rewardItems = new Stack<RewardItem>();

        for(int i=0; i<8; i++)
        {
            GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", rewardItemsParent, rewardItemStartLocalPos + rewardItemIntervalPos * i, Vector3.one);
            // Stack order means the item placed at slot 7 is popped first and the item at slot 0
            // last.
            rewardItems.Push(go.GetComponent<RewardItem>());
            go.GetComponent<RewardItem>().isGet = true;
            go.SetActive(false);
        }
    }

    public RewardItem PopRewardItem()
    {
        if(rewardItems.Count > 0)
        {
            RewardItem item = rewardItems.Pop();
            item.gameObject.SetActive(true);
            return item;
        }
        else
        {
            GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", rewardItemsParent, Vector3.zero, Vector3.one);
            go.GetComponent<RewardItem>().isGet = true;
            return go.GetComponent<RewardItem>();
        }
    }

    public void PushRewardItem(RewardItem ri)
    {
        rewardItems.Push(ri);
        ri.gameObject.SetActive(false);
    }

    public void ShutDown()
    {
        foreach(Transform tr in rewardItemsParent)
        {
            RewardItem ri = tr.GetComponent<RewardItem>();
            // The Contains check keeps an item that is already pooled from being pushed a second
            // time.
            if(!rewardItems.Contains(ri))
                PushRewardItem(ri);
        }
        gameObject.SetActive(false);
    }
}
