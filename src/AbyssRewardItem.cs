/*
 * One row of the abyss milestone reward list. AbyssRewardsWindow fills its labels, icon and
 * receive button and stores the row's list index in idx.
 */
using UnityEngine;
using System.Collections;
using Coroutine = System.Collections.IEnumerator;

public class AbyssRewardItem : MonoBehaviour {
    public UILabel titleLabel;
    public UILabel nameLabel;
    public RewardItem rewardItem;
    public UISprite recvButtonSprite;
    public UISprite recvTagSprite;
    public UILabel recvLabel;
    public int idx;

    void OnDestroy() {
        DestroyLink.Play(this);
    }

    public void OnRecv() {
    }

}
