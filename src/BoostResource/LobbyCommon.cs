/*
 * Lobby UI components: small MonoBehaviours that hold widget references for list items and cards,
 * plus windows that read and write shared singletons. Popup windows derive from SystemBackBase,
 * which pushes their exit button onto LobbyManager.exitStack when enabled and pops the top entry
 * when disabled, so popups must close in reverse order of opening. Lobby_BoostManager turns server
 * boost records into BoostItem icons on the main window. The compose chart builds per-grade rows
 * from ComposeChartManager and fills recycled list cells on demand, and the special exp stone
 * window previews, confirms, requests and shows an exp gain for the character last shown by
 * CharacBookLobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;
using System;
using System.Security.Cryptography;
using WidgetPos;


/// <summary>
/// Holds only the label reference for a popup entry.
/// </summary>
public class PopUpItem : MonoBehaviour
{
    public UILabel label;
}
public class PostItem : cUIScrollListBase {
    public RewardItem rewardItem;
    public UILabel text_type;
    public UILabel text_sendUser;
    public UILabel text_restTime;
    /// <summary>
    /// Reset to false in Awake, so every new post item starts as not received.
    /// </summary>
    public bool isRecv;
    public long pId;
    public int type;
    public int count;

    void Awake()
    {
        isRecv = false;
    }
    /// <summary>
    /// Runs the scroll-list base teardown first, then hands this component to DestroyLink.Play, the
    /// same pattern most components here follow.
    /// </summary>
    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 시스템 종료 버튼
//---------------------------------------------
public class SystemBackBase : MonoBehaviour
{
    /// <summary>
    /// The trigger pushed onto LobbyManager.exitStack while this window is enabled; cleared in
    /// OnDestroy.
    /// </summary>
    public UIEventTrigger exitButton;

    public void OnDestroy()
    {
        exitButton = null;
    }

    // 해당되는 팝업창이 Enabl, Disable될때 자동으로 푸시,팝 동작을 함
    public void OnEnable()
    {
        // 리스트에 Item을 Push한다.
        if (LobbyManager.Instance != null && LobbyManager.Instance.exitStack != null)
            LobbyManager.Instance.exitStack.Push(exitButton);
    }

    /// <summary>
    /// Pops whatever sits on top of the stack, not a lookup of this window's own button, so the
    /// stack stays correct only if windows are disabled in reverse order of enabling. An empty
    /// stack is left alone. Subclasses that declare their own OnEnable or OnDisable hide these
    /// methods and must call base, or the stack gets out of balance.
    /// </summary>
    public void OnDisable()
    {
        // LobbyManger에 리스트에서 마지막에 들어온~(마지막에 들어온 창이 맨 앞이아닌 이유는 중첩으로 나올수 있으니) 
        // Item을 뺀다.
        if (LobbyManager.Instance != null && LobbyManager.Instance.exitStack.Count > 0)
            LobbyManager.Instance.exitStack.Pop();
    }
}
/// <summary>
/// Main-lobby icon for one active resource boost: Init places it and stores the boost data,
/// pressing shows a description and releasing hides it.
/// </summary>
public class BoostItem : MonoBehaviour {
    public UISprite iconSprite;

    /// <summary>
    /// These fields are kept only so OnPress can build the description text.
    /// </summary>
    int _itemId;
    int _maxUserLv;
    int _resourceType;
    float _mulPercent;
    DateTime _endTime;

    /// <summary>
    /// Registers the icon's position with WidgetPosManager under its hierarchy path, then loads the
    /// sprite whose name is the item id from the inventory atlas. MakePixelPerfect must run before
    /// the halving, since it resets the size to the sprite's native size; the result is half native
    /// size.
    /// </summary>
    public void Init(int itemId, Vector3 pos, int maxUserLv, int resourceType, float mulPercent, DateTime endTime)
    {
        WidgetPosManager.SetActive(true, WidgetPosManager.GetPath(gameObject), gameObject, (Vector2)pos);

        iconSprite.atlas = LobbyManager.Instance.inventoryAtlas;
        iconSprite.spriteName = itemId.ToString();
        iconSprite.MakePixelPerfect();
        iconSprite.localSize *= 0.5f;

        _itemId = itemId;
        _maxUserLv = maxUserLv;
        _resourceType = resourceType;
        _mulPercent = mulPercent;
        _endTime = endTime;
    }

    /// <summary>
    /// Unregisters the widget position that Init registered.
    /// </summary>
    void OnDestroy()
    {
        WidgetPosManager.SetActive(false, WidgetPosManager.GetPath(gameObject), gameObject, Vector2.zero);
    }

    public void OnPress()
    {
        if (LobbyManager.Instance == null)
            return;

        string boostResourceName = Localization.Get("@ResourceName" + _resourceType);
        // Remaining time against the game clock; the text picks the largest non-zero unit, e.g. 1
        // day 5 hours shows the day count, 0 days 3 hours shows 3 hours, under a minute shows
        // seconds.
        TimeSpan leftTime = _endTime - GameManager.Instance.CurDateTime;
        // Rank and tier come from the boost's level cap, not from the player's current level.
        int userLv_rank = PlayerData.Instance.GetLevelRank(_maxUserLv);
        int userLv_tier = PlayerData.Instance.GetLevelTier(_maxUserLv);

        // Format arguments in order: resource name, multiplier with one decimal, a colour tag
        // (00ff00 when the player's level is at or below the cap, else ff0000), rank name, tier,
        // and the remaining time.
        LobbyManager.Instance.PressShowInform(gameObject, Singleton<InventoryDataManager>.Instance.GetItemName(_itemId), 
            string.Format(Localization.Get("@BoostInform"), 
            boostResourceName, _mulPercent.ToString("0.0"),
            PlayerData.Instance.userLevelData.curLevel <= _maxUserLv ? "[00ff00]" : "[ff0000]", 
            LobbyManager.Instance.GetRankName(userLv_rank), userLv_tier.ToString(),
            (leftTime.Days > 0 ? string.Format("{0}{1}", leftTime.Days, Localization.Get("@Day")) :
            (leftTime.Hours > 0 ? string.Format("{0}{1}", leftTime.Hours, Localization.Get("@Hour")) :
            (leftTime.Minutes > 0 ? string.Format("{0}{1}", leftTime.Minutes, Localization.Get("@Minute")) :
            string.Format("{0}{1}", leftTime.Seconds, Localization.Get("@Second")))))));
    }

    public void OnRelease()
    {
        // Hides the inform panel opened by OnPress.
        LobbyManager.Instance.ReleaseShowInform();
    }
}

namespace BoostResource
{
    public class Lobby_BoostManager
    {
        /// <summary>
        /// Adds one boost icon per array element; an empty array adds nothing.
        /// </summary>
        public static void InitBoost(JsonArray ja)
        {
            for (int i = 0 ; i < ja.Count ; i++) {
                Dictionary<string, object> boost = ConnectServer.Instance.GetTransData<Dictionary<string, object>>(ja, i);
                AddBoostItem(boost);
            }
        }

        public static void AddBoostItem(Dictionary<string, object> boost) {
            Transform root = MainLobby.Instance.mainWindow.transform;

            // Each call creates a new icon, so calling InitBoost twice with the same data gives
            // duplicate icons.
            GameObject itemObj = GameObject.Instantiate(Resources.Load("Lobby/Prefabs/Boost/boostItem") as GameObject) as GameObject;
            Transform itemTrs = itemObj.transform;
            // Setting parent keeps the world transform, so local scale is reset to one afterwards
            // to match the main window's scale.
            itemTrs.parent = root;
            itemTrs.localScale = Vector3.one;
            BoostItem item = itemObj.GetComponent<BoostItem>();
            // mulPercent arrives as an integer percent and becomes a multiplier: 50 gives 1 + 50 *
            // 0.01 = 1.5, shown as "1.5". endTime is parsed from its string form with
            // Convert.ToDateTime, so it follows the current culture's date format.
            item.Init(ConnectServer.Instance.GetTransData<int>(boost, "itemId"),
                new Vector3(-326f, 391.7f),
                ConnectServer.Instance.GetTransData<int>(boost, "maxUserLv"),
                ConnectServer.Instance.GetTransData<int>(boost, "type"),
                1f + ConnectServer.Instance.GetTransData<int>(boost, "mulPercent") * 0.01f,
                Convert.ToDateTime(boost["endTime"].ToString()));
        }
    }


}

//---------------------------------------------
// 캐릭터 구매창
//---------------------------------------------
public class CharacBuyItem : MonoBehaviour
{
    public UISprite bgSprite;
    public UISprite shapeSprite;
    public UILabel priceLabel;
    public UILabel informLabel;
    /// <summary>
    /// NonSerialized, so these are set only at run time and never saved with the prefab.
    /// </summary>
    [System.NonSerialized] public int characId;
    [System.NonSerialized] public RewardType priceType;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 캐릭터 아이콘(스크롤 리스트)
//---------------------------------------------
public class CharacIconItem : cUIScrollListBase
{
    public bool isCanBuy;
    public int characId;

    public UISprite characIcon;
    public UISprite rankIcon;
    public UILabel nameLabel;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 캐릭터 상세정보창
//---------------------------------------------
public class CharacInformWindow : SystemBackBase
{
    /// <summary>
    /// Shown on enable only while the player owns the special exp stone pass.
    /// </summary>
    [SerializeField] public GameObject specialExpStoneWindow;

    public GameObject groupAObjs;   // 상세보기(기본), 합성레시피
    public GameObject rankBonusObj; // 진급 보너스

    public UISprite nameLight;
    public UISprite classNameLight;
    public LobbyCharacSprite character;
    public UISlider evolveExpGage;
    public UILabel evolveExpLabel;
    public UISprite evolveLevel;
    public UISprite classBg;
    public UISprite attribute;
    public UILabel characNameLabel;
    public UILabel classNameLabel;
    public UILabel characInformLabel;
    public Transform[] grades;

    public UISprite[] skillIcons;
    public UILabel skillInformLabel;
    public UILabel skillNameLabel;
    public string[] skillNames;
    public string[] skillInforms;

    public GameObject[] tapObjs;
    public UILabel[] evolveStrings;

    public UILabel[] statusLabels;
    public CharacBuyItem[] characBuyItem;  // 상세보기, 합성레시피 캐릭터 Icon

    public GameObject composeMatsObj;
    public GameObject skillInformObj;
    public GameObject[] plusIcon;
    public CharacIconItem[] composeMatIcons;
    public UISprite composeMatBg;
    public UISprite evolveLevel2;
    public UISprite evolveLevel2Bg;

    /// <summary>
    /// Invoked on every disable, after the exit button is popped, when it is set.
    /// </summary>
    public System.Action lobbyPopupCallback;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        base.OnEnable();
        // base.OnEnable runs first so the exit button is pushed before the pass check.
        specialExpStoneWindow.SetActive(Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_SpecialExpStone));
    }

    void OnDisable()
    {
        base.OnDisable();
        if (lobbyPopupCallback != null) lobbyPopupCallback();
    }

    public void OnShowSkillInform(int idx)
    {
        // An empty array or a null entry shows the no-skill text; an index past the end of a
        // non-empty array is not checked here.
        if (skillNames.Length <= 0 || skillNames[idx] == null)
        {
            skillNameLabel.text = Localization.Get("@NoSkillInThisSlot");
            skillInformLabel.text = Localization.Get("@NoSkillInThisSlot");
        }
        else
        {
            skillNameLabel.text = skillNames[idx];
            skillInformLabel.text = skillInforms[idx];
        }

        // Skill details and compose materials share one area: showing the skill hides the
        // materials and the inform label, and OnShutDownSkillInform swaps them back.
        composeMatsObj.SetActive(false);
        skillInformObj.SetActive(true);
        characInformLabel.enabled = false;

    }

    public void OnShutDownSkillInform()
    {
        skillInformObj.SetActive(false);
        composeMatsObj.SetActive(true);
        characInformLabel.enabled = true;


    }

    public void OnShowRankBonus()
    {
        rankBonusObj.SetActive(true);
    }

    public void OnShutDownCharacInform()
    {
        CharacBookLobby.Instance.ShutDownCharacInform();
    }

    public void OnBuyCharacter(int idx, int characId)
    {
        CharacLobby.Instance.TryBuyCharacter(idx, characId);
    }

}
/// <summary>
/// Rank-up popup that switches from the normal cameras to the direct cameras while open and plays
/// the character's attack after a delay.
/// </summary>
public class CharacRankUpInformWindow : SystemBackBase {
    public UILabel characNameLabel;
    public UILabel statusLabel;
    public UISprite characAttributeSprite;
    public UISprite preRankSprite;
    public UISprite curRankSprite;
    public UISprite characBgSprite;
    public UISprite cardBgSprite;
    public UISprite cardBgJewelSprite;
    public LobbyCharacSprite lobbyCharacSprite;
    public GameObject[] grades;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        base.OnEnable();
        // Normal cameras are disabled as components, while direct cameras are toggled by
        // GameObject; OnDisable reverses both.
        foreach (var normalCam in LobbyManager.Instance.normalCams)
        {
            normalCam.enabled = false;
        }
        foreach (var directCam in LobbyManager.Instance.directCams)
        {
            directCam.gameObject.SetActive(true);
        }
        // Started on this component, so Unity stops the coroutine if the window is deactivated
        // before the attack plays.
        StartCoroutine(_ShowPlayAttackMotion());
    }
    void OnDisable()
    {
        base.OnDisable();
        foreach (var normalCam in LobbyManager.Instance.normalCams)
        {
            normalCam.enabled = true;
        }
        foreach (var directCam in LobbyManager.Instance.directCams)
        {
            directCam.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fits each direct camera's viewport into a centred 16:9 area. Example: a 2000x900 screen
    /// gives 125 against 100, gap (125-100)*0.5/125 = 0.1, so a full viewport (0,0,1,1) becomes x
    /// 0.1 and width 0.8, a 1600x900 area. The first term reduces to gap. Cameras without
    /// CamViewportRect are skipped.
    /// </summary>
    void SetResolution()
    {
        float h_width = Screen.width / 16f;
        float h_height = Screen.height / 9f;
        if (h_width > h_height)
        {
            float gap = (h_width - h_height) * 0.5f;
            gap /= h_width;
            foreach (var directCam in LobbyManager.Instance.directCams)
            {
                CamViewportRect camVR = directCam.GetComponent<CamViewportRect>();
                if (camVR == null)
                    continue;
                Rect realRect = new Rect(((float)Screen.width * gap) / (float)Screen.width + camVR.viewportRect.x * (1f - (2f * gap)), camVR.viewportRect.y, camVR.viewportRect.width * (1f - (2f * gap)), camVR.viewportRect.height);
                directCam.rect = realRect;
            }
        }
        else
        {
            // Taller-than-16:9 screens get the same treatment vertically, shrinking y and height
            // instead.
            float gap = (h_height - h_width) * 0.5f;
            gap /= h_height;
            foreach (var directCam in LobbyManager.Instance.directCams)
            {
                CamViewportRect camVR = directCam.GetComponent<CamViewportRect>();
                if (camVR == null)
                    continue;
                Rect realRect = new Rect(camVR.viewportRect.x, ((float)Screen.height * gap) / (float)Screen.height + camVR.viewportRect.y * (1f - (2f * gap)), camVR.viewportRect.width, camVR.viewportRect.height * (1f - (2f * gap)));
                directCam.rect = realRect;
            }
        }
    }

    /// <summary>
    /// Calls GameManager.SetResolution three times, half a second apart, then waits 3.5 seconds, so
    /// the attack starts about five seconds after the window opens.
    /// </summary>
    IEnumerator _ShowPlayAttackMotion()
    {
        int i = 0;
        while (i < 3)
        {
            GameManager.Instance.SetResolution();
            yield return new WaitForSeconds(0.5f);
            ++i;
        }
        yield return new WaitForSeconds(3.5f);
        lobbyCharacSprite.Attack(0);
    }
}
public class CharacWindow : MonoBehaviour
{
    public UIToggle[] taps;
    public UIDraggablePanel2 udp2;
    public ComposeChartWindow composeChartWindow;
    public ClassInform classInform;
    public MySprite classIllerSprite;
    public CharacRankUpInformWindow characRankUpInformWindow;
    public OpenedCharacWindow openedCharacWindow;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 캐릭터 상점 캐릭터 카드
//---------------------------------------------
public class CharacterCardItem : MonoBehaviour
{
    public bool isHaved;
    public int characId;
    public UISprite evolveLevel;
    public UISprite bg;
    public UISprite character;
    public UILabel nameLabel;

    void OnDestroy() {
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 캐릭터 클래스 보기창
//---------------------------------------------
public class ClassInform : MonoBehaviour
{
    public UISprite weaponSprite;
    public UISprite weaponBg;
    public UISprite gradeSprite;
    public UILabel weaponLevelLabel;
    public int weaponId;

    void OnDestroy() {
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 합성차트 - 합성재료 아이템
//---------------------------------------------
public class ComposeChartMatItem : MonoBehaviour
{
    /// <summary>
    /// tapIdx is this material's own grade tab (grade minus one) and myIdx the list head index at
    /// fill time; resultTapIdx and resultIdx locate the row of the result it belongs to. All are
    /// set by ComposeChartWindow.UpdateWii.
    /// </summary>
    public int tapIdx;
    public int myIdx;
    public int myId;
    public int resultTapIdx;
    public int resultIdx;
    public UISprite character;
    public UILabel nameLabel;
    public UISprite weaponBack;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 캐릭터 합성차트
//---------------------------------------------
public class ComposeChartWindow : SystemBackBase
{
    /// <summary>
    /// One row per result character in the current grade: [result id, class index, material
    /// values...], built by TapGrade.
    /// </summary>
    private List<List<int>> _wList;
    public UIToggle[] gradeTaps;
    public GameObject undoButton;
    public GameObject showingIcon;
    public UIPanel panel;
    public UIDraggablePanel2 udp2;
    public float[] maxHeights;
    /// <summary>
    /// Defaults to 0, so the first OnEnable opens the first grade tab.
    /// </summary>
    private int currentTapIdx;

    void OnDestroy() {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Row count given to the list for the current grade: max id - min id + 1.
    /// </summary>
    int _maxCount = 0;
    void OnDisable() {
        base.OnDisable();
        // Clears the list cells on close; OnEnable rebuilds the current tab.
        udp2.RemoveAll(false);
    }
    void OnEnable() {
        base.OnEnable();
        TapGrade(currentTapIdx);
    }

    /// <summary>
    /// Grade is idx + 1; its id range comes from GameManager. Scans
    /// ComposeChartManager.composeChart by class and entry: a null class is skipped, a null entry
    /// ends that class, and entries whose first value is outside the range are skipped. Once a
    /// class pushes the row count to _maxCount, later classes are not scanned. Example: ids 10 to
    /// 19 give _maxCount 10.
    /// </summary>
    public void TapGrade(int idx) {
        currentTapIdx = idx;
        int minNumber, maxNumner;
        GameManager.Instance.GetCharacGradeNumberMinMax(idx + 1, out minNumber, out maxNumner);
        _maxCount = maxNumner - minNumber + 1;

        _wList = new List<List<int>>();

        int totalClass = ComposeChartManager.Instance.composeChart.Length;
        int p = 0;
        bool breaker = false;
        for (int cIdx = 0; cIdx < totalClass; cIdx++)
        {
            var cc = ComposeChartManager.Instance.composeChart[cIdx];
            if (cc == null)
                continue;
            for (int gIdx = 0; gIdx < cc.Length; gIdx++)
            {
                if (cc[gIdx] == null)
                    break;
                int id = cc[gIdx][0];
                if (id < minNumber || id > maxNumner)
                    continue;
                _wList.Add(new List<int>());
                _wList[p].Add(id);
                _wList[p].Add(cIdx); // 레벨4 이상 화살표 누르면 이동을 위해 클래스명 붙힘
                for (int mIdx = 1; mIdx < cc[gIdx].Length; mIdx++)
                {
                    _wList[p].Add(cc[gIdx][mIdx]);
                }
                p++;
                if (p >= _maxCount)
                {
                    breaker = true;
                }
            }
            if (breaker)
                break;
        }

        // The list is sized by _maxCount rather than _wList.Count; UpdateWii handles indices past
        // the built rows.
        udp2.Init(_maxCount, new UIDraggablePanel2.ChangeIndexDelegate(UpdateWii), true);
    }

    /// <summary>
    /// The same tab is rebuilt directly; another tab is reached through its toggle's OnClick.
    /// MovePos runs two frames later, after the tab change has been processed.
    /// </summary>
    public void UndoFindPosition(ChartPosition cp)
    {
        if (cp.tapIdx == currentTapIdx)
            TapGrade(cp.tapIdx);
        else
            gradeTaps[cp.tapIdx].OnClick();

        StartCoroutine(_UndoFindPosition(cp));
    }

    IEnumerator _UndoFindPosition(ChartPosition cp)
    {
        yield return null;
        yield return null;

        MovePos(cp.myIdx);
    }

    /// <summary>
    /// datas[0] is the grade tab index and datas[1] the result id to scroll to.
    /// </summary>
    public void Find(int[] datas)
    {
        int gradeIdx = datas[0];
        var ut = gradeTaps[gradeIdx];
        if (currentTapIdx != gradeIdx)
            ut.OnClick();
        else
            TapGrade(gradeIdx);

        StartCoroutine(_Find(datas[1]));
    }

    IEnumerator _Find(int id)
    {
        yield return null;
        yield return null;

        // Every row whose result id matches calls MovePos, so the last match decides the final
        // position.
        for (int i = 0; i < _wList.Count; i++)
        {
            if (_wList[i][0] == id)
            {
                MovePos(i);
            }
        }
    }

    /// <summary>
    /// Picks the list head and which of four visible slots to highlight. Row 0 gives head 0, slot
    /// 0; the last two rows give head Count - 4 with slot 3 for the last and 2 for the one before;
    /// other rows give head i - 1, slot 1. Example with 10 rows: i = 5 gives head 4, slot 1; i = 9
    /// gives head 6, slot 3.
    /// </summary>
    void MovePos(int i) {
        int _in = 0;
        int toggleIndex = 0;
        if (i == 0)
        {
            _in = 0;
            toggleIndex = 0;
        }
        else if (i >= _wList.Count - 2)
        {
            _in = _wList.Count - 1 - 3;
            if (i == _wList.Count - 1)
            {
                toggleIndex = 3;
            }
            else
            {
                toggleIndex = 2;
            }
        }
        else
        {
            _in = i - 1;
            toggleIndex = 1;
        }

        udp2.SetIndexHeadtoTail(_in, true);
        // The panel is moved down by head * CellHeight and its clip offset the opposite way, then
        // each cell is moved back by the same amount so the cells keep their place relative to the
        // clip area.
        float move = udp2.CellHeight * (_in);
        panel.clipOffset = Vector2.up * -move;
        panel.transform.localPosition = Vector3.up * move;

        string toggleIndex_ = toggleIndex.ToString();
        foreach (Transform childTrans in udp2.gridObj.transform)
        {
            childTrans.localPosition -= Vector3.up * move;
            // The marker is placed 495 units left of the cell whose GameObject name equals the
            // slot number.
            if (childTrans.name == toggleIndex_) {
                showingIcon.transform.localPosition = childTrans.localPosition+(Vector3.left * 495f);
            }
        }
    }

    /// <summary>
    /// Fills one recycled cell. Indices outside 0 to _maxCount - 1 are ignored; an index past the
    /// built rows uses a list holding only 499. Column 1 holds the class index from TapGrade, so
    /// the material loop shows it in matItems[0].
    /// </summary>
    void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        if (idx >= _maxCount || idx < 0)
            return;
        
        WeaponCCBItem iw = uli.Target.GetComponent<WeaponCCBItem>();
        if (iw == null)
            return;
        List<int> l = new List<int>();
        if (idx >= _wList.Count)
        {
            l.Add(499);
        }
        else
        {
            for (int i = 0; i < _wList[idx].Count; i++)
            {
                l.Add(_wList[idx][i]);
            }
        }
        Color32 gradeColorTop = new Color32(), gradeColorBottom = new Color32();

        iw.resultItem.character.atlas = GameManager.Instance.GetCharacIconAtlas(l[0]);
        iw.resultItem.character.spriteName = "c" + l[0].ToString("000");
        GameManager.Instance.GetCharacGradeColor(l[0], ref gradeColorTop, ref gradeColorBottom);
        iw.resultItem.nameLabel.text = GameManager.Instance.GetCharacName(l[0]);
        iw.resultItem.nameLabel.gradientTop = gradeColorTop;
        iw.resultItem.nameLabel.gradientBottom = gradeColorBottom;
        iw.resultItem.myIdx = idx;
        iw.resultItem.myId = l[0];
        iw.resultItem.weaponBack.gameObject.SetActive(false);

        int compLength = l.Count;
        for (int i = 1; i < compLength; i++)
        {
            int ii = l[i];
            // A negative value ends the materials.
            if (ii < 0)
            {
                compLength = i;
                break;
            }
            iw.matItems[i - 1].character.atlas = GameManager.Instance.GetCharacIconAtlas(ii);
            iw.matItems[i - 1].character.spriteName = "c" + ii.ToString("000");
            GameManager.Instance.GetCharacGradeColor(ii, ref gradeColorTop, ref gradeColorBottom);
            iw.matItems[i - 1].nameLabel.gradientTop = gradeColorTop;
            iw.matItems[i - 1].nameLabel.gradientBottom = gradeColorBottom;
            iw.matItems[i - 1].tapIdx = GameManager.Instance.GetCharacGrade(ii) - 1;
            iw.matItems[i - 1].myIdx = udp2.Head.Index;
            iw.matItems[i - 1].resultTapIdx = currentTapIdx;
            iw.matItems[i - 1].resultIdx = idx;
            iw.matItems[i - 1].myId = ii;
            iw.matItems[i - 1].gameObject.SetActive(true);
            iw.matItems[i - 1].weaponBack.gameObject.SetActive(false);

            // For 497 or 498 the next value becomes the label text and the rest of the list shifts
            // down one, so that value is not drawn as a material. Example: [30, 2, 5, 497, 3, 7]
            // gives materials 2, 5, 497 labelled "3", then 7, and cells from index 4 on are
            // hidden.
            if (ii == 497 || ii == 498)
            {
                iw.matItems[i - 1].nameLabel.text = l[i + 1].ToString();
                for (int j = i; j < compLength - 1; j++)
                {
                    l[j] = l[j + 1];
                }
                compLength--;
            }
            else
                iw.matItems[i - 1].nameLabel.text = GameManager.Instance.GetCharacName(ii);
        }
        // Hides every material cell from compLength - 1 on; matItems must have room for all
        // materials shown.
        for (int i = compLength - 1; i < iw.matItems.Length; i++)
        {
            iw.matItems[i].gameObject.SetActive(false);
        }
    }
}
//---------------------------------------------
// 캐릭터 합성차트 - 캐릭터 오픈창
//---------------------------------------------
public class OpenedCharacWindow : SystemBackBase
{
    public LobbyCharacSprite characSprite;
    public UILabel nameLabel;
    public Transform[] grades;

    /// <summary>
    /// -1 until the first Show; then the id of the previous request, passed to GetCharacAtlas along
    /// with the new id.
    /// </summary>
    int _preCharacId;

    void OnDestroy() {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    void Awake() {
        _preCharacId = -1;
    }

    // grade, classType : 0 ~ N-1
    // characId : 합성차트에 정해진 ID값. 0 ~ 순서 ( FindNewCharacId );
    public void Show(int grade, int classType, int characId) {
        GameManager.Instance.GetCharacAtlas(characId, _preCharacId, delegate(UIAtlas getAtlas) {
            characSprite.atlas = getAtlas;
            characSprite.CharacName = GameManager.Instance.s_CharacNames[characId];
            // Moves the sprite down by 0.75 of its height.
            characSprite.transform.localPosition = Vector3.down * characSprite.spriteSize.y * 0.5f * 1.5f;

            string className = GameManager.Instance.GetCharacName(classType);
            string characName = GameManager.Instance.GetCharacName(characId);
            nameLabel.text = string.Format(Localization.Get("@NewCharacMassage"),
                grade, className, characName);
            // Centres the grade marks 50 units apart: grade 3 puts them at -50, 0 and 50. Marks
            // past the grade are hidden, and grade must not exceed grades.Length.
            Vector3 trans = Vector3.left * (grade - 1) * 25f;
            for (int i = 0 ; i < grade ; i++) {
                grades[i].localPosition = trans;
                grades[i].gameObject.SetActive(true);
                trans += Vector3.right * 50f;
            }
            for (int i = grade ; i < grades.Length ; i++) {
                grades[i].gameObject.SetActive(false);
            }

            // Run on LobbyManager because this window may still be inactive, and Unity does not
            // start coroutines on an inactive object.
            LobbyManager.Instance.StartCoroutine(_Show());
        });
        // Set right after the atlas request, before the callback runs.
        _preCharacId = characId;
    }
    /// <summary>
    /// Waits one frame, activates the window, and plays the attack 2.35 seconds later.
    /// </summary>
    IEnumerator _Show() {
        yield return null;

        gameObject.SetActive(true);
        yield return new WaitForSeconds(2.35f);

        CharacBookLobby.Instance.ShowAttack(characSprite);
    }
}
//---------------------------------------------
// 캐릭터 합성차트 - 합성 가능한 캐릭터
//---------------------------------------------
public class ShowCanComposeItem : MonoBehaviour
{
    public int characId;

    public UILabel nameLabel;
    public UISprite character;
    public UISprite attribute;
    public UISprite characBg;
    public Transform[] grades;

    void OnDestroy() {
        DestroyLink.Play(this);
    }
}
//---------------------------------------------
// 캐릭터 합성차트 - 보유 캐릭터 리스트
//---------------------------------------------
public class ShowCharacItem : MonoBehaviour
{
    public UISprite attribute;
    public UILabel gradeLabel;
    public UISprite characBg;
    public UISprite character;

    void OnDestroy() {
        DestroyLink.Play(this);
    }
}

/// <summary>
/// Lets the player spend a special exp stone on the character last shown by CharacBookLobby:
/// preview, confirm, server request, then update the info window.
/// </summary>
public class SpecialExpStoneWindow : MonoBehaviour
{
    [SerializeField] public GameObject useWindowObj;
    [SerializeField] public GameObject button_Use;
    [SerializeField] public UISprite newRankSprite;
    [SerializeField] public UISprite newRankSprite2;
    [SerializeField] public UISlider newExpSlider;
    [SerializeField] public UILabel newExpLabel;
    [SerializeField] public UILabel informLabel;

    /// <summary>
    /// Exp cap: previews clamp to it and the use button is hidden once reached.
    /// </summary>
    private int EXP_MAX = 255;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        useWindowObj.SetActive(false);
        CheckAndActiveUseButton(true);
    }

    /// <summary>
    /// With isActiveOn the button shows only when the pass is owned, exp is above 0 and below
    /// EXP_MAX, the third tab-separated field of evolveLevelStatusString[charId][3] parses to at
    /// least 0.1 (current culture), and charId is not 98. Otherwise it is hidden.
    /// </summary>
    void CheckAndActiveUseButton(bool isActiveOn)
    {
        if (isActiveOn)
        {
            int charId = CharacBookLobby.Instance.lastShowedCharacId;
            CharacterInform charac = GameManager.Instance.characterInform[charId];
            if (Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_SpecialExpStone) == false || charac.EvolveExp <= 0)
            {
                button_Use.SetActive(false);
            }
            else
            {
                string[] original = PlayerData.Instance.evolveLevelStatusString[charId][3].Split('\t');
                if(charac.EvolveExp >= EXP_MAX || float.Parse(original[2]) < 0.1f || charId == 98)
                    button_Use.SetActive(false);
                else
                    button_Use.SetActive(true);
            }
        }
        else
        {
            button_Use.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses ShowUseWindow: restores the grade sprite colours, shows groupAObjs and re-evaluates
    /// the button.
    /// </summary>
    void CloseUseWindow()
    {
        CharacInformWindow characInformWindow = CharacBookLobby.Instance.characInformWindow;
        characInformWindow.evolveLevel.color = Color.white;
        characInformWindow.evolveLevel2.color = Color.white;
        characInformWindow.evolveLevel2Bg.color = Color.white;
        characInformWindow.groupAObjs.SetActive(true);

        CheckAndActiveUseButton(true);
        useWindowObj.SetActive(false);
    }

    void ShowUseWindow(int addExpCount)
    {
        CheckAndActiveUseButton(false);
        useWindowObj.SetActive(true);
        CharacInformWindow characInformWindow = CharacBookLobby.Instance.characInformWindow;
        characInformWindow.evolveLevel.color = new Color(0.4f, 0.4f, 0.4f, 0.4f);
        characInformWindow.evolveLevel2.color = new Color(0.4f, 0.4f, 0.4f, 0.4f);
        characInformWindow.evolveLevel2Bg.color = new Color(0.4f, 0.4f, 0.4f, 0.4f);
        characInformWindow.groupAObjs.SetActive(false);

        int charId = CharacBookLobby.Instance.lastShowedCharacId;
        CharacterInform charac = GameManager.Instance.characterInform[charId];
        bool isOverflow = false;
        // Clamped preview, e.g. 230 + 50 = 280 becomes 255 with the overflow note appended.
        int calc_curExp = charac.EvolveExp + addExpCount;

        if (calc_curExp > EXP_MAX)
        {
            isOverflow = true;
            calc_curExp = EXP_MAX;
        }

        int curEvolveLevel = CharacBookLobby.GetEvolveLevel(calc_curExp);
        // Progress inside the level: with needs 100 at the current level and 150 at the next, exp
        // 120 shows 20/50 and a 0.4 slider.
        int ovelveLevelRank = CharacBookLobby.GetNeedExp(curEvolveLevel + 1) - CharacBookLobby.GetNeedExp(curEvolveLevel);
        int evoleLevelExp = calc_curExp - CharacBookLobby.GetNeedExp(curEvolveLevel);

        newExpSlider.value = (float)evoleLevelExp / (float)ovelveLevelRank;
        newExpLabel.text = evoleLevelExp + "/" + ovelveLevelRank;
        newRankSprite.spriteName = "grade_" + CharacBookLobby.GetEvolveLevelString(calc_curExp);
        newRankSprite2.spriteName = newRankSprite.spriteName;

        informLabel.text = Localization.Get("@AskUse");
        if(isOverflow)
            informLabel.text += Localization.Get("@InformForSepcialStoneExp");
    }

    // Use Button
    public void OnShowUseWindow()
    {
        // The preview always assumes 50 exp; the real gain comes from the server in Confirm.
        ShowUseWindow(50);
    }

    public void OnCloseUseWindow()
    {
        CloseUseWindow();
    }

    public void OnUsePass()
    {
        // Confirm window with no price; Confirm runs only if the player accepts.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskUseTicket"), Singleton<InventoryDataManager>.Instance.GetItemName(100004)),
             RewardType.none, 0, 0,
             Confirm);
    }

    void Confirm(RewardType priceType, int price, int val)
    {
        // The id is read before the request so the response is applied to that character.
        int characId = CharacBookLobby.Instance.lastShowedCharacId;
        ConnectServer.Instance.WaitUseSpecialExpStone(characId, (json) =>
        {
            int addExp = ConnectServer.Instance.GetTransData<int>(json, "addExp");
            int curExp = ConnectServer.Instance.GetTransData<int>(json, "curExp");
            GameManager.Instance.characterInform[characId].EvolveExp = curExp;
            // The local exp and one unit of item 100004 are updated only in the server callback,
            // after success.
            Singleton<InventoryDataManager>.Instance.ConsumeItem(100004, 1);
            // The previous exp is rebuilt as curExp - addExp.
            Success(curExp - addExp, curExp);
        });
    }

    void Success(int preExp, int curExp)
    {
        LobbySoundManager.Instance.PlaySuccessSound();

        // 캐릭터 정보 UI 바꾸기
        int charId = CharacBookLobby.Instance.lastShowedCharacId;
        int preEvolveLevel = CharacBookLobby.GetEvolveLevel(preExp);
        int curEvolveLevel = CharacBookLobby.GetEvolveLevel(curExp);
        int ovelveLevelRank = CharacBookLobby.GetNeedExp(curEvolveLevel + 1) - CharacBookLobby.GetNeedExp(curEvolveLevel);
        int evoleLevelExp = curExp - CharacBookLobby.GetNeedExp(curEvolveLevel);

        CharacInformWindow characInformWindow = CharacBookLobby.Instance.characInformWindow;
        characInformWindow.evolveExpGage.value = (float)evoleLevelExp / (float)ovelveLevelRank;
        characInformWindow.evolveExpLabel.text = evoleLevelExp + "/" + ovelveLevelRank;
        CloseUseWindow();

        // A new evolve level refreshes the character list and reopens the info as a new character
        // when previous exp was under 10, otherwise as a rank-up, passing the exp gained; without
        // a level change only a popup message appears.
        if (curEvolveLevel > preEvolveLevel)
        {
            // 초상화 배경 진화 챕터 설정
            CharacLobby.Instance.UpdateCharacs();
            CharacBookLobby.Instance.ShowCharacInform(charId, false,
                preExp < 10 ? CharacBookLobby.CharacInformType.newCharac : CharacBookLobby.CharacInformType.rankUp,
                curExp - preExp);

            characInformWindow.evolveLevel2.spriteName = "grade_" + CharacBookLobby.GetEvolveLevelString(curExp);
            characInformWindow.evolveLevel.spriteName = characInformWindow.evolveLevel2.spriteName;
        }
        else
        {
            LobbyManager.Instance.PopupMessage(string.Format(Localization.Get("@CompleteUse"), Singleton<InventoryDataManager>.Instance.GetItemName(100004)), 45);
        }
    }
}
//---------------------------------------------
// 타워등반왕 결과 화면
//---------------------------------------------
public class ClimbTopResultWindow : SystemBackBase
{
    [SerializeField] public RankRewardsWindow rankRewardWindow;
    [SerializeField] public RewardItem[] rewardItems;
    [SerializeField] public UILabel curLabel;
    [SerializeField] public UILabel bestLabel;

    void OnDestroy() {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Calls only the base so the exit button push and pop still happen despite the hiding
    /// declaration.
    /// </summary>
    void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable() {
        base.OnDisable();
    }

    /// <summary>
    /// The rank percentage, e.g. rank 30 of 1000 gives 3.0, is checked against tiers in list order
    /// and the first tier whose mustRankPercent exceeds it wins. That tier fills its reward slots
    /// and hides the rest up to four, so rewardItems needs at least four entries. With no matching
    /// tier nothing changes.
    /// </summary>
    void Play()
    {
        int[] rewardTypes = null;
        int[] rewardAmounts = null;
        
        LobbySoundManager.Instance.PlaySuccessSound();

        // 최근 랭크 정보로 보여준다.
        int rank = PlayerData.Instance.myClimbRankAccuData.lastRank;
        int total = PlayerData.Instance.myClimbRankAccuData.lastTotalUserCount;
        float per = (float)rank / (float)total * 100f;

        for (int i = 0; i < rankRewardWindow.climbRewardInforms.Count; i++)
        {
            // 실제 수치는 0 ~ 1인데 그냥 {0 ~ 100}%로 계산하자
            if (per < rankRewardWindow.climbRewardInforms[i].mustRankPercent)
            {
                rewardTypes = rankRewardWindow.climbRewardInforms[i].rewardTypes;
                rewardAmounts = rankRewardWindow.climbRewardInforms[i].rewardAmounts;

                for (int j = 0; j < rewardTypes.Length; j++)
                {
                    rewardItems[j].gameObject.SetActive(true);
                    rewardItems[j].rewardType = rewardTypes[j];
                    StageInformLobby.Instance.GetRewardsIcon(rewardItems[j], rewardAmounts[j], -1, 180f, false);
                }
                for (int j = rewardTypes.Length; j < 4; j++)
                {
                    rewardItems[j].gameObject.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Activates the window first, then runs _GetData on LobbyManager and returns the Coroutine so
    /// callers can yield until the data step ends.
    /// </summary>
    public Coroutine WaitGetDataAndOpen()
    {
        gameObject.SetActive(true);
        return LobbyManager.Instance.StartCoroutine(_GetData());
    }

    IEnumerator _GetData()
    {
        int bestRank = PlayerData.Instance.myClimbRankAccuData.bestRank;
        int bestTotalUserCount = PlayerData.Instance.myClimbRankAccuData.bestTotalUserCount;
        int playCount = PlayerData.Instance.myClimbRankAccuData.playCount;
        int lastRank = PlayerData.Instance.myClimbRankAccuData.lastRank;
        int lastTotalCount = PlayerData.Instance.myClimbRankAccuData.lastTotalUserCount;
        curLabel.text = string.Format(Localization.Get("@ClimbTowerCurData"), playCount,  lastRank, (float)lastRank / (float)lastTotalCount * 100f);
        bestLabel.text = string.Format(Localization.Get("@ClimbTowerBestData"), bestRank, (float)bestRank / (float)bestTotalUserCount * 100f);

        // Without reward tiers the request is awaited and Play is not called here; the slots fill
        // only when SuccessGetRewardDatas runs.
        if (rankRewardWindow.climbRewardInforms == null)
        {
            yield return ConnectServer.Instance.WaitGetRewadList();
        }
        else
        {
            Play();
        }
    }

    public void SuccessGetRewardDatas()
    {
        Play();
    }
}
