/*
 * Scrollable list of abyss milestone rewards, one row for every fifth floor. SuccessGetRewardList
 * turns the server's per-floor reward table into AbyssRewardInform entries. OnEnable hands their
 * count to the draggable panel, which calls UpdateWii for each row it binds. UpdateList marks one
 * entry received, then toggles the object off and on so that OnDisable clears the rows and
 * OnEnable rebuilds them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Coroutine = System.Collections.IEnumerator;

public class AbyssRewardsWindow : SystemBackBase {
    public UIDraggablePanel2 udp2;
    public List<AbyssRewardInform> abyssRewardInforms;

    void OnDestroy() {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    public void SuccessGetRewardList(int level, IntVector2[][] dataVecs) {
        abyssRewardInforms = new List<AbyssRewardInform>();
        // Level arrives as a floor id offset by 1000; after this line it is the number of cleared
        // floors.
        level -= 1000;
        // Only every fifth entry (indices 4, 9, 14 and so on) is a milestone, and its first vector
        // is the reward. With level 1012, indices 4 and 9 pass level > i and become recved, while
        // index 14 stays cannotRecv.
        for (int i = 4; i < dataVecs.Length; i += 5) {
            int type = dataVecs[i][0].x;
            int count = dataVecs[i][0].y;
            var recvType = AbyssRewardRecvType.cannotRecv;
            if (level > i) {
                recvType = AbyssRewardRecvType.recved;
            }
            abyssRewardInforms.Add(new AbyssRewardInform(type, count, recvType));
        }
    }

    void OnEnable() {
        // abyssRewardInforms must already be set when the window is enabled.
        udp2.Init(abyssRewardInforms.Count, UpdateWii);
    }
    void OnDisable() {
        base.OnDisable();
        udp2.RemoveAll(false);
    }

    void UpdateWii(UIListItem uli, int idx, bool isUpdateAll) {
        if (idx >= abyssRewardInforms.Count) { return; }
        var item = uli.Target.GetComponent<AbyssRewardItem>();
        int rewardType = abyssRewardInforms[idx].rewardType;
        int rewardCount = abyssRewardInforms[idx].rewardCount;
        AbyssRewardRecvType recvType = abyssRewardInforms[idx].recvType;
        var ri = item.rewardItem;
        ri.rewardType = rewardType;
        StageInformLobby.Instance.GetRewardsIcon(ri, rewardCount, -1, 144);
        item.idx = idx;


        // Row idx stands for floor (idx + 1) * 5, which matches data index 4 + 5 * idx.
        item.titleLabel.text = string.Format(Localization.Get("@AbyssFirstClearReward"), (idx + 1) * 5);

        item.nameLabel.text = StageInformLobby.Instance.GetRewardsFullName(rewardType, rewardCount);

        // The receive button's collider is active only for canRecv.
        item.recvButtonSprite.transform.parent.GetComponent<Collider>().enabled =
            (recvType == AbyssRewardRecvType.canRecv);

        item.recvTagSprite.enabled = (recvType == AbyssRewardRecvType.recved);
        // The enum's integer value picks the text key, so the enum order has to line up with those
        // keys.
        item.recvLabel.text = Localization.Get("@AbyssRewardRecv" + (int)recvType);

    }
    public void UpdateList(int reqIdx) {
        abyssRewardInforms[reqIdx].recvType = AbyssRewardRecvType.recved;
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        LobbyManager.Instance.LetsConfirmAll();
    }

    public enum AbyssRewardRecvType {
        recved = 0,
        canRecv,
        cannotRecv,
    }

    public class AbyssRewardInform {
        public int rewardType;
        public int rewardCount;
        public AbyssRewardRecvType recvType;
        public AbyssRewardInform(int rewardType_, int rewardCount_, AbyssRewardRecvType recvType_) {
            rewardType = rewardType_;
            rewardCount = rewardCount_;
            recvType = recvType_;
        }
    }
}
