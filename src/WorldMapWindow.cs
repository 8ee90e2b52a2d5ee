/*
 * Lays out ten chapter temple items on the world map in two rows. While enabled, it refreshes each
 * temple's pending reward gauge from PlayerData.templeDatas every ten seconds. Tapping a chapter
 * either claims its temple reward through ConnectServer and shows the result on that item, or
 * enters the stage when there is nothing to collect. IsCanShowChapter reports whether a chapter's
 * minimum stage level has been reached and may run Awake itself, which is why Awake guards against
 * a second run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapWindow : MonoBehaviour
{
    const int _maxChapterCount = 10; // _maxChapterCount 개수 만큼 Object 생성
    ChapterTempleItem[] _chapterTempleItems;

    bool _isAwaked;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    void Awake()
    {
        // Awake can be called both by Unity and by IsCanShowChapter, so this flag keeps the items
        // from being built twice.
        if (_isAwaked)
        {
            return;
        }
        _isAwaked = true;

        GameObject chapTempObj = Resources.Load("Lobby/Prefabs/Chapters/ChapterTempleItem") as GameObject;
        // Eleven slots let chapter numbers index the array directly. Slot 0 stays null, and the
        // chapters are 1 to 10.
        _chapterTempleItems = new ChapterTempleItem[11];

        for (int i = 1; i < _maxChapterCount + 1; i++)
        {
            var go = Instantiate(chapTempObj) as GameObject;
            var cti = go.GetComponent<ChapterTempleItem>();
            cti.Set(i);
            go.transform.parent = this.transform;

            // 5개 의 위치 initPoint에서  
            if (i < 6)
            {
                // Chapters 1–5 sit on the upper row at y 80 and chapters 6–10 on the lower row at
                // y −330, spaced 350 apart from x −700. Chapter 5 lands at x 700, and chapter 6
                // starts again at x −700.
                go.transform.localPosition = new Vector3(-700f, 80f, 0f) + Vector3.right * 350f * (i - 1);
            }
            else
            {
                go.transform.localPosition = new Vector3(-700f, -330f, 0f) + Vector3.right * 350f * (i - 1 - 5);
            }
            go.transform.localScale = Vector3.one;
            _chapterTempleItems[i] = cti;
        }
    }

    void OnEnable()
    {
        StartCoroutine(_Entered());
    }

    IEnumerator _Entered()
    {
        // Temple data is fetched from the server first if it is not loaded yet. After that the
        // loop keeps running until the coroutine is stopped.
        if (PlayerData.Instance.templeDatas == null)
        {
            yield return ConnectServer.Instance.WaitGetTempleInforms();
        }

        while (true)
        {
            var singCurTime = GameManager.Instance.CurTime;

            if (PlayerData.Instance.templeDatas != null)
            {
                foreach (var td in PlayerData.Instance.templeDatas)
                {
                    // 여기가 템플 정보 기입 부분
                    int singFlowTime = singCurTime - td.lastRecvTime;
                    int singRewardType = WorldMapLobby.Instance.GetTempleResourceType(td.id); // +i 챕터의 보상 리소스 종류
                    int singeProduce = WorldMapLobby.GetTempleReward(td.id, td.level, singFlowTime); // +i 챕터의 수령 가능 보상량

                    // 서버는 10개 이상의 정보가 들어옴 클라에선 _maxChapterCount 까지만 있음 .... 이건 차후 새로운 챕터를 위해 구조를 바꿔줘야 함
                    if (td.id >= _chapterTempleItems.Length)
                    {
                        continue;
                    }

                    var chapTempleItem = _chapterTempleItems[td.id];
                    if (chapTempleItem != null) chapTempleItem.gameObject.SetActive(true);

                    // A temple with nothing to collect keeps its item visible but hides the button
                    // and gauge. OnEnterChapter later reads the button's active state to decide
                    // what to do.
                    if (chapTempleItem == null || singeProduce == 0)
                    {
                        if (chapTempleItem != null)
                        {
                            chapTempleItem.getRewardButtonObj.SetActive(false);
                            chapTempleItem.gageSlider.gameObject.SetActive(false);
                        }
                        continue;
                    }
                    chapTempleItem.getRewardButtonObj.SetActive(true);

                    // 게이지 UI 조절
                    var resourceName = LobbyManager.Instance.GetResourceIconName(singRewardType); // 리소스 이름 받아옴
                    // The fill is the produced amount over the storage capacity, so 250 of 1000
                    // gives 0.25.
                    var fullPercent = singeProduce / (float)WorldMapLobby.GetTempleMaxStorage(td.id, td.level);
                    chapTempleItem.gageSlider.value = fullPercent;

                    // Icons for resource types 5000–5009 are in the common atlas, and all other
                    // icons come from the inventory atlas.
                    if (singRewardType >= 5000 && singRewardType < 5010)
                    {
                        chapTempleItem.showRewardSprite.atlas = LobbyManager.Instance.commonAtlas;
                    }
                    else
                    {
                        chapTempleItem.showRewardSprite.atlas = LobbyManager.Instance.inventoryAtlas;
                    }
                    chapTempleItem.showRewardSprite.spriteName = resourceName;
                    chapTempleItem.showRewardSprite.MakePixelPerfect();

                    chapTempleItem.gageSlider.gameObject.SetActive(true);
                }
            }
            yield return new WaitForSeconds(10f);
        }
    }

    public void OnEnterChapter(int chapter)
    {
        WorldMapLobby.Instance.CurChapter = chapter;

        var templeData = WorldMapLobby.Instance.FindTempleData(chapter);
        //템플 정보에 없으면 스테이지 진입
        if (_chapterTempleItems[chapter].getRewardButtonObj.activeSelf == false || templeData == null)
        {
            LobbyManager.Instance.EnterStage(9, true);
            return;
        }


        int flowTime = GameManager.Instance.CurTime - templeData.lastRecvTime;
        print("LastRecvTime = " + templeData.lastRecvTime + " FlowTime = " + flowTime);
        // The reward is computed again at tap time, and a value below 0.1 counts as nothing to
        // collect.
        float reward = WorldMapLobby.GetTempleReward(templeData.id, templeData.level, flowTime);

        var chapTempleItem = _chapterTempleItems[templeData.id];
        // 보상 없으면 스테이지 진입
        if (chapTempleItem == null || reward < 0.1f)
        {
            LobbyManager.Instance.EnterStage(9, true);
            return;
        }

        chapTempleItem.ShowConnecting();
        // The button is hidden before the request so the item cannot send a second claim while the
        // first one runs.
        chapTempleItem.getRewardButtonObj.SetActive(false);

        ConnectServer.Instance.WaitGetTempleReward(templeData,
           (getData) =>
           {
               // ★ 게이지 바 삭제
               chapTempleItem.gageSlider.gameObject.SetActive(false);

               // ★ BG 다시 허용
               chapTempleItem.ShutdownConnecting();

               // 파티클에 노출
               foreach (var data in getData)
               {
                   int getType, getValue;
                   // Gold, exp, heart, medal and powder rewards carry only an amount, so the
                   // reward type serves as the icon id. Other rewards carry the icon type in
                   // data[0] and the amount in data[1].
                   switch (data.type)
                   {
                       case RewardType.gold:
                       case RewardType.exp:
                       case RewardType.heart:
                       case RewardType.medal:
                       case RewardType.powder:
                           getType = (int)data.type;
                           getValue = ((int[])data.data)[0];
                           chapTempleItem.particle_RewardSprite.atlas = LobbyManager.Instance.commonAtlas;
                           break;
                       default:
                           getType = ((int[])data.data)[0];
                           getValue = ((int[])data.data)[1];
                           chapTempleItem.particle_RewardSprite.atlas = LobbyManager.Instance.inventoryAtlas;
                           break;
                   }
                   var iconName = LobbyManager.Instance.GetResourceIconName(getType);
                   chapTempleItem.particle_RewardSprite.spriteName = iconName;
                   chapTempleItem.particle_RewardSprite.MakePixelPerfect();
                   chapTempleItem.particle_RewardCountLabel.text = getValue.ToString();
                   chapTempleItem.particle_RewardCountLabel.color = LobbyManager.Instance.GetResourceColor(getType);
                   // Every reward writes to the same sprite and label, so with several rewards the
                   // last one in getData is the one left showing.
                   chapTempleItem.getParticleObj.SetActive(true);
               }
               LobbySoundManager.Instance.PlayCollectSound();
           });
    }

    public bool IsCanShowChapter(int chapter)
    {
        // 챕터 1이상 아님 증발.
        if (chapter < 1) return false;

        // 혹시나 여기가 애칭되게 되면 초기화를 먼저 하는데.. 
        // 초기화 중에는 아래 코드가 오류로 터짐.. 그러니 보호 코드를 넣어줌..
        if (_isAwaked == false) Awake();

        var result = false;
        // Returns true only when the chapter has an item and its minimumStageLevel is at or below
        // the player's best stage. An exception is logged and treated as false.
        try
        {
            if (chapter < _chapterTempleItems.Length && _chapterTempleItems[chapter].minimumStageLevel <= PlayerData.Instance.GetMyMaxStageLevel())
            {
                result = true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("IsCanShowChapter Err = " + e + ", Chap = " + chapter);
        }
        return result;
    }
}
