/*
 * Drives the lobby's stage-information screen. It swaps the stage window in for the stage-select
 * grid and fills a grid of reward icons for the selected stage. It lets the player reroll those
 * rewards a limited number of times per stage, and it runs quick defence: ticket and heart checks,
 * a confirm popup, then the server request, with a result window shown by SuccessFastDefence.
 * Reward codes are plain integers whose range picks the kind: below 500 a character, 500–506 a
 * character grade, 1000s weapons, 5000s resources, 10000s magic, 99000 and up inventory items. A
 * multiple of 100000000 added on top carries a required difficulty, and the name, description,
 * icon and random-pick helpers all branch on these ranges. Reward lists live in the stage window's
 * StageItem, keyed by stage id: oriClearRewards holds the template and curClearRewards the rolled
 * result that ShowRewards, GameStart and the quick-defence request read.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using TaldaNix;


/// <summary>
/// A lobby stage whose Init, Enter and Leave hooks are overridden to show and hide the stage
/// window. Other code reaches it through the static Instance, which is set in Init and cleared in
/// OnDestroy.
/// </summary>
public class StageInformLobby : LobbyStage
{
    /// <summary>
    /// Result popup for quick defence. It is taken from the stage window in Init, prepared once
    /// there and kept hidden until SuccessFastDefence fills it.
    /// </summary>
    public StageInformWindow fastDefInformWindow;
    /// <summary>
    /// Assigned in Init only when the Lobby scene is loaded. Enter, Leave, ShowRewards and the
    /// quick-defence methods all read it, so they rely on that assignment having happened.
    /// </summary>
    public StageWindow stageWindow;

    /// <summary>
    /// Handle of the pending DelayedShowRewards run, so that a new ShowRewards call can cancel it
    /// instead of letting two fills race on the same pooled items.
    /// </summary>
    private Coroutine showRewardCoroutine = null;

    /// <summary>
    /// Reroll cap per stage. ResetRewards compares it with the PlayerPrefs counter
    /// "changedRewardCount" plus the stage id, and ShowRewards prints the pair, for example
    /// "(2/5)".
    /// </summary>
    [HideInInspector]
    public int MAX_CHANGE_REWARDSCOUNT = 5;

    //재사용하는 보상당 한번씩 있는 포인터
    private int popItemPointer = 0;

    /// <summary>
    /// Backing field of Instance; it is null before Init and after OnDestroy.
    /// </summary>
    private static StageInformLobby _instance = null;
    /// <summary>
    /// Clears the static reference first, so that Instance never hands out a destroyed stage.
    /// </summary>
    public override void OnDestroy()
    {
        _instance = null;
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Sets up the singleton and, in the lobby only, wires and hides the stage window and its
    /// quick-defence popup so that Enter can reveal them later.
    /// </summary>
    public override void Init()
    {
        // Set before the scene check, so Instance is available in every scene even when the window
        // wiring below is skipped.
        _instance = this;

        // 로비 씬이 아니라면 종료(선택하면서 옮겨진 정보를 받는 것 정도만 기능 필요)
        if( TaldaNixManager.IsScene("Lobby") == false )
            return;

        this.stageWindow    = LobbyManager.Instance.scene_StageInform;

        this.fastDefInformWindow = this.stageWindow.fastDefInformWindow;
        // Set runs once here while the popup is still active, and the popup is hidden on the next
        // line until a quick-defence result arrives.
        this.fastDefInformWindow.Set();
        this.fastDefInformWindow.gameObject.SetActive(false);

        this.stageWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the stage-select grid and its move buttons, shows the stage window, and may hide the
    /// quick-defence button depending on the selected stage.
    /// </summary>
    public override void Enter()
    {
        SelectStageLobby.Instance.selectStageWindow.HideMoveButtons();

        SelectStageLobby.Instance.selectStageWindow.grid.gameObject.SetActive( false );
        
        this.stageWindow.gameObject.SetActive( true );

        // The selected id is read from SelectStageLobby, so that stage must already hold the
        // selection when Enter runs.
        int selectStageId   = SelectStageLobby.Instance.SelectStageId.Value;
        IngameStageType ist = GameManager.Instance.GetIngameStageType( selectStageId );

        // (예외처리) 최대 스테이지일 때만 대기완료 버튼을 숨김
        if( ist != IngameStageType.daily &&
            ist != IngameStageType.descend &&
            selectStageId == PlayerData.Instance.GetMyMaxStageLevel() )
        {
            this.stageWindow.fastDefButton.SetActive( false );
            this.stageWindow.maxRecordLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Reverses Enter: it restores the select grid and its move buttons, then hides the stage
    /// window.
    /// </summary>
    public override void Leave()
    {
        SelectStageLobby.Instance.selectStageWindow.UpdateMoveButtons();
        SelectStageLobby.Instance.selectStageWindow.grid.gameObject.SetActive( true );

        this.stageWindow.gameObject.SetActive( false );
    }

    public override void Update()
    {

    }

    /// <summary>
    /// Restarts the reward fill. Calling this several times quickly cancels each pending run, so
    /// only the last call's difficulty is drawn, 0.2 seconds after that call.
    /// </summary>
    public void ShowRewards(int difficulty = 0)
    {
        if( this.showRewardCoroutine != null )
        {
            // Stopped on stageWindow because that is the behaviour the coroutine was started on in
            // the next line.
            this.stageWindow.StopCoroutine( this.showRewardCoroutine );
        }
        this.showRewardCoroutine = this.stageWindow.StartCoroutine( this.DelayedShowRewards(difficulty) );
    }

    /// <summary>
    /// Rebuilds the reward grid from curClearRewards for the selected stage. Equal reward codes are
    /// merged into one icon whose count is summed, pooled RewardItems are reused before new ones
    /// are loaded from the prefab, and every unused pooled item is then hidden.
    /// </summary>
    private IEnumerator DelayedShowRewards(int difficulty)
    {
        yield return new WaitForSeconds( 0.2f );

        // Cleared once the wait is over, so a later ShowRewards does not try to stop a coroutine
        // that has already passed its delay.
        this.showRewardCoroutine = null;

        //재사용하는 보상 인덱스(마지막 보상이 Page드래그로 표시못한 경우 다시 첫번째 인덱스에 넣어주기 위한 포인터)
        popItemPointer = 0;

        int curStageId = SelectStageLobby.Instance.SelectStageId.Value;
        int changedCount = PlayerPrefs.GetInt("changedRewardCount" + curStageId, 0);
        // The counter is shown in one colour tag while rerolls remain and in another once the
        // count has reached the cap.
        stageWindow.rewardsWindow.changeRewardsLabel.text = changedCount < MAX_CHANGE_REWARDSCOUNT ? "[00ff00](" + changedCount + "/" + MAX_CHANGE_REWARDSCOUNT + ")" : "[ff0000](" + changedCount + "/" + MAX_CHANGE_REWARDSCOUNT + ")";

        StageItem stageItem = this.stageWindow.stageItem;

        // Maps a reward code to its position in showRewardList, so that a repeated code adds to
        // the existing icon instead of taking another slot.
        Dictionary<int, int> rewardDic = new Dictionary<int, int>();
        List<RewardItem> showRewardList = new List<RewardItem>();

        List<int[]> datas;
        if( stageItem.curClearRewards.TryGetValue( curStageId, out datas ) )
        {
            // 거꾸로 찍을 것이기 때문에 3->2->1->0 순번으로 진행합니다.
            for( int i = datas.Count - 1; i >= 0; i-- )
            {
                int rewardType  = datas[ i ][ 0 ];
                // The same index i is used for both lists, so the stage's clearConditionIdx must
                // have at least as many entries as its reward list.
                int clearConditionIdx = SelectStageLobby.Instance.stageData[ curStageId ].clearConditionIdx[ i ];

                // 1차 체크
                // 100000000 초과라면 그 단위로 나눈 값이 보상에 필요한 난이도이다.
                if( rewardType > 100000000 )
                {
                    // Example: 300005002 gives needDifficulty 3 and rewardType 5002, so the reward
                    // is drawn only when difficulty is 3 or higher.
                    int needDifficulty = rewardType / 100000000;
                    rewardType %= 100000000;

                    if( difficulty < needDifficulty )
                        continue;
                }

                // 클리어 보상에 첫 보상 제거
                if( rewardType == 5000  &&  clearConditionIdx == 0 )
                    continue;

                if( rewardType == 5001  &&  clearConditionIdx == 0 )
                    continue;

                // curRewardIdx is meaningful only when isExist is true; otherwise TryGetValue
                // leaves it at 0.
                int curRewardIdx    = 0;
                bool isExist        = rewardDic.TryGetValue( rewardType, out curRewardIdx );
                int rewardCount     = datas[ i ][ 1 ];
                RewardItem csri = null;

                //1차 체크
                //새로운 보상이고 리워드 인덱스가 보상박스 갯수보다 큰경우 새 보상아이템 생성
                if( isExist == false  &&  stageWindow.rewardsWindow.rewardItemList.Count <= popItemPointer )
                {
                    GameObject newRewardItem = GameManager.Instance.LoadPrefab( "Lobby/Prefabs/rewardItem", this.stageWindow.rewardsWindow.rewardsGrid.transform, Vector3.zero, Vector3.one );
                    csri = newRewardItem.GetComponent< RewardItem >();
                    stageWindow.rewardsWindow.rewardItemList.Add( csri );
                    // The pointer always equals the number of pooled items claimed in this pass,
                    // so the newly added item sits at index pointer minus one.
                    popItemPointer++;
                    csri.rewardType = rewardType;
                    GetRewardsIcon( csri, rewardCount, -1, 140 );
                    showRewardList.Add(csri);
                    rewardDic.Add( rewardType, showRewardList.Count - 1);
                }
                //이미 있는 보상일 경우 보상리스트에 보상값을 갱신
                else if( isExist == true )
                {
                    // The merged icon keeps its first slot, and GetRewardsIcon rewrites its count
                    // label with the running total. Example: 5002 x2 and then 5002 x1 leave one
                    // icon showing "x3".
                    csri = showRewardList[ curRewardIdx ];
                    GetRewardsIcon( csri, csri.rewardCount + rewardCount, -1, 140 );
                }
                // 보상리스트에 있는 갯수가 보상박스보다 작거나 같을 경우(재사용을 사용하기 위함)
                else
                {
                    // Reuses the next free pooled item. It is re-parented and activated because
                    // the previous pass may have hidden it, and the post-increment claims the
                    // slot.
                    csri = this.stageWindow.rewardsWindow.rewardItemList[popItemPointer++];
                    csri.transform.parent = this.stageWindow.rewardsWindow.rewardsGrid.transform;
                    csri.gameObject.SetActive(true);
                    csri.rewardType = rewardType;
                    GetRewardsIcon( csri, rewardCount, -1, 140 );
                    showRewardList.Add(csri);
                    rewardDic.Add( rewardType, showRewardList.Count - 1);
                }
            }
        }
        else
        {
            // With no list for the stage, no item is claimed, so the loop below hides the whole
            // pool.
            Debug.Log("Error!! curClearRewards Null = " + curStageId);
        }

        //2차 체크
        //다음 레인의 아이템이 안보이도록 처리
        for( int i = popItemPointer; i < stageWindow.rewardsWindow.rewardItemList.Count; ++i )
        {
            stageWindow.rewardsWindow.rewardItemList[i].gameObject.SetActive(false);
        }

        //3차 체크
        //아이템 보상위치 조정
        this.stageWindow.rewardsWindow.rewardsGrid.Reposition();
    }

    /// <summary>
    /// Starts the stage with the selected id, the selected difficulty, the heart cost and the
    /// rolled reward list. The arguments are built before the call, so if the stage has no reward
    /// list, the lookup throws, the exception is discarded and nothing starts.
    /// </summary>
    public void GameStart()
    {
        try
        {
            MainLobby.Instance.GameStart(
                    SelectStageLobby.Instance.SelectStageId,
                    new MySecurityInt( this.stageWindow.SelectedDifficult, MySecurity.MySecurityType.none ), false,
                    new MySecurityInt( this.stageWindow.stageItem.needHearts, MySecurity.MySecurityType.none ),
                    this.stageWindow.stageItem.curClearRewards[ SelectStageLobby.Instance.SelectStageId.Value ] );
        }
        catch{ }
    }

    /// <summary>
    /// Integer division: hidden stages cost a quarter of the heart cost in tickets and all other
    /// stages a sixth. Example: 30 hearts gives 7 tickets for hidden and 5 otherwise, and fewer
    /// than 4 or 6 hearts gives 0.
    /// </summary>
    public int GetNeedTicketCount( IngameStageType stageType, int needHearts )
    {
        return( ( stageType == IngameStageType.hidden ) ? needHearts / 4 : needHearts / 6 );
    }

    /// <summary>
    /// Checks tickets and then hearts, showing a popup and stopping at the first shortfall. If both
    /// are enough, it opens a confirm window whose callback is ConfirmCallback. Nothing is spent or
    /// sent here.
    /// </summary>
    public void FastDefence()
    {
        IngameStageType ist = GameManager.Instance.GetIngameStageType( SelectStageLobby.Instance.SelectStageId.Value );
        int needCount       = GetNeedTicketCount( ist, this.stageWindow.stageItem.needHearts );

        if( PlayerData.Instance.ticket.Value < needCount )
        {
            LobbyManager.Instance.PopupMessage( GameManager.Instance.GetResourceName( 5002 ) + Localization.Get( "@IsNotEnough" ),
                45 );
            return;
        }

        if( PlayerData.Instance.heart.IsCantUse( this.stageWindow.stageItem.needHearts ) )
        {
            LobbyManager.Instance.PopupMessage( GameManager.Instance.GetResourceName( 5003 ) + Localization.Get( "@IsNotEnough" ),
                45 );
            return;
        }

        // The localized question is formatted with the ticket count first and the heart count
        // second.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(
            string.Format( Localization.Get( "@AskQuickDefence" ),
                needCount, this.stageWindow.stageItem.needHearts ), RewardType.none, 0, 0,
            this.ConfirmCallback,
            false,
            "확인", "취소" );
    }

    /// <summary>
    /// The price arguments from the confirm window are ignored. The request is built only from the
    /// selected stage, its StageData entry and the rolled rewards, and nothing is sent when the
    /// lobby manager is gone or the stage has no reward list.
    /// </summary>
    private void ConfirmCallback( RewardType priceType, int price, int val )
    {
        if( LobbyManager.Instance == null  ||
            !this.stageWindow.stageItem.curClearRewards.ContainsKey(
                    SelectStageLobby.Instance.SelectStageId.Value ) )
        {
            return;
        }

        StageData data = SelectStageLobby.Instance.stageData[SelectStageLobby.Instance.SelectStageId.Value];
        // The first value of the stage's tw_ml_wmc_if array is wrapped and sent together with the
        // stage id and the current rolled list.
        ConnectServer.Instance.WaitFastDefence(
                SelectStageLobby.Instance.SelectStageId, new MySecurityInt( data.tw_ml_wmc_if[0], MySecurity.MySecurityType.none ),
                this.stageWindow.stageItem.curClearRewards[ SelectStageLobby.Instance.SelectStageId.Value ] );
    }

    /// <summary>
    /// Fills the quick-defence popup with one pooled RewardItem for each ResourceData received.
    /// Character rewards that crossed a level get a rank-up mark. The method then shows the popup,
    /// asks its grid to lay out and refreshes the profile and lobby views.
    /// </summary>
    public void SuccessFastDefence( List< ResourceData > rewardDatas )
    {
        this.fastDefInformWindow.heartCountLabel.text = string.Empty;
        this.fastDefInformWindow.stageNameLabel.text = string.Empty;

        foreach( ResourceData rd in rewardDatas )
        {
            RewardItem ri = this.fastDefInformWindow.PopRewardItem();
            ri.rewardType = ConnectServer.Instance.GetIntRewardType( rd );
            GetRewardsIcon( ri, ConnectServer.Instance.GetIntRewardCount( rd ), -1, 140 );

            if( ri.rewardType < 500 )
            {
                // The character table must hold an entry for every character code below 500 that
                // the server returns.
                CharacterInform ci  = GameManager.Instance.characterInform[ ri.rewardType ];
                int curXp           = ci.EvolveExp;
                int curLv           = CharacBookLobby.GetEvolveLevel( curXp );
                // tempXp is the experience above the threshold of the current level. If it is
                // smaller than the reward, the reward crossed into this level. Example: threshold
                // 10, EvolveExp 12, reward 5 gives 2 − 5 < 0, so the mark shows.
                int tempXp          = curXp - CharacBookLobby.GetNeedExp( curLv );

                ri.rankUpIcon.SetActive( tempXp - ri.rewardCount < 0 );
            }
            else
            {
                ri.rankUpIcon.SetActive( false );
            }
        }

        this.fastDefInformWindow.gameObject.SetActive( true );
        // repositionNow defers the layout to the grid's next update, after all the popped items
        // are active.
        this.fastDefInformWindow.rewardItemsParent.GetComponent< UIGrid >().repositionNow = true;
        LobbyManager.Instance.UpdateProfile();
        LobbyManager.Instance.UpdateAll();

    }

    /// <summary>
    /// Places the shared reward tooltip above a world position with a title and a description. When
    /// data is given, it adds an experience gauge split into the amount held before the reward and
    /// the amount the reward added within the current level.
    /// </summary>
    public void PressShowInform( Vector3 worldPos, string titleStr, string informStr, float maxXSize = 500f, RewardInformAdditionalCharacData data = null )
    {
        RewardInformItem ir = LobbyManager.Instance.rewardInformItem as RewardInformItem;

        ir.transform.position = worldPos;
        ir.transform.localPosition += Vector3.up * 2000;
        ir.nameLabel.text = titleStr;
        ir.informLabel.text = informStr;
        // The background height follows the description: 130 plus the label's measured height,
        // with the width fixed at maxXSize.
        ir.bgSprite.localSize = new Vector2( maxXSize, 130 + ir.informLabel.localSize.y );

        if( data != null )
        {
            CharacterInform cInfo = GameManager.Instance.characterInform[data.characId];
            int totalExp    = cInfo.EvolveExp;
            int curLv       = CharacBookLobby.GetEvolveLevel( totalExp );
            // needExp is the width of the current level band: the threshold of the next level
            // minus the threshold of this one.
            int needExp     = ( CharacBookLobby.GetNeedExp( curLv + 1 ) - CharacBookLobby.GetNeedExp( curLv ) );
            int tempXp      = totalExp - CharacBookLobby.GetNeedExp( curLv );      // 쓸어담았을 때의 현재 경험치
            int backXp      = tempXp - data.rewardCount;                            // 쓸어담기 전 현재 경험치
            int rewardXp    = data.rewardCount;                                     // 보상으로 주어진 경험치

            // backXp가 음수가 된다면 빼서 0으로 만들어준 후 바차액 만큼 rewardXp에서 빼준다.
            if( backXp < 0 )
            {
                // Example: threshold 10, EvolveExp 12, reward 5 gives tempXp 2 and backXp −3.
                // rewardXp becomes 2 and backXp 0, so the gauge shows only the part of the reward
                // inside the current level.
                rewardXp   += backXp;
                backXp      = 0;
            }

            // 최대치의 경우 빈 칸으로 보여준다.
            if( curLv >= 4 )
            {
                // From level 4 up, fixed values of 1, 1 and 0 are passed instead of the real
                // experience.
                needExp     = 1;
                backXp      = 1;
                rewardXp    = 0;
            }

            ir.SetGage( needExp, backXp, rewardXp );
            // The gauge adds 40 to the height, and the description moves down to −135. Without a
            // gauge it sits at −100.
            ir.bgSprite.localSize = ir.bgSprite.localSize + new Vector2( 0, 40 );
            ir.informLabel.transform.localPosition = new Vector3( ir.informLabel.transform.localPosition.x,
                -135, ir.informLabel.transform.localPosition.z );
        }
        else
        {
            ir.HideGage();
            ir.informLabel.transform.localPosition = new Vector3( ir.informLabel.transform.localPosition.x,
                -100, ir.informLabel.transform.localPosition.z );
        }

        ir.bgSprite.transform.localPosition = Vector3.zero;
        // Lifted by the final background height plus 70, so the bubble clears the pressed item
        // whatever its text height.
        ir.transform.localPosition += Vector3.up * ( ir.bgSprite.localSize.y + 70 );

        // The bubble moves toward the screen centre: right on the left half and left on the right
        // half, by half its width minus 100. Example: width 500 gives a 150 shift.
        if( ir.transform.localPosition.x < 0 )
            ir.transform.localPosition += Vector3.right * ( ir.bgSprite.localSize.x * 0.5f - 100 );
        else
            ir.transform.localPosition -= Vector3.right * ( ir.bgSprite.localSize.x * 0.5f - 100 );

        // The 44 margin is added after positioning, so it does not change the offsets computed
        // above.
        ir.bgSprite.localSize = ir.bgSprite.localSize + Vector2.one * 44;
        ir.gameObject.SetActive( true );
    }

    /// <summary>
    /// Shows the tooltip for a reward icon. The experience gauge is requested only for characters
    /// the player has already obtained (isGet).
    /// </summary>
    public void PressRewardItem( RewardItem ri, float maxXSize = 500f )
    {
        RewardInformAdditionalCharacData data = null;

        if( ri.isGet && ri.rewardType < 500 )
        {
            data = new RewardInformAdditionalCharacData();
            data.characId = ri.rewardType;
            data.rewardCount = ri.rewardCount;
        }

        this.PressShowInform( ri.transform.position,
            GetRewardsFullName( ri.rewardType, ri.rewardCount ), GetRewardsInformString( ri.rewardType ), maxXSize, data );
    }

    /// <summary>
    /// Shows the special tooltip for an InformItem, sized to its text or to its row of
    /// banned-character icons, and anchored beside the item.
    /// </summary>
    public void PressInformItem( InformItem informItem )
    {
        RewardInformItem ir = LobbyManager.Instance.specialInformItem as RewardInformItem;

        ir.transform.position = informItem.transform.position;
        ir.transform.localPosition += Vector3.up * 2000;
        ir.nameLabel.text = informItem.title;
        ir.informLabel.text = informItem.inform;

        // The width starts from the wider of the two labels, plus 200 padding.
        float xSize = ir.nameLabel.localSize.x;

        if( ir.informLabel.localSize.x > xSize )
            xSize = ir.informLabel.localSize.x;

        xSize += 200;

        // characIcons must have at least as many entries as banCharacIds, because each id fills
        // the slot with the same index.
        for( int i = 0; i < informItem.banCharacIds.Length; ++i )
        {
            ir.characIcons[i].characIcon.atlas = GameManager.Instance.GetCharacIconAtlas( informItem.banCharacIds[i] );
            // The sprite name is "c" plus the id padded to three digits, for example 7 gives
            // "c007".
            ir.characIcons[i].characIcon.spriteName = "c" + informItem.banCharacIds[i].ToString( "000" );
            ir.characIcons[i].nameLabel.text = GameManager.Instance.GetCharacName( informItem.banCharacIds[i] );
            ir.characIcons[i].gameObject.SetActive( true );
        }

        float yPush;

        // The height is chosen in order: description text if any, otherwise a fixed height for the
        // icon row, otherwise just the title.
        if( ir.informLabel.text != string.Empty )
        {
            yPush = 300 + ir.informLabel.localSize.y;
        }
        else if( informItem.banCharacIds.Length > 0 )
        {
            yPush = 480 - 1;

            // The width grows to reach past the last icon: its x position plus half an icon width
            // plus 100, when that is larger than the text width.
            float iconXPush = ir.characIcons[informItem.banCharacIds.Length - 1].transform.localPosition.x;
            iconXPush += ir.characIcons[0].characIcon.localSize.x * 0.5f + 100;

            if( iconXPush > xSize )
                xSize = iconXPush;
        }
        else
        {
            yPush = 200 + ir.nameLabel.localSize.y;
        }

        ir.bgSprite.localSize = new Vector2( xSize, yPush );

        ir.bgSprite.transform.localPosition = Vector3.zero;

        // On the left half the bubble moves 50 left; on the right half it moves left by its whole
        // width minus 50. Example: width 600 gives a 550 shift, so it opens toward the centre.
        if( ir.transform.localPosition.x < 0 )
            ir.transform.localPosition -= Vector3.right * 50;
        else
            ir.transform.localPosition -= Vector3.right * ( ir.bgSprite.localSize.x - 50 );

        ir.transform.localPosition += Vector3.up * ( ir.bgSprite.localSize.y + 70 );
        ir.gameObject.SetActive( true );
    }

    /// <summary>
    /// Hides the special tooltip if one exists, then lets the lobby manager release the regular
    /// tooltip.
    /// </summary>
    public void ReleaseRewardItem()
    {
        if( LobbyManager.Instance.specialInformItem )
            LobbyManager.Instance.specialInformItem.gameObject.SetActive( false );

        LobbyManager.Instance.ReleaseShowInform();
    }

    public void ReleaseShowInform()
    {
        LobbyManager.Instance.ReleaseShowInform();
    }

    /// <summary>
    /// Returns the title for a stage. Ids 500–520 cycle through the weekday keys in groups of
    /// seven, so 500, 507 and 514 all map to Sunday. Hidden stages format their offset from the
    /// type's enum value, and every other stage uses a descend key chosen by difficulty and last
    /// digit.
    /// </summary>
    public string GetStageTitleName( int stageId )
    {
        IngameStageType ist = GameManager.Instance.GetIngameStageType( stageId );

        switch( stageId )
        {
            case 500:   //  일
            case 507:
            case 514:
                return Localization.Get( "@StageTitleNameSun" );

            case 501:   //  월
            case 508:
            case 515:
                return Localization.Get( "@StageTitleNameMon" );

            case 502:   //  화
            case 509:
            case 516:
                return Localization.Get( "@StageTitleNameTue" );

            case 503:   //  수
            case 510:
            case 517:
                return Localization.Get( "@StageTitleNameWed" );

            case 504:   //  목
            case 511:
            case 518:
                return Localization.Get( "@StageTitleNameThu" );

            case 505:   //  금
            case 512:
            case 519:
                return Localization.Get( "@StageTitleNameFri" );

            case 506:   //  토
            case 513:
            case 520:
                return Localization.Get( "@StageTitleNameSat" );
        }

        if( ist == IngameStageType.hidden )
        {
            // The numeric value of the stage type enum serves as the base id of that stage range.
            return string.Format( Localization.Get( "@StageTitleNameHero" ), stageId - ( int )ist );
        }
        else
        {
            // Example: with base B and stageId B + 2003, difficulty is 2003 / 1000 − 1 = 1 and sn
            // is 1 + 3 = 4. sn is clamped at 0, and a missing key falls back to the Descend4
            // title.
            int difficulty = ( stageId - ( int )ist ) / 1000 - 1;
            int sn = difficulty + stageId % 10;
            if( sn < 0 )
                sn = 0;

            if( Localization.Exists( "@StageTitleNameDescend" + sn ) )
            {
                return Localization.Get( "@StageTitleNameDescend" + sn );
            }
            else
            {
                return Localization.Get( "@StageTitleNameDescend4" );
            }
        }

    }

    /// <summary>
    /// Localized temple name for a chapter, or a placeholder of question marks when the key is
    /// missing.
    /// </summary>
    public static string GetTempleName( int chapter )
    {
        if( Localization.Exists( "@TempleName" + chapter ) )
            return Localization.Get( "@TempleName" + chapter );
        else
            return "? ? ?";
    }

    /// <summary>
    /// A missing chapter key falls back to the background name of chapter 10.
    /// </summary>
    public string GetPlayBGName( int chapter )
    {
        if( Localization.Exists( "@PlayBGName" + chapter ) )
            return Localization.Get( "@PlayBGName" + chapter );
        else
            return Localization.Get( "@PlayBGName10" );
    }

    /// <summary>
    /// Looks up names in order: a key for stageId / 10 with a "-n" suffix, then a per-id key, then
    /// a name built from the stage type. Example: 123 looks up TStageName12 and appends "-4"; a
    /// last digit of 0 adds no suffix. Unmatched types return "No named".
    /// </summary>
    public static string GetStageName( int stageId )
    {
        IngameStageType ist = GameManager.Instance.GetIngameStageType( stageId );
        int curL = stageId / 10;
        int stageL = stageId % 10 + 1;

        if( Localization.Exists( "@TStageName" + curL ) )
        {
            return Localization.Get( "@TStageName" + curL ) + ( stageL == 1 ? string.Empty : "-" + stageL );
        }

        if( Localization.Exists( "@StageName" + stageId ) )
        {
            return Localization.Get( "@StageName" + stageId );
        }

        // 어비스
        if( ist == IngameStageType.abyss )
        {
            return string.Format( Localization.Get( "@AbyssLevel" ), stageId - 1000 );
        }
        else if( ist == IngameStageType.temple )
        {
            // Example: 2305 gives chapter 3 and sub-chapter 5, shown as the chapter 3 temple name
            // followed by " 6" and the suffix.
            int chapter     = ( stageId - 2000 ) / 100;
            int subChapter  = stageId % 10;
            return GetTempleName( chapter ) + " " + ( subChapter + 1 ) + Localization.Get( "@StageSuffix0" );
        }
        else if( ist == IngameStageType.hidden )
        {
            return string.Format( Localization.Get( "@StageTitleNameHero" ), stageId - 20000 );
        }
        else if( ist == 0 )
        {
            // Example: 25 gives room 3. For id 0, integer division gives room 1, and that id
            // returns BigStageName0 below.
            int roomNumber              = ( ( stageId - 1 ) / 10 ) + 1;
            // When no SelectStageLobby instance exists, a temporary one is constructed just to
            // call GetStageNumber.
            int stageNumber             = SelectStageLobby.Instance == null ? new SelectStageLobby().GetStageNumber( roomNumber, stageId ) : SelectStageLobby.Instance.GetStageNumber( roomNumber, stageId );

            if( stageId == 0 )
                return Localization.Get( "@BigStageName0" );

            return string.Format( Localization.Get( "@StageTitleNameNormal" ), roomNumber, stageNumber );
        }

        return "No named";
    }

    /// <summary>
    /// A per-stage description key wins. Hidden stages otherwise get a formatted hero description,
    /// and everything else gets "No named".
    /// </summary>
    public string GetStageInform( int stageId )
    {
        IngameStageType ist = GameManager.Instance.GetIngameStageType( stageId );

        if( Localization.Exists( "@StageDesc" + stageId ) )
        {
            return Localization.Get( "@StageDesc" + stageId );
        }

        if( ist == IngameStageType.hidden )
        {
            return string.Format( Localization.Get( "@StageDescHero" ), stageId - 20000 );
        }

        return "No named";
    }

    /// <summary>
    /// Turns a clear condition into its localized text. Type 0 treats the value as seconds and
    /// splits it into minutes and seconds, for example 125 gives 2 and 5. Type 2 and unknown types
    /// return an empty string.
    /// </summary>
    public string GetConditionTypeStrings( int conditionType, int value )
    {
        switch( conditionType )
        {
            case 0: return string.Format(Localization.Get("@StageConditionTypeText0"), value / 60, value % 60);
            case 1: return string.Format(Localization.Get("@StageConditionTypeText1"), value);
            case 2: return "";
            case 3: return string.Format(Localization.Get("@StageConditionTypeText3"), GameManager.Instance.GetCharacName(value));
            case 4: return string.Format(Localization.Get("@StageConditionTypeText4"), value );
            case 5: return Localization.Get("@StageConditionTypeText5");
            case 6: return Localization.Get("@StageConditionTypeText6");
        }
        return string.Empty;
    }

    // 보상 설명
    public string GetRewardsFullName( int rewardType, int amount )
    {
        if( Localization.Exists( "@RandomName" + rewardType ) )
        {
            return Localization.Get( "@RandomName" + rewardType ) + " x" + amount;
        }

        if( Localization.Exists( "@ResourceName" + rewardType ) )
        {
            return Localization.Get( "@ResourceName" + rewardType ) + " x" + amount;
        }

        StringBuilder sb = new StringBuilder();

        if( rewardType < 500 )
        {
            sb.Append( "[" );
            Color32 color32 = GameManager.Instance.GetCharacGradeOneColor( rewardType );
            // Each channel becomes two hex digits, so the colour (255, 8, 0) gives "[FF0800]".
            sb.Append( Byte2Hex( color32.r ) );
            sb.Append( Byte2Hex( color32.g ) );
            sb.Append( Byte2Hex( color32.b ) );
            sb.Append( "]" );
            sb.Append( GameManager.Instance.GetCharacName( rewardType ) );

            // Characters with at least 10 evolve experience also get their level in a colour taken
            // from lvColor. The index curLv − 1 requires GetEvolveLevel to return 1 to 4 here.
            if( GameManager.Instance.characterInform[rewardType] != null &&
                GameManager.Instance.characterInform[rewardType].EvolveExp >= 10 )
            {
                int curXp           = GameManager.Instance.characterInform[rewardType].EvolveExp;
                int curLv           = CharacBookLobby.GetEvolveLevel( curXp );
                string curLvStr     = CharacBookLobby.GetEvolveLevelStringWithLevel( curLv );
                string[] lvColor    = { "A07300", "A5A5A5", "E6AD14", "E22424" };

                sb.Append( "[" );
                sb.Append( lvColor[curLv - 1] );
                sb.Append( "] (" );
                sb.Append( curLvStr );
                sb.Append( ")[-]" );
            }

            return sb.ToString();
        }
        else if( rewardType < 1500 )
        {
            // Weapon codes are stored as 1000 plus the weapon id, so the offset is removed before
            // any lookup.
            rewardType -= 1000;

            sb.Append( "[" );
            Color32 color32 = GameManager.Instance.GetCharacGradeOneColor( rewardType );
            sb.Append( Byte2Hex( color32.r ) );
            sb.Append( Byte2Hex( color32.g ) );
            sb.Append( Byte2Hex( color32.b ) );
            sb.Append( "]" );
            sb.Append( WeaponDataManager.Instance.GetWeaponName( rewardType ) );

            return sb.ToString();
        }
        else if( rewardType >= 10000 && rewardType < 10500 )
        {
            // Magic codes are stored as 10000 plus the magic id.
            rewardType -= 10000;

            sb.Append( MagicDataManager.Instance.GetMagicName( rewardType ) );

            return sb.ToString();
        }
        else if( rewardType >= 99000 && rewardType < 200000)
        {
            return InventoryDataManager.Instance.GetItemName(rewardType);
        }

        return string.Empty;
    }

    /// <summary>
    /// Description for a reward code. It follows the same lookup order as GetRewardsFullName,
    /// except that characters get one suffix when not yet obtained (missing or under 10 experience)
    /// and another once obtained.
    /// </summary>
    public string GetRewardsInformString( int rewardType )
    {
        if( Localization.Exists( "@RandomDesc" + rewardType ) )
        {
            return Localization.Get( "@RandomDesc" + rewardType );
        }

        if( Localization.Exists( "@ResourceDesc" + rewardType ) )
        {
            return Localization.Get( "@ResourceDesc" + rewardType );
        }

        StringBuilder sb = new StringBuilder();

        if( rewardType < 500 )
        {
            sb.Append( "[" );
            Color32 color32 = GameManager.Instance.GetCharacGradeOneColor( rewardType );
            sb.Append( Byte2Hex( color32.r ) );
            sb.Append( Byte2Hex( color32.g ) );
            sb.Append( Byte2Hex( color32.b ) );
            sb.Append( "]" );
            sb.Append( GameManager.Instance.GetCharacName( rewardType ) );

            if( GameManager.Instance.characterInform[rewardType] == null ||
                GameManager.Instance.characterInform[rewardType].EvolveExp < 10 )
            {
                sb.Append( Localization.Get( "@CharacRewardDescSuffix0" ) );
            }
            else
            {
                sb.Append( Localization.Get( "@CharacRewardDescSuffix1" ) );
            }

            return sb.ToString();
        }
        else if( rewardType < 1500 )
        {
            rewardType -= 1000;

            sb.Append( WeaponDataManager.Instance.GetWeaponInformString( rewardType ) );

            return sb.ToString();
        }
        else if( rewardType < 10500 )
        {
            rewardType -= 10000;

            sb.Append( MagicDataManager.Instance.GetMagicInformString( rewardType ) );

            return sb.ToString();
        }
        else if( rewardType >= 99000 && rewardType < 200000 )
        {
            return InventoryDataManager.Instance.GetItemInformString(rewardType);
        }

        return string.Empty;
    }

    /// <summary>
    /// Sets the three sprite layers of a reward icon by code range, then fits each layer into size.
    /// It also sizes the collider and the count label and writes the count text. Bounds are checked
    /// in ascending order, so each branch covers the codes above the previous bound.
    /// </summary>
    public void GetRewardsIcon( RewardItem rewardItem, int count, int needCount = -1, float size = 144, bool isFixLabelPos = false )
    {
        int rewardType = rewardItem.rewardType;

        rewardItem.rewardCount = count;

        if( rewardType < 500 )
        {
            // Character codes without an entry fall back to 499 for their icon.
            if( GameManager.Instance.characterInform[rewardType] == null )
                rewardType = 499;

            rewardItem.sprites[0].atlas     = LobbyManager.Instance.lobbyAtlas;
            rewardItem.sprites[0].spriteName = "cover_Soul";

            rewardItem.sprites[1].atlas     = GameManager.Instance.GetCharacIconAtlas( rewardType );
            rewardItem.sprites[1].spriteName = GameManager.Instance.s_CharacNames[ rewardType ];
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType < 507 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.lobbyAtlas;
            // Example: code 503 uses the sprite "grade3Characs" from the lobby atlas.
            rewardItem.sprites[1].spriteName = "grade" + ( rewardType - 500 ) + "Characs";
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType < 1500 )
        {
            int weaponId    = rewardType - 1000;
            int grade       = Mathf.Abs( WeaponDataManager.Instance.GetWeaponGrade( weaponId ) );

            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "grade" + grade;

            // Weapon atlases arrive through callbacks. The sizing loop below works with whatever
            // atlas and sprite each layer holds when it runs.
            GameManager.Instance.GetWeaponAtlas( weaponId,
                delegate( UIAtlas atlas )
                {
                    rewardItem.sprites[1].atlas = atlas;
                    rewardItem.sprites[1].spriteName = weaponId.ToString();
                }
            );

            // The background layer always comes from the atlas of weapon 401, using the weapon
            // background prefix plus the grade.
            GameManager.Instance.GetWeaponAtlas( 401,
                delegate( UIAtlas atlas )
                {
                    rewardItem.sprites[2].atlas = atlas;
                    rewardItem.sprites[2].spriteName = WeaponLobby.Instance.weaponBgPreName + grade;
                }
            );
        }
        else if( rewardType < 1507 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.lobbyAtlas;
            rewardItem.sprites[1].spriteName = "grade" + ( rewardType - 1500 ) + "Weapons";
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5000 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5000 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5001 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5001 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5002 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5002 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5003 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5003 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5004 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5004 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5005 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5005 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5006 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5006 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType <= 5007 )
        {
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[1].spriteName = LobbyManager.Instance.GetResourceIconName( 5007 );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType >= 10000 && rewardType < 10500 )
        {
            int magicId = rewardType - 10000;
            // The grade is looked up with the magic id, and the background sprite "bg" plus that
            // grade comes from the atlas of magic 0.
            int grade   = MagicDataManager.Instance.GetGrade( rewardType - 10000 );
            GameManager.Instance.GetMagicAtlas( magicId,
                delegate( UIAtlas atlas )
                {
                    rewardItem.sprites[0].atlas = atlas;
                    rewardItem.sprites[0].spriteName = magicId.ToString();
                }
            );
            GameManager.Instance.GetMagicAtlas( 0,
                delegate( UIAtlas atlas )
                {
                    rewardItem.sprites[1].atlas = atlas;
                    rewardItem.sprites[1].spriteName = "bg" + grade;
                }
                    );
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if( rewardType < 10507 )
        {
            int grade = rewardType - 10500;
            rewardItem.sprites[0].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas     = LobbyManager.Instance.lobbyAtlas;
            rewardItem.sprites[1].spriteName = "grade" + grade + "Magics";
            rewardItem.sprites[2].atlas     = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }
        else if (rewardType >= 99000 && rewardType < 200000)
        {
            rewardItem.sprites[0].atlas = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[0].spriteName = "none";
            rewardItem.sprites[1].atlas = LobbyManager.Instance.inventoryAtlas;
            rewardItem.sprites[1].spriteName = rewardType.ToString();
            rewardItem.sprites[2].atlas = LobbyManager.Instance.commonAtlas;
            rewardItem.sprites[2].spriteName = "icon_BgDefault";
        }

        // Each layer is first reset to its native size, then capped on each axis: layers 0 and 1
        // at size − 10, layer 2 at size. Example: size 140 and a 128×160 sprite gives 128×130.
        for( int i = 0; i < 3; ++i )
        {
            float sspSize = size;

            if( i != 2 )
                sspSize -= 10;

            rewardItem.sprites[i].MakePixelPerfect();
            Vector2 fixSize = rewardItem.sprites[i].localSize;

            if( fixSize.x > sspSize )
                fixSize.x = sspSize;

            if( fixSize.y > sspSize )
                fixSize.y = sspSize;

            rewardItem.sprites[i].localSize = fixSize;
        }

        float rewardsCountBaseSize  = size;
        UILabel rewardAmountLabel   = rewardItem.rewardAmoutLabel;

        if( size > 0 )
        {
            BoxCollider bc = rewardItem.GetComponent< BoxCollider >();
            // The collider is 1.15 times size on every axis, for example 161 for a size of 140.
            if( bc != null )
                bc.size = Vector3.one * ( size * 1.15f );

            // rewardsCountBaseSize equals size, so oriTimes is 1 for any positive size. The
            // scaling keeps the sprite sizes and sets the font size to 40.
            float oriTimes = size / rewardsCountBaseSize;

            for( int i = 0; i < 3; ++i )
                rewardItem.sprites[i].localSize *= oriTimes;

            if( size > 80 )
            {
                rewardAmountLabel.overflowMethod    = UILabel.Overflow.ShrinkContent;
                rewardAmountLabel.fontSize          = Mathf.RoundToInt( 40 * oriTimes );
                rewardAmountLabel.localSize         = new Vector2( size * 0.8f, rewardAmountLabel.localSize.y );
            }
            else
            {
                rewardAmountLabel.overflowMethod    = UILabel.Overflow.ResizeFreely;
            }
        }

        // Without needCount the label shows "xN" only for counts above 1. With a needCount it
        // shows a red-tagged "count/need" while short, and "need/need" once reached, so 7 of 5
        // shows "5/5".
        if( needCount < 0 )
            rewardAmountLabel.text = count > 1 ? "x" + count : string.Empty;
        else if( count < needCount )
            rewardAmountLabel.text = "[ff0000]" + count + "/" + needCount;
        else
            rewardAmountLabel.text = needCount + "/" + needCount;

        if( !isFixLabelPos )
        {
            // Large icons put the count at the bottom-right corner, for example (56, −56) for size
            // 140. Small icons place it to the right of the icon.
            if( size > 80 )
            {
                rewardAmountLabel.transform.localPosition = new Vector3( size * 0.4f, -size * 0.4f, 0 );
            }
            else if( size > 0 )
            {
                rewardAmountLabel.transform.localPosition = new Vector3( size * 0.5f + rewardAmountLabel.localSize.x, -rewardAmountLabel.localSize.y, 0 );
            }
        }
    }

    // 보상 종류 중 하나를 난수를 통해 선택한다.
    public int GetRandomRewardIdx( int type )
    {
        // 필요 난이도(1~4) 부분은 따로 기억해 놓았다가 결과에 다시 더해준다.
        int plus = 0;
        // Removes the highest difficulty multiple, because the comparison is strict: 300001003
        // leaves 1003 with plus 300000000. A code exactly equal to a multiple is left unchanged.
        for( int i = 4; i >= 1; --i )
        {
            if( type > i * 100000000 )
            {
                type -= 100000000 * i;
                plus = 100000000 * i;
                break;
            }
        }

        // Grade codes 500–510 become a random character id within that grade. Ids in
        // chargingCharacIdList are drawn again unless the player already owns them (an entry with
        // at least 10 experience).
        if( type >= 500 && type <= 510 )
        {
            int minIdx, maxIdx;
            GameManager.Instance.GetCharacGradeNumberMinMax( type - 500, out minIdx, out maxIdx );

            int randCharId;
            do
            {
                randCharId = UnityEngine.Random.Range( minIdx, maxIdx + 1 );
            }
            while( GameManager.Instance.chargingCharacIdList.Contains( randCharId ) &&
                ( GameManager.Instance.characterInform[randCharId] == null ||
                GameManager.Instance.characterInform[randCharId].EvolveExp < 10 ) );

            return randCharId + plus;
        }

        if( type >= 1500 && type <= 1510 )
        {
            int minIdx = 0;
            int maxIdx = 0;
            WeaponDataManager.Instance.GetWeaponGradeNumberMinMax( type - 1500, out minIdx, out maxIdx );

            // Random.Range with integers excludes the upper bound, so +1 makes maxIdx reachable.
            // The result is coded back as 1000 plus the weapon id.
            return UnityEngine.Random.Range( 1000 + minIdx, 1000 + maxIdx + 1 ) + plus;
        }

        if( type >= 10500 && type <= 10510 )
        {
            int minIdx = 0;
            int maxIdx = 0;
            MagicDataManager.Instance.GetGradeMinMaxIdx( type - 10500, out minIdx, out maxIdx );

            // Same as weapons, but coded as 10000 plus the magic id.
            return UnityEngine.Random.Range( 10000 + minIdx, 10000 + maxIdx + 1 ) + plus;
        }

        return type;
    }

    /// <summary>
    /// Rerolls the selected stage's rewards unless the per-stage counter has reached the cap. The
    /// counter goes up before rolling. Every slot is rerolled from the oriClearRewards template, so
    /// a previously rolled concrete id is never the input, and the UI is refreshed on request.
    /// </summary>
    public void ResetRewards( int difficulty = 0, bool isUpdateRewardUI = true )
    {
        if( PlayerPrefs.GetInt("changedRewardCount" + SelectStageLobby.Instance.SelectStageId.Value, 0) >= MAX_CHANGE_REWARDSCOUNT )
            return;

        try
        {
            int curStageId = SelectStageLobby.Instance.SelectStageId.Value;

            PlayerPrefs.SetInt("changedRewardCount" + curStageId, PlayerPrefs.GetInt("changedRewardCount" + curStageId, 0) + 1);

            int itemCount = 0;
            List< int[] > datas;
            if( stageWindow.stageItem.oriClearRewards.TryGetValue( curStageId, out datas ) )
                itemCount = datas.Count;

            for( int i = 0; i < itemCount; ++i )
            {
                List< int[] > value;
                // The rolled list must be at least as long as the template, because slot i is
                // written for every template index.
                if( stageWindow.stageItem.curClearRewards.TryGetValue( curStageId, out value ) )
                {
                    // A missing slot is created as {1, 1}, so its amount defaults to 1. Existing
                    // slots keep their amount and only their code is replaced.
                    if( value[i] == null )
                        stageWindow.stageItem.curClearRewards[curStageId][i] = new int[2] { 1, 1 };

                    // Example: a template code 501 rolls a random character id from grade 1, and
                    // 200001500 keeps its difficulty multiple around a random grade-0 weapon code.
                    stageWindow.stageItem.curClearRewards[curStageId][i][0] = GetRandomRewardIdx( stageWindow.stageItem.oriClearRewards[curStageId][i][0] );
                }
            }

            if( isUpdateRewardUI )
                ShowRewards( difficulty );
        }
        catch( Exception e )
        {
            // Any failure during the reroll is logged with the "SIL = " prefix instead of being
            // thrown to the caller.
            Debug.LogError( "SIL = " + e.ToString() );
        }
    }

    public static StageInformLobby Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Two uppercase hex digits for a byte, padded with a leading zero, so 10 gives "0A". Used to
    /// build the colour tags.
    /// </summary>
    private string Byte2Hex( byte value )
    {
        string temp = string.Format( "{0:X}", value );

        if( temp.Length < 2 )
            temp = "0" + temp;

        return temp;
    }

    /// <summary>
    /// Gauge input for PressShowInform: the character whose experience is shown and the amount the
    /// reward added.
    /// </summary>
    public class RewardInformAdditionalCharacData
    {
        public int characId;
        public int rewardCount;
    }
}
