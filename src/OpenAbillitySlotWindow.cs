/*
 * Confirmation window for unlocking an ability slot. ShowWindow asks AbillityLobby for the slot's
 * materials as a flat array of type and count pairs. It shows one pooled RewardItem per material,
 * with the owned amount against the required one, and disables the confirm button when any
 * material is short; a null array shows the free notice instead. OnLetsStartLevelUp waits for the
 * server to open the slot, refreshes the ability window and closes itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Coroutine = System.Collections.IEnumerator;

public class OpenAbillitySlotWindow : SystemBackBase
{
    public GameObject showFreeObj;
    public UILabel label_Status;

    /// <summary>
    /// _rewardItemList is the pool, which grows as needed and never shrinks. _workingItemList holds
    /// only the items shown for the current slot.
    /// </summary>
    List<RewardItem> _rewardItemList;
    List<RewardItem> _workingItemList;

    /// <summary>
    /// Number of pooled items created so far.
    /// </summary>
    int _curShowMatCount;
    bool _isAwake;
    int _slotIdx;

    void OnDestroy(){
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    /// <summary>
    /// The guard lets ShowWindow run this setup itself when it is called before Unity has awakened
    /// the object, without the setup running twice.
    /// </summary>
    void Awake(){ if (_isAwake) { return; } _isAwake = true;
        _curShowMatCount = 1;
        _rewardItemList = new List<RewardItem>();
        _workingItemList = new List<RewardItem>();
        MakeRewardItem(_curShowMatCount);
    }

    void MakeRewardItem(int count){
        for (int i = 0; i < count; ++i) {
            GameObject wi = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", this.transform, Vector3.zero, Vector3.one);
            _rewardItemList.Add(wi.GetComponent<RewardItem>());
            wi.SetActive(false);
        }
    }

    public void ShowWindow(int slotIdx){
        if (!_isAwake) { Awake(); }
        _slotIdx = slotIdx;

        print("SlotIdx=" + slotIdx);
        this.gameObject.SetActive(true);

        // Items from the previous opening are hidden before the new set is chosen.
        foreach (var rewardItem in _workingItemList) {
            rewardItem.gameObject.SetActive(false);
        }
        _workingItemList.Clear();

        var isLack = false;
        var unLockMats = AbillityLobby.Instance.GetUnLockMats(slotIdx);
        if( unLockMats == null)
        {
            showFreeObj.SetActive(true);
        }
        else{
            showFreeObj.SetActive(false);

            // The array holds (type, count) pairs. A six-value array gives three materials, and
            // with one pooled item that means two more are created.
            var count = unLockMats.Length / 2;
            if( count > _curShowMatCount)
            {
                MakeRewardItem(count - _curShowMatCount);
                _curShowMatCount = count;
            }

            for( var i = 0; i< count; i++)
            {
                var rewardItem = _rewardItemList[i];
                rewardItem.gameObject.SetActive(true);
                _workingItemList.Add(rewardItem);

                rewardItem.rewardType = unLockMats[i * 2];
                rewardItem.rewardCount = unLockMats[i * 2 + 1];

                int curCount;
                // curCount receives the owned amount, which is shown against the required amount
                // below. A shortfall swaps the first sprite for the lack frame and marks the
                // window as short.
                if (!LobbyManager.Instance.IsCanConsume(rewardItem.rewardType, rewardItem.rewardCount, out curCount, false)) {
                    isLack = true;
                    rewardItem.sprites[0].atlas = LobbyManager.Instance.commonAtlas;
                    rewardItem.sprites[0].spriteName = "selected_Lack";
                    rewardItem.sprites[0].localSize = Vector2.one * 144;
                }

                StageInformLobby.Instance.GetRewardsIcon(rewardItem, curCount, rewardItem.rewardCount, 144);
            }
        }

        if (isLack) {
            label_Status.text = (Localization.Get("@LackOfMat"));
            label_Status.color = Color.red;
            // The confirm button's collider stays off while any material is short, so the open
            // request cannot be started from it.
            label_Status.transform.parent.GetComponent<Collider>().enabled = false;
        } else {
            label_Status.text = (Localization.Get("@OpenAbility"));
            label_Status.color = Color.white;
            label_Status.transform.parent.GetComponent<Collider>().enabled = true;
        }

		// Layouts exist only for one item, centred, and for ten items, in two rows of five spaced
		// 160 apart. Any other count keeps the items' current positions.
		switch (_workingItemList.Count)
		{
		case 1:
			_workingItemList[0].transform.localPosition = Vector3.zero;
			break;

		case 10:
			_workingItemList[0].transform.localPosition = new Vector3(-320, 80, 0);
			_workingItemList[1].transform.localPosition = new Vector3(-160, 80, 0);
			_workingItemList[2].transform.localPosition = new Vector3(0, 80, 0);
			_workingItemList[3].transform.localPosition = new Vector3(160, 80, 0);
			_workingItemList[4].transform.localPosition = new Vector3(320, 80, 0);
			_workingItemList[5].transform.localPosition = new Vector3(-320, -80, 0);
			_workingItemList[6].transform.localPosition = new Vector3(-160, -80, 0);
			_workingItemList[7].transform.localPosition = new Vector3(0, -80, 0);
			_workingItemList[8].transform.localPosition = new Vector3(160, -80, 0);
			_workingItemList[9].transform.localPosition = new Vector3(320, -80, 0);
			break;
		}
    }

    public void OnLetsStartLevelUp() {
        StartCoroutine( _LetsOpenSlot(_slotIdx) );
    }
    /// <summary>
    /// The window closes only after the server call returns, and the slot display is refreshed with
    /// -1 just before.
    /// </summary>
    Coroutine _LetsOpenSlot(int slotIdx) {
        yield return ConnectServer.Instance.WaitOpenSlot(slotIdx);
        AbillityLobby.Instance.abillityWindow.UpdateSlot(-1);
        this.gameObject.SetActive(false);
    }
}
