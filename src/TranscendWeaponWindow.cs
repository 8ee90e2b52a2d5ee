/*
 * Lets the player pick a base weapon and a material weapon, sends a transcend request to the
 * server and shows the result. transcendWeaponDatas holds the two picks, and every click handler
 * branches on which slots are filled. UpdateList rebuilds the candidate list for the scroll panel,
 * whose UpdateAi callback points each icon's click at OnClickWeaponIconItem. UpdateAi saves the
 * icon's earlier handlers in prevWeaponIconClickEvents so that OnDisable can put them back.
 * ClearAll resets both picks and the UI, and it runs on enable, on disable and after every server
 * reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TranscendWeaponWindow : SystemBackBase {
    public TranscendFailWindow transcendFailWindow;
    /// <summary>
    /// A null slot means nothing is chosen yet. The material slot is only filled while a base is
    /// set.
    /// </summary>
    public WeaponData[] transcendWeaponDatas = new WeaponData[2]; // 0 : 베이스강화, 1 : 강화재료무기
    public ShowCostItem showCostItem;
    public ActiveButtonItem transcendButtonItem;
    public UILabel informLabel;
    public ShowWeaponItem baseWeaponItem;
    public WeaponIconItem matWeaponIconItem;
    public UIWidget[] transcendButtonWidgets;
    public GameObject informStrObj;
    public List<WeaponData> transcendableWeaponList;
    public UIGrid grid;
    public UIDraggablePanel2 udp2;
    public Dictionary<WeaponIconItem, List<EventDelegate>> prevWeaponIconClickEvents;
    public UILabel percentLabel;
    public TranscendBenefitItem benefitItem;

    void OnDestroy() {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    void OnEnable() {
        ClearAll();
        base.OnEnable();
        // The dictionary must exist before Init, because Init reaches UpdateAi through the panel
        // and UpdateAi records icons here.
        prevWeaponIconClickEvents = new Dictionary<WeaponIconItem, List<EventDelegate>>();
        foreach (GameObject go in baseWeaponItem.grades)
            go.SetActive(false);
        Init();
        // The cost stays at 0 gold and the button stays inactive until a material is chosen.
        showCostItem.ShowCost(RewardType.gold, 0);
        transcendButtonItem.Active(false);
        LobbyManager.Instance.defaultWindow.SetShowGold(5, new Vector3(-106f, 421, 0));
    }

    void OnDisable() {
        ClearAll();
        base.OnDisable();
        // Clears the equip mark on every icon in the grid before the panel items are removed.
        foreach(Transform t in grid.transform){
            WeaponIconItem wii = t.GetComponent<WeaponIconItem>();
            wii.EquipCheck = false;
        }
        udp2.RemoveAll(false);
        LobbyManager.Instance.defaultWindow.ResetShowGold();
        // Gives each rewired icon back the click handlers it had before UpdateAi replaced them.
        ReassignWeaponIconClickEvent();
    }

    /// <summary>
    /// Clears each recorded icon's onClick and re-adds the saved delegates in their original order.
    /// It then empties the record so the next opening captures the handlers afresh.
    /// </summary>
    void ReassignWeaponIconClickEvent() {
        foreach (KeyValuePair<WeaponIconItem, List<EventDelegate>> kv in prevWeaponIconClickEvents) {
            WeaponIconItem wii = kv.Key;
            List<EventDelegate> eventList = kv.Value;
            UIEventTrigger trg = wii.gameObject.GetComponent<UIEventTrigger>();
            trg.onClick.Clear();
            for (int i = 0; i < eventList.Count; i++) {
                trg.onClick.Add(eventList[i]);
            }
        }
        prevWeaponIconClickEvents.Clear();
    }


    /// <summary>
    /// Shows the base-weapon candidates and empties both slot displays, but does not touch the
    /// selection array itself.
    /// </summary>
    public void Init(){
        UpdateList(false);
        baseWeaponItem.Clear();
        matWeaponIconItem.Clear();
        ShowInformStr(Localization.Get("@SelectTranscendBaseWeapon"));
    }

    /// <summary>
    /// Material mode lists unequipped weapons of level 40 or more that share the base's weaponId,
    /// and the base itself can appear there. Base mode lists unequipped weapons with an id from 300
    /// to 389 that are at max level and have fewer than 6 transcends. Both modes sort by weaponId,
    /// then by transcendCount descending.
    /// </summary>
    void UpdateList(bool isTurnToSelectMat) {
        if(isTurnToSelectMat==true)
            transcendableWeaponList = new List<WeaponData>(PlayerData.Instance.weaponDatas.Where(wd => wd.weaponId == transcendWeaponDatas[0].weaponId && wd.level >= 40 && !PlayerData.Instance.weaponEquipData.wds.Contains(wd)).OrderBy(wd => wd.weaponId).ThenByDescending(wd => wd.transcendCount));
        else
			transcendableWeaponList = new List<WeaponData>(PlayerData.Instance.weaponDatas.Where(wd => wd.weaponId >= 300 && wd.weaponId < 390 && wd.level >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(wd) && wd.transcendCount < 6 && !PlayerData.Instance.weaponEquipData.wds.Contains(wd)).OrderBy(wd => wd.weaponId).ThenByDescending(wd => wd.transcendCount));
		
        // The panel receives only the count and calls UpdateAi for each row it fills.
        udp2.Init(transcendableWeaponList.Count, UpdateAi);
    }

    /// <summary>
    /// Rows past the end of the list are left unchanged.
    /// </summary>
    void UpdateAi(UIListItem uli, int idx, bool isUpdateAll) {
        if (idx >= transcendableWeaponList.Count)
            return;

        WeaponIconItem wii = uli.wii;
        // 원래 붙어있는 리스너는 제거
        if (prevWeaponIconClickEvents.Count == 0 || !prevWeaponIconClickEvents.Keys.Contains(wii)) {
            UIEventTrigger trg = wii.gameObject.GetComponent<UIEventTrigger>();
            if (trg.onClick != null) {
                List<EventDelegate> delegates = new List<EventDelegate>();
                for (int i = 0; i < trg.onClick.Count; i++) {
                    delegates.Add(trg.onClick[i]);
                }
                prevWeaponIconClickEvents.Add(wii, delegates);
                trg.onClick.Clear();
            }

            // The delegate calls OnClickWeaponIconItem by name, passing this icon as its argument,
            // so renaming that method breaks every icon click.
            EventDelegate e = new EventDelegate(this, "OnClickWeaponIconItem");
            e.parameters[0] = new EventDelegate.Parameter(wii);
            trg.onClick.Add(e);
        }

        WeaponData wd = transcendableWeaponList[idx];
        wii.SetWeaponData(wd);
        int weaponTableId = wd.weaponTableId;
        // The row is checked when its weaponTableId matches either pick. Check is reassigned on
        // every call so a row never keeps the mark of a weapon it showed before.
        bool hasContinue = false;
        for(int i=0;i<transcendWeaponDatas.Length;++i){
            if(transcendWeaponDatas[i] != null && weaponTableId == transcendWeaponDatas[i].weaponTableId){
                wii.Check = true;
                hasContinue = true;
                break;
            }
        }
        if(!hasContinue){
            wii.Check = false;
        }
        wii.transform.localScale = Vector3.one * 0.9f;
    }

    /// <summary>
    /// Shows 0% until a material is chosen. After that, the chance depends only on the base weapon:
    /// element 0 is the base rate and element 1 is an extra rate, both fractions converted to
    /// percent.
    /// </summary>
    void UpdateTranscendSuccessPercent() {
        if(transcendWeaponDatas[1] == null) {
            percentLabel.text = "0%";
            return;
        }

        float[] nowPercents = Singleton<WeaponDataManager>.Instance.GetSuccesspercentForTranscend(transcendWeaponDatas[0]);
        float per = nowPercents[0] * 100;
        float extraPer = nowPercents[1] * 100;
        // The extra part is shown only when it is above 0.001%. For example, 0.3 and 0.05 display
        // as 30% followed by (+5.0%) in the label's color markup.
        if(extraPer > 0.001f)
            percentLabel.text = per.ToString("0") + "%[00FF00](+" + extraPer.ToString("0.0") + "%)";
        else
            percentLabel.text = per.ToString("0") + "%";
    }

    /// <summary>
    /// default(Color) means no color was given, so a caller cannot ask for fully transparent black;
    /// it becomes the default color below.
    /// </summary>
    public void ShowInformStr(string str, Color textColor = default(Color)) {
        if (textColor.Equals(default(Color))) {
            textColor = new Color(0.91f, 0.71f, 0.005f, 1f);
        }
        // Turning the object off and back on re-runs its enable logic, even when it was already
        // showing.
        informStrObj.SetActive(false);
        informStrObj.SetActive(true);
        UILabel informLbl = informStrObj.GetComponentInChildren<UILabel>();
		informLbl.text = str;
        informLbl.color = textColor;
    }

    void SetTranscendBaseWeapon(WeaponData wd){
        baseWeaponItem.SetWeaponDataToTranscend(wd);
        // Slot 0 must be set before UpdateList(true), because the material filter reads its
        // weaponId.
        transcendWeaponDatas[0] = wd;
        UpdateList(true);
        ShowInformStr(Localization.Get("@SelectTranscendMatWeapon"));
        UpdateTranscendSuccessPercent();

        benefitItem.ShowBenefit(transcendWeaponDatas[0]);
    }

    void ClearAll(){
        baseWeaponItem.Clear();
        // The material is removed first because RemoveMatWeapon rebuilds the list in material
        // mode, which reads slot 0. Clearing slot 0 afterwards rebuilds the list in base mode.
        if(transcendWeaponDatas[1] != null)
            RemoveMatWeapon();
        if(transcendWeaponDatas[0] != null){
            transcendWeaponDatas[0] = null;
            // The list is rebuilt only when a base was set.
            UpdateList(false);
        }
        ShowInformStr(Localization.Get("@SelectTranscendBaseWeapon"));
        UpdateTranscendSuccessPercent();

        benefitItem.ShutDown();
    }

    void SetMatWeapon(WeaponIconItem wii){
        WeaponData wd = wii.weaponData;
        matWeaponIconItem.SetWeaponData(wd);
        transcendWeaponDatas[1] = wd;
        // Marks the clicked icon at once rather than waiting for a row redraw.
        wii.Check = true;
        ShowInformStr(Localization.Get("@LetWeaponTranscend"), new Color(0.1f, .85f, .1f, 1));
        UpdateTranscendSuccessPercent();
        // The price depends only on the base weapon's current transcendCount.
        showCostItem.ShowCost(RewardType.gold, Singleton<WeaponDataManager>.Instance.GetTranscendPrice(transcendWeaponDatas[0].transcendCount));
        transcendButtonItem.Active(true);
    }

    void RemoveMatWeapon(){
        matWeaponIconItem.Clear();
        transcendWeaponDatas[1] = null;
        // Rebuilding the list redraws the checks, so the removed material's icon loses its mark.
        UpdateList(true);
        ShowInformStr(Localization.Get("@SelectTranscendMatWeapon"));
        UpdateTranscendSuccessPercent();
        showCostItem.ShowCost(RewardType.gold, 0);
        transcendButtonItem.Active(false);
    }

    #region 버튼바인딩
    /// <summary>
    /// With no base, the click sets the base. Clicking the base again clears everything. With a
    /// base but no material, the click sets the material, and clicking the material again removes
    /// it. Any other icon is ignored while both slots are filled.
    /// </summary>
    public void OnClickWeaponIconItem(WeaponIconItem icon){
        if(transcendWeaponDatas[0] == null){
            SetTranscendBaseWeapon(icon.weaponData);
        }else if(transcendWeaponDatas[0] == icon.weaponData){
            ClearAll();
        }else if(transcendWeaponDatas[1] == null){
            SetMatWeapon(icon);
        }else if(transcendWeaponDatas[1] == icon.weaponData){
            RemoveMatWeapon();
        }
    }

    public void OnClickTranscendBase(){
        if(transcendWeaponDatas[0] == null)
            return;
        ClearAll();
    }

    public void OnClickTranscendMat(){
        if(transcendWeaponDatas[1] == null)
            return;
        RemoveMatWeapon();
    }

    public void OnLetsDescend(){
        // Captured when the button is pressed. The reply handler updates and displays this
        // reference even though ClearAll empties the slots.
        WeaponData baseWd = transcendWeaponDatas[0];


        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(
            Localization.Get("@TranscendConfirmStr"), RewardType.gold, Singleton<WeaponDataManager>.Instance.GetTranscendPrice(transcendWeaponDatas[0].transcendCount), 0,
            delegate(RewardType priceType, int price, int val){
                WeaponData baseWd2 = transcendWeaponDatas[0];
                WeaponData matWd2 = transcendWeaponDatas[1];
                // The slots are read again at confirmation time, so the request carries whatever
                // picks are current when the player confirms.
                ConnectServer.Instance.WaitTranscendUpWeapon(transcendWeaponDatas[0], transcendWeaponDatas[1],
                    delegate(bool success, int[] datas) {
                        // The reply array holds, in order, the new transcendCount, the new
                        // transcend exp and two stat values. Count and exp are applied to the base
                        // weapon whether or not the attempt succeeded.
                        int transcendCount = datas[0];
                        int transcendExp = datas[1];
                        int stat0 = datas[2];
                        int stat1 = datas[3];
                        // The old exp is read before it is overwritten so the fail window can
                        // animate from it.
                        int preExp = baseWd.transcendExp;
                        baseWd.transcendCount = transcendCount;
                        baseWd.transcendExp = transcendExp;
                        // ClearAll runs after the base weapon is updated, so a weapon that has
                        // reached transcendCount 6 drops out of the rebuilt base list.
                        ClearAll();
                        if(success) {
                            // A stat value of 0 or less leaves that stat unchanged.
                            if(stat0 > 0)
                                baseWd.stat[0] = stat0;
                            if(stat1 > 0)
                                baseWd.stat[1] = stat1;
                            WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(baseWd, -1, WeaponInformType.transcend);

                            // Finds the row still showing this weapon, by reference, and refreshes
                            // it so it shows the new transcend state.
                            foreach(Transform t in udp2.gridObj.transform) {
                                if(t.GetComponent<WeaponIconItem>().weaponData == baseWd) {
                                    t.GetComponent<WeaponIconItem>().SetWeaponData(baseWd);
                                    break;
                                }
                            }

                            // The chat notice is only sent when a chat window exists.
                            if(Singleton<ChatManager>.Instance.chatWindow != null)
                                Singleton<ChatManager>.Instance.chatWindow.NoticeTranscendWeapon(baseWd.weaponId, baseWd.transcendCount, baseWd.stat);
						}
						else {
							// The fail window animates from preExp up to the exp the server
							// returned.
							transcendFailWindow.ShowFail(baseWd, preExp);
						}
					}
					);        
            }, 
            false, "확인", "취소", false, null
        );
    }
    #endregion
}
