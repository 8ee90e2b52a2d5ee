using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Firebase.Auth;
using TaldaNix;

/// <summary>
/// Receives NGUI button and touch callbacks for the lobby and forwards each to the screen singleton
/// that owns the behaviour. It keeps no state of its own except the last clicked skill item.
/// </summary>
public class LobbyEventReciever : MonoBehaviour
{
    /// <summary>
    /// Set only by OnClickSkillPointIcon and read by OnUpgradeSkill, so an upgrade before any icon
    /// click passes null to UpgradeSkill.
    /// </summary>
    SkillItem _tempSi = null;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public void ShowMemory()
    {
        GameManager.Instance.UpdateMemory();
        PrintAllTextures();
    }

    public void PrintAllTextures()
    {
        GameManager.Instance.UpdateMemory();
    }

    public void OnCloseParentObj(GameObject button)
    {
        button.transform.parent.gameObject.SetActive(false);

        // Clears the saved-game marker each time a popup parent is closed.
        PlayerPrefs.SetInt("isSaved", 0);
    }

    //! 메인 화면으로 이동합니다.
    public void OnGoToMainScene()
    {
        LobbyManager.Instance.PopStage(true);
    }

    //! 캐릭터 화면으로 이동합니다.
    public void OnGoToCharacScene()
    {
        LobbyManager.Instance.EnterStage(2, true);
    }

    //! 스킬 화면으로 이동합니다.
    public void OnGoToSkillPointScene()
    {
        LobbyManager.Instance.EnterStage(3, true);
    }

