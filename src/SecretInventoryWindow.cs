/*
 * Lays out the SecretShopManager's owned secret items in a window, reusing the manager's shared
 * havingItemList slots. Slots before curShowingItemCount are left alone. Every slot from there on
 * is hidden, then one slot is filled per entry of havingItemInformList and placed on a six-column
 * grid. Show needs a focused character, and OnShutDown hides those slots and the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SecretInventoryWindow : MonoBehaviour
{
    public void Show()
    {
        if (PlayManager.Instance.focusingCharac == null)
            return;

        this.gameObject.SetActive(true);

        UpdateSlot();
    }

    public void UpdateSlot()
    {
        int count = Singleton<SecretShopManager>.Instance.curShowingItemCount;
        List<SecretItem> havingItemList = Singleton<SecretShopManager>.Instance.havingItemList;
        List<SecretShopManager.HavingItemInform> havingItemInformList = Singleton<SecretShopManager>.Instance.havingItemInformList;

        // Hiding the whole owned region first keeps slots left over from a longer earlier list
        // from staying visible.
        for (int i = count; i < havingItemList.Count; i++)
        {
            havingItemList[i].gameObject.SetActive(false);
        }

        Vector3 startPos = new Vector3(990.77f, 0.9f, -5f);
        int havingCount = havingItemInformList.Count;
        for (int i = 0; i < havingCount; i++)
        {
            // Needs havingItemList.Count to be at least count + havingCount.
            havingItemList[i + count].Show(havingItemInformList[i]);
            // The column is i % 6 and the row is i / 6, so i = 7 sits one column right and one row
            // down, at startPos + (3.695, -4.55, 0).
            havingItemList[i + count].transform.localPosition = startPos + Vector3.right * (3.695f * (i % 6)) + Vector3.down * (4.55f * (i / 6));
        }
    }

    IEnumerator _UpdateSlot()
    {
        int count = Singleton<SecretShopManager>.Instance.curShowingItemCount;
        List<SecretItem> havingItemList = Singleton<SecretShopManager>.Instance.havingItemList;
        List<SecretShopManager.HavingItemInform> havingItemInformList = Singleton<SecretShopManager>.Instance.havingItemInformList;

        for (int i = count; i < havingItemList.Count; i++)
        {
            havingItemList[i].gameObject.SetActive(false);
        }

        Vector3 startPos = new Vector3(990.77f, 0.9f, -5f);
        int havingCount = havingItemInformList.Count;
        for(int i = 0; i < havingCount; i++)
        {
            while (i + count >= havingItemList.Count)
                yield return null;
            havingItemList[i + count].Show(havingItemInformList[i]);
            havingItemList[i + count].transform.localPosition = startPos + Vector3.right * (3.695f * (i % 6)) + Vector3.down * (4.55f * (i / 6));
        }
    }

    public void OnShutDown(GameObject go)
    {
        // Only the owned region is hidden; the slots before count are left as they are.
        int count = Singleton<SecretShopManager>.Instance.curShowingItemCount;
        List<SecretItem> havingItemList = Singleton<SecretShopManager>.Instance.havingItemList;
        for (int i = count; i < havingItemList.Count; i++)
        {
            havingItemList[i].gameObject.SetActive(false);
        }
        this.gameObject.SetActive(false);
    }
}