    //! 무기 화면으로 이동합니다.
    public void OnGoToWeaponScene()
    {
        // The weapon screen stays locked, with a popup, until the tutorial level reaches 10.
        if(PlayerData.Instance.tutoLevel < 10)
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("@PopUpUnLockText_0"), 45);
        }
        else
        {
            LobbyManager.Instance.EnterStage(4, true);
        }

   }

    //! 캐릭터 도감 화면으로 이동합니다.
    public void OnGoToCharacBookScene()
    {
        LobbyManager.Instance.EnterStage(5, true);
    }

    //! 때매물품(유물) 화면으로 이동합니다.
    public void OnGoToArtifactScene()
    {
        LobbyManager.Instance.EnterStage(6);
    }

    //! 상점 화면으로 이동합니다.
    public void OnClickGoToShopScene()
    {
        OnGoToShopScene();
        StartCoroutine(_OpenShop(2));
    }
    void OnGoToShopScene()
    {
        LobbyManager.Instance.EnterStage(7, true);
    }

    //! 챌린지 화면으로 이동합니다.
    public void OnGoToChallengeScene()
    {
        LobbyManager.Instance.EnterStage(11);
    }

    //! 추출 창을 켭니다.
    public void OnOpenExtractionWindow(bool isExtraction)
    {
        // The blocked-item check applies only on the artifact screen (stage 6). Calls from other
        // screens open the window without it.
        if(LobbyManager.Instance.defaultWindow.curStageType == 6)
        {
            MagicData md = ArtifactLobby.Instance.clickedAd;
            if(md != null)
            {
                // Item 690 cannot be extracted or sold. The popup is shown and neither window
                // opens.
                if(md.itemId == 690)
                {
                    LobbyManager.Instance.PopupMessage(Localization.Get("@AlertCannotExtractOrSell"), 45);
                    return;
                }
            }
        }

        if(isExtraction)
        {
            //! 추출
            LobbyManager.Instance.exctractionWindow.OpenExtractionWindow();
        }
        else
        {
            //! 판매
            LobbyManager.Instance.exctractionWindow.OpenSellWindow();
        }
    }

    //! 옵션 창을 켭니다.
    public void OnOpenOptionWindow(string str)
    {
        LobbyManager.Instance.optionWindowObj.SetActive(true);
    }

    //! 판매 또는 추출 창에서 확인을 누릅니다.
    public void OnConfirm(RewardType priceType, int price, int val)
    {
        LobbyManager.Instance.Confirm(priceType, price, val);
        // The confirm window is hidden after Confirm runs, so it stays visible if Confirm throws.
        LobbyManager.Instance.confirmWindow.gameObject.SetActive(false);
    }

    //! 판매 또는 추출 창에서 취소를 누릅니다.
    public void OnCancel()
    {
        LobbyManager.Instance.confirmWindow.gameObject.SetActive(false);
    }

    //!< 유물 화면에서 마나 강화창을 켭니다.
    public void UpgradeMana()
    {
        ArtifactLobby.Instance.artifactWindow.UpgradeMana();
    }   

    //! 보상 아이템을 누릅니다.
    public void OnPressRewardItem(RewardItem ri)
    {
        StageInformLobby.Instance.PressRewardItem(ri);
    }

    public void OnPressShowInform(InformItem informItem)
    {
        StageInformLobby.Instance.PressInformItem(informItem);
    }

    //! 보상 아이템을 뗍니다.
    public void OnReleaseRewardItem()
    {
        StageInformLobby.Instance.ReleaseRewardItem();
    }

    //! 빠른 수비버튼을 누릅니다.
    public void OnFastDefence()
    {
        StageInformLobby.Instance.FastDefence();
    }

    //! 일일 퀘스트 카드 4종을 습득했을때 보상 컨펌창을 생성합니다.
    public void OnGetEverydayQuestReward(int idx)
    {
        ConnectServer.Instance.WaitCompleteEverydayQuest(idx);
    }

    //! 공식 홈페이지 이동
    public void OnGoToCafe()
    {
        Application.OpenURL("http://cafe.example/community");
    }

    //! 일일 미션 창을 켭니다.
    public void OnShowEverydayQuestWindow()
    {
        MainLobby.Instance.ShowEverydayQuestWindow();
    }
    
    //! 무기 아이콘을 클릭합니다.
    //! 무기 정보 창을 켭니다.
    public void OnClickWeapon(WeaponIconItem wii)
    {
        // Weapon icon clicks do nothing outside the weapon screen, state 4.
        if(LobbyManager.Instance.StageState == 4)
        {
            WeaponLobby.Instance.ClickedWeaponIcon(wii);
        }
    }

    //! 연계 무기 아이콘을 클릭합니다.
    //! 연계 무기 정보 창을 켭니다.
    public void OnClickLinkWeapon(WeaponIconItem wii, int idx)
    {
        if(LobbyManager.Instance.StageState == 4)
        {
            WeaponLobby.Instance.ClickedLinkWeaponIcon(wii, idx);
        }
    }

    //! 무기 정보 창에서 강화 버튼을 누릅니다.
    public void OnShowLevelUpWeaponTap()
    {
        WeaponLobby.Instance.ShowLevelUpWeaponWindow();
    }
    //! 무기 강화창에서 나가기 버튼을 누릅니다.
    public void OnShutDownLevelUpWeaponTap()
    {
        WeaponLobby.Instance.ShutDownLevelUpWeaponWindow();
    }

    //! 무기 정보 창에서 초월 버튼을 누릅니다.
    public void OnShowGradeUpWeaponTap()
    {
        WeaponLobby.Instance.ShowGradeUpWeaponWindow();
    }
    //! 무기 초월창에서 나가기 버튼을 누릅니다.
    public void OnShutDownGradeUpWeaponTap()
    {
        WeaponLobby.Instance.ShutDownGradeUpWeaponWindow();
    }

    //! 무기 정보 창에서 판매(추출) 버튼을 누릅니다.
    public void OnShowSellWeaponTap(bool isExtraction)
    {
        WeaponLobby.Instance.ShowSellWeaponWindow(isExtraction);
    }
    //! 전체 판매(추출) 버튼을 누릅니다.
    public void OnSellAllWeapons(int grade)
    {
        WeaponLobby.Instance.SellAllWeapons(grade);
    }
    //! 무기 판매(추출)창에서 나가기 버튼을 누릅니다.
    public void OnShutDownSellWeaponTap()
    {
        WeaponLobby.Instance.ShutDownSellWeaponWindow();
    }
    //! 무기 정보 창에서 변환 버튼을 누릅니다.
    public void OnShowTranscendWeaponTap()
    {
        WeaponLobby.Instance.ShowTranscendWeaponWindow();
    }
    //! 무기 변환창에서 나가기 버튼을 누릅니다.
    public void OnShutdownTranscendWeaponTap()
    {
        WeaponLobby.Instance.ShutDownTranscendWeaponWindow();
    }

    //! 무기 강화 창에서 강화 버튼을 누릅니다.
    public void OnClickLevelUpWeapon()
    {
        WeaponLobby.Instance.TryWeaponLevelUp();
    }

    //! 무기 승급 창에서 승급 버튼을 누릅니다.
    public void OnRealGradeUpWeapon(int idx)
    {
        WeaponLobby.Instance.TryGradeUp(idx);
    }

    //! 무기 판매(추출) 버튼을 누릅니다.
    public void OnWeaponSell()
    {
        WeaponLobby.Instance.TryWeaponSell();
    }

    //! 무기 보관함에서 현재 해당 무기의 위치를 찾습니다.
    public void OnFindMyPositionInChart(ComposeChartMatItem ccmi)
    {
        // Ids above 500 are ignored, so no chart lookup happens for them.
        if(ccmi.myId > 500)
        {
            return;
        }

        // Any state other than 4, the weapon screen, is treated as the character screen.
        if(LobbyManager.Instance.StageState == 4)
        {
            //! 무기 화면일 때
            WeaponLobby.Instance.FindMyPositionInChart(ccmi);
        }
        else
        {
            //! 캐릭터 화면일 때
            CharacLobby.Instance.FindMyPositionInChart(ccmi);
        }
    }

    //! 현재 보관함 위치에서 이전 보관함 위치로 갑니다.
    public void OnUndoWeaponFindPosition()
    {
        WeaponLobby.Instance.UndoFindPosition();
    }
    //! 무기 정보 창에서 제작 보관함 위치 확인 버튼을 누릅니다.
    public void OnShowWeaponComposeChart()
    {
        WeaponLobby.Instance.ShowComposeChart();
    }

    //! 무기 보관함 창을 끕니다.
    public void OnShutDownWeaponComposeChart()
    {
        WeaponLobby.Instance.ShutDownComposeChart();
    }

    //! 무기 정보 창을 띄웁니다.
    public void OnShowInform(int weaponId)
    {
        // Ids of 499 and above return before characterInform is indexed, which keeps the array
        // access below that bound.
        if(weaponId >= 499)
        {
            return;
        }

        if(CharacLobby.Instance.isShowingComposeChart)
        {
            // The character information is shown only when EvolveExp is at least 10. Otherwise a
            // message explains that the character is not owned.
            if(GameManager.Instance.characterInform[weaponId].EvolveExp < 10) 
            {
                LobbyManager.Instance.PopupMessage(Localization.Get("@CannotShowCharacInformDontHave"), 45);
                return;
            }
            CharacBookLobby.Instance.ShowCharacInform(weaponId, false);
        }
        else
        {
            // This repeats the check above, so it can never be true here.
            if(weaponId >= 499)
            {
                return;
            }
            // Builds a preview WeaponData for the id with level 1 and all five link slots set to
            // -1, so it shows no owned instance.
            WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(new WeaponData(0, weaponId, 1, 0, new int[5], new int[] { -1, -1, -1, -1, -1 }, 0, 0));
        }
    }
    //! 무기 제작 가이드웨이지의 정보 창 켜기 버튼을 누릅니다.
    public void OnShutDownNewSkillAndShowWeaponInform(GameObject openedNewSkillWindow)
    {
        openedNewSkillWindow.SetActive(false);
        WeaponLobby.Instance.weaponWindow.weaponInformWindow.gameObject.SetActive(true);
    }
    //! 무기 정보 창에서 착용 버튼을 누릅니다.
    public void OnEquipInWeaponInform()
    {
        WeaponLobby.Instance.TryEquipWeapon();
    }
    public void OnCancelEquipWeapon()
    {
        WeaponLobby.Instance.CancelEquipWeapon();
    }
    //! 무기 정보 창에서 해제 버튼을 누릅니다.
    public void OnClearInWeaponInform()
    {
        WeaponLobby.Instance.ClearWeapon();
    }
    //! 무기 정보 창에서 나가기 버튼을 누릅니다.
    public void OnExitWeaponInform()
    {
        WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShutDownWeaponInform();
    }

    //! 무기 제작 책상 위의 재료를 제거합니다.
    public void OnClearWeaponMats()
    {
        WeaponLobby.Instance.ClearDesk();
    }
    //! 무기 정보 창에서 해당 무기의 등급을 선택합니다.
    public void OnWeaponGradeTap(bool isOn, int id, Transform tf)
    {
        // An id of -1 takes the separate first-grade path.
        if(id == -1)
        {
            WeaponLobby.Instance.TapGradeFirst(isOn, id, tf);
        }
        else
        {
            WeaponLobby.Instance.TapGrade(isOn, id, tf);
        }
    }

    //! 무기 승급 창에서 승급 연출 창을 끕니다.
    public void OnShutDownWeaponGradeupAnimation()
    {
        WeaponLobby.Instance.weaponWindow.weaponGradeupAnimation.ShutDownWeaponGradeupAnimation();
    }

    //! 무기 아이콘을 누릅니다.
    public void OnPressWeapon(WeaponIconItem wii)
    {
        LobbyManager.Instance.PressWeapon(wii);
    }
    //! 무기 아이콘을 뗍니다.
    public void OnReleaseWeapon()
    {
        LobbyManager.Instance.ReleaseWeapon();
    }
    //! char 1 weapon 2 is_weapon_set
    public void OnChangeWeaponSet(int setIdx)
    {
        WeaponLobby.Instance.ChangeWeaponSet(setIdx);
    }
    //! 무기 강화 창에서 무기 재료 아이콘을 누릅니다.
    public void OnPressMatrialItem(int privateIdx)
    {
        WeaponLobby.Instance.OnPressMaterialItem(privateIdx);
    }
    //! 무기 강화 창에서 무기 재료 아이콘을 뗍니다.
    public void OnReleaseMatrialItem(int privateIdx)
    {
        WeaponLobby.Instance.OnReleaseMaterialItem(privateIdx);
    }





    //! 캐릭터 아이콘을 클릭합니다.
    //! 캐릭터 정보 창을 켭니다.
    public void OnClickCharac(BoolID boolId, CharacIconItem cii)
    {
        CharacLobby.Instance.ClickedCharacIcon(boolId, cii);
    }
    //! 캐릭터 정보 창에서 해당 캐릭터를 선택합니다.
    public void OnCharacTap(bool isOn, int id, Transform tf)
    {
        CharacLobby.Instance.TapClicked(isOn, id, tf);
    }

    //! 캐릭터 정보 창에서 해당 화살표(초월, 승급)를 선택합니다.
    public void OnGradeTap(bool isOn, int id, Transform tf)
    {
        CharacLobby.Instance.TapGrade(isOn, id, tf);
    }
    //! 현재 보관함 위치에서 이전 보관함 위치로 갑니다.
    public void OnUndoFindPosition()
    {
        CharacLobby.Instance.UndoFindPosition();
    }
    //! 캐릭터 보관함 창을 켭니다.
    public void OnShowComposeChart()
    {
        CharacLobby.Instance.ShowComposeChart();
    }
    //! 캐릭터 보관함 창을 끕니다.
    public void OnShutDownComposeChart()
    {
        CharacLobby.Instance.ShutDownComposeChart();
    }
    //! 캐릭터 초월 연출창을 끕니다.
    public void OnShutDownCharacRankUp()
    {
        CharacLobby.Instance.ShutDownCharacRankUp();
    }

    //! 스킬 포인트 창에서 아이콘을 클릭합니다.
    public void OnClickSkillPointIcon(SkillItem si)
    {
        _tempSi = si;
        SkillPointLobby.Instance.UpdateSkillInform(si);
    }
    //! 스킬 포인트 창에서 업그레이드(MAX) 버튼을 누릅니다.
    public void OnUpgradeSkill(int count)
    {
        SkillPointLobby.Instance.UpgradeSkill(_tempSi, count);
    }

    public void OnShowAttack(LobbyCharacSprite cs)
    {
        CharacBookLobby.Instance.ShowAttack(cs);
    }

    //! 유물 강화 버튼을 누릅니다.
    public void OnLevelUpArtifact()
    {
        ArtifactLobby.Instance.ShowLevelUpArtifactWindow();
    }
    //! 유물 강화창에서 나가기 버튼을 누릅니다.
    public void OnShutDownLevelUpArtifact()
    {
        //!< 유물 강화 창을 끕니다.
        ArtifactLobby.Instance.ShutDownLevelUpArtifactWindow();
    }

    //! 유물 초월 버튼을 누릅니다.
    public void OnGradeUpArtifact()
    {
        ArtifactLobby.Instance.ShowGradeUpArtifactWindow();
    }

    //! 유물 초월창에서 나가기 버튼을 누릅니다.
    public void OnShutDownGradeUpArtifact()
    {
        //!< 유물 초월 창을 끕니다.
        ArtifactLobby.Instance.ShutDownGradeUpArtifactWindow();
    }

    //! 유물 판매(추출) 버튼을 누릅니다.
    public void OnSellArtifact(bool isExtraction)
    {
        ArtifactLobby.Instance.ShowSellArtifactWindow(isExtraction);
    }
    //! 유물 판매창에서 나가기 버튼을 누릅니다.
    public void OnShutDownSellArtifact()
    {
        ArtifactLobby.Instance.ShutDownSellArtifactWindow();
    }

    //!< 유물 강화 레벨업 창을 띄웁니다.
    public void OnLetsLevelUpArtifact()
    {
        ArtifactLobby.Instance.ShowLevelUpConfirmWindow();
    }
    //!< 유물 초월 레벨업 창을 띄웁니다.
    public void OnLetsGradeUpArtifact()
    {
        ArtifactLobby.Instance.ShowGradeUpConfirmWindow();
    }
    //!< 유물 판매 창을 띄웁니다.
    public void OnLetsSellArtifact()
    {
        ArtifactLobby.Instance.ShowSellConfirmWindow();
    }

    //! 판매창에서 이동 버튼을 누릅니다.
    public void OnGoToMarket()
    {
    }

    //!<유물 아이콘 클릭했다.
    public void OnClickArtifact(ArtifactItem ai)
    {
        // A long touch on an artifact still ends in a click. The flag swallows that one click and
        // resets itself, so the next tap goes through.
        if(LobbyManager.Instance.IsLongTouched)
        {
            LobbyManager.Instance.IsLongTouched = false;
            return;
        }

        ArtifactLobby.Instance.ClickedArtifact(ai);
    }
    //!<연계 유물 아이콘 클릭했다.
    public void OnClickLinkArtifact(int id, ArtifactItem ai)
    {
        ArtifactLobby.Instance.ClickedLinkArtifact(id, ai);
    }
    //! 유물 정보 창에서 착용 버튼을 누릅니다.
    public void OnEquipInArtifactInform()
    {
        ArtifactLobby.Instance.TryEquipArtifact();
    }
    public void OnCancelEquipArtifact()
    {
        ArtifactLobby.Instance.CancelEquipArtifcat();
    }
    //! 유물 정보 창에서 해제 버튼을 누릅니다.
    public void OnClearInArtifactInform()
    {
        ArtifactLobby.Instance.ClearArtifact();
    }
    //! 유물 정보 창에서 나가기 버튼을 누릅니다.
    public void OnExitArtifactInform()
    {
        ArtifactLobby.Instance.ExitArtifactInformWindow();
    }
    //! 유물 아이콘을 누릅니다.
    public void OnPressArtifact(ArtifactItem ai)
    {
         LobbyManager.Instance.PressArtifact(ai);
    }
    //! 유물 아이콘을 땝니다.
    public void OnReleaseArtifact()
    {
        LobbyManager.Instance.ReleaseArtifact();
    }

    //! 메인 화면에서 진격 기록을 누릅니다.
    public void OnShowDeepStageRecord(int stageId)
    {
        MainLobby.Instance.mainWindow.myInformWindow.OnShowDeepStageData(stageId);
    }


    //! 가이드웨이지 : 튜토 무조건 1단계로 강제진입
    public void OnTutorialGameStart()
    {
        // The tutorial always starts at stage 1 and marks the run as a first play before the scene
        // loads.
        PlayerPrefs.SetInt("stageId", 1);
        PlayerPrefs.SetInt("isFirst", 1);

        TaldaNixManager.LoadScene("ToPlay");
    }

    //! 본 게임 시작
    public void OnGameStart()
    {
        int selectStageId = SelectStageLobby.Instance.SelectStageId.Value;
        int thereIsStoryStage = (int)PlayerData.Instance.TutoLevelWithoutSurve; //! 설문조사 사전등록을 뺀 tutoLevel을 가져옴.
        int stageIdForGenStory = WorldMapLobby.Instance.GetStageIdForGenStory(thereIsStoryStage);

        // The story dialog is only considered when the selected stage is the one WorldMapLobby
        // maps to the current tutorial level. Every other stage starts at once.
        if (selectStageId != stageIdForGenStory)
        {
            StageInformLobby.Instance.GameStart();
            return;
        }

        string dialogKey;
        // The key is built from the tutorial level, so each level has its own one-time dialog
        // flag. For example, level 3 gives "Tuto3_PD".
        dialogKey = "Tuto" + PlayerData.Instance.TutoLevelWithoutSurve + "_PD";
        // A positive stored value for this key skips the dialog and starts the stage directly.
        // Nothing in this method writes the key.
        if (PlayerPrefs.GetInt(dialogKey, 0) > 0)
        {
            // Clears the saved-run marker before starting, on both the skipped-dialog path and the
            // dialog path.
            PlayerPrefs.SetInt("isSaved", 0);
            StageInformLobby.Instance.GameStart();
            return;
        }

        // The stage starts only from the completion callback, so it waits for the dialog to
        // finish. If the callback never fires, the stage never starts.
        DialogManager.GetManager().RunDialogs(dialogKey, () =>
        {
            PlayerPrefs.SetInt("isSaved", 0);
            StageInformLobby.Instance.GameStart();
        });
    }

    //! 본 게임 이어하기
    //! Continue.prefab OnSubmit()에서 호출
    public void OnLoadGame()
    {
        // Resumes using the stage id saved in PlayerPrefs, which defaults to 0 when no key has
        // been stored.
        MainLobby.Instance.GameStart(new MySecurityInt(PlayerPrefs.GetInt("stageId", 0),MySecurity.MySecurityType.none), new MySecurityInt(-1, MySecurity.MySecurityType.none), true, new MySecurityInt(0, MySecurity.MySecurityType.none));
    }

    public void OnOpenShop(int idx)
    {
        // Shop entry is skipped when the shop is already open, so only the tab changes.
        // OnClickGoToShopScene and OnOpenBoxShop always re-enter.
        if (LobbyManager.Instance.StageState != 7)
        {
            OnGoToShopScene();
        }
        StartCoroutine(_OpenShop(idx));
    }

    IEnumerator _OpenShop(int idx)
    {
        // Waiting one frame lets EnterStage(7) finish setting up the shop screen before a tab is
        // selected on it.
        yield return null;
        ShopLobby.Instance.shopWindow.TapAndShowShop(idx);
    }

    public void OnOpenBoxShop()
    {
        OnGoToShopScene();
        StartCoroutine(_OpenShop(2));
    }

    //! 상점
    //! ShopData.cs -> BuyItem 함수를 호출함.
    public void OnBuyItem(int itemId)
    {
        ShopLobby.Instance.BuyItem(itemId);
    }

    public void OnShowCharacInformToSprite(UISprite us)
    {
        // The sprite name must have at least four characters and, once the first four are kept and
        // every 'c' is removed, leave only digits. For example, "c012..." gives 12. Otherwise
        // Remove or int.Parse throws.
        int itemId = int.Parse(us.spriteName.Remove(4).Replace("c", string.Empty));
        CharacBookLobby.Instance.ShowCharacInform(itemId, false);
    }

    //! 우편함 버튼을 누릅니다.
    public void OnShowPost()
    {
        // The coroutine runs on LobbyManager rather than on this component, so it keeps running
        // even if this receiver is disabled or destroyed.
        LobbyManager.Instance.StartCoroutine(_ShowPost());
    }

    IEnumerator _ShowPost()
    {
        // The post screen is entered before the server request, so it appears right away and its
        // contents fill in when WaitUpdatePost completes.
        LobbyManager.Instance.EnterStage(8);
        yield return ConnectServer.Instance.WaitUpdatePost(true);
    }

    //! 우편함에서 나가기 버튼을 누릅니다.
    public void OnExitPost()
    {
        OnGoToMainScene();
    }

    //! 우편함 레벨 전체 수령 버튼을 누릅니다.
    public void OnRecvAllPost()
    {
        // Also started on LobbyManager so that receiving is not cut short by this object's
        // lifetime.
        LobbyManager.Instance.StartCoroutine(PostLobby.Instance.RecvAllPost());
    }
    //! 우편함에서 개별 수령 버튼을 누릅니다.
    public void OnRecvPost(PostItem pi)
    {
        LobbyManager.Instance.StartCoroutine(PostLobby.Instance.RecvPost(pi));
    }

    //! 난이도를 선택합니다.
    public void OnClickLife(DifficultyItem difficultyItem)
    {
        // Null or locked difficulty items are ignored so that a locked choice cannot be selected.
        if (difficultyItem == null || !difficultyItem.isCanClick)
        {
            return;
        }

        StageInformLobby.Instance.stageWindow.TapDifficult(difficultyItem);
    }

    //! 최상위 유저정보 표시
    public void OnShowClimbUserInfo(TopRankItem topRankItem)
    {
        ClimbTopLobby.Instance.climbTopWindow.OnShowClimbUserInfo(topRankItem);
    }

    // GameCenter 업적 시스템ShowAchievement
    public void OnShowAchievement()
    {
        OBROVELPlatformManager.Instance.OnShowAchievement();
    }

    public void ReportProgress(int index, double count)
    {
        OBROVELPlatformManager.Instance.ReportProgress(index, count);
    }

    // 업적 완료
    public void OnCompleteAchievement(AchievementItem ai)
    {
        ConnectServer.Instance.WaitCompleteAchieve(ai);
    }
}
