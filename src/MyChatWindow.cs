/*
 * Holds the chat window's state: a history of at most 30 lines with a numeric title per line, the
 * current channel, the notice text, and handlers that turn server packets into lines. Packet
 * handlers and Set only change fields and raise flags. Update, every tenth frame, pushes those
 * flags into the big and small child windows, so the UI changes at most once per ten frames. Set
 * needs client to be assigned first, because it subscribes the handlers on that client. Sender
 * names get a color tag chosen by rank.
 */
using CALVITIA.DotNetClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class MyChatWindow : MonoBehaviour
{
    const int MAX_CHAT_COUNT = 30;
    const string s_None = "none";

    public ChatWin_Child_Big bigWindow;
    public ChatWin_Child_Small smallWindow;
    public ChatWin_Child_Center centerwindow;

    [HideInInspector] public int channel = 0;
    public uint chNo = 0;

    /// <summary>
    /// Starts null while noticeStr starts empty, so the first tick of Update always pushes the
    /// empty notice to the small window once.
    /// </summary>
    public string _preNoticeStr = null;
    public string _emergencyNoticeStr = null;

    bool _isUpdated = false;
    bool _isUpdatedChannel = false;

    public string noticeStr = string.Empty;
    bool _isBigWindowOpening = false;

    public string[] sysMsgs;

    /// <summary>
    /// chatTitle and chatContent are parallel lists: the same index refers to the same line, and
    /// AddChat adds to and trims both together.
    /// </summary>
    public List<int> chatTitle;
    public List<string> chatContent;

    public CALVITIAClient client = null;

    int _count = 0;

    void Awake()
    {
        chatContent = new List<string>();
        chatTitle = new List<int>();

        // bigWindow's Awake is called here by hand so it is set up before ShutDown hides it.
        bigWindow.Awake();
        bigWindow.ShutDown();
        centerwindow.ShutDown();
    }

    void Start()
    {
        // Creates the manager if the scene has none, so the Login call at the end of Start has an
        // instance.
        if (ChatManager.Instance == null)
        {
            GameObject chatObj = new GameObject("ChatManager");
            chatObj.AddComponent<ChatManager>();
        }
        // Index 0 becomes the first chat line. Index 1 is a format string that takes the channel
        // label as {0}.
        sysMsgs = new string[] { Localization.Get("@ChatSysMessage0")
                                 , Localization.Get("@ChatSysMessage1")
                                 , Localization.Get("@ChatSysMessage2")
                                 , Localization.Get("@ChatSysMessage2-0")
                                 , Localization.Get("@ChatSysMessage2-1")
                                 , Localization.Get("@ChatSysMessage2-2")
                                 , Localization.Get("@ChatSysMessage3-1") };

        AddChat(0, sysMsgs[0]);
        _isUpdated = true;

         Singleton<ChatManager>.Instance.Login();
    }

    protected void OnDestroy()
    {
        if (client != null)
        {
            client.Dispose();
            client = null;
        }

        DestroyLink.Play(this);
    }

    void Update()
    {
        _count++;

        if (_count >= 10)
        {
            _count = 0;

            if (_isUpdatedChannel)
            {
                _isUpdatedChannel = false;
                // For example, chNo 3 gives "Ch.3", replacing the "Ch.??" that the manager sets
                // before connecting.
                bigWindow.channelLabel.text = "Ch." + chNo;
                AddChat(0, string.Format(sysMsgs[1], bigWindow.channelLabel.text));
            }

            if (noticeStr != _preNoticeStr)
            {
                _preNoticeStr = noticeStr;
                smallWindow.UpdateWindow(noticeStr);
            }

            if (!string.IsNullOrEmpty(_emergencyNoticeStr))
            {
                _emergencyNoticeStr = null;
            }

            if (_isUpdated)
            {
                _isUpdated = false;
                UpdateChatWindow();
            }
        }
    }
    public void Set(uint chNo)
    {
        this.chNo = chNo;
        bigWindow.Set();

        // Each handler is removed before it is added, so a repeated Set, such as after a
        // reconnect, does not register it twice.
        client.off(CALVITIAPackageType.ChatMessage, Receive);
        client.on(CALVITIAPackageType.ChatMessage, Receive);
        client.off(CALVITIAPackageType.ChatMessage_Notice, ReceiveNotice_Chat);
        client.on(CALVITIAPackageType.ChatMessage_Notice, ReceiveNotice_Chat);
        client.off(CALVITIAPackageType.Notice_Get, ReceiveNotice_GetItem);
        client.on(CALVITIAPackageType.Notice_Get, ReceiveNotice_GetItem);


        // Only flags are raised here; Update applies the channel label and redraws on its next
        // tick.
        _isUpdatedChannel = true;
        _isUpdated = true;
    }

    void UpdateChatWindow()
    {
        bigWindow.UpdateChatWindow();
        smallWindow.UpdateChatWindow();
    }
    public void ReceiveNotice_GetItem(byte[] bytes)
    {
        Res_GetNotice resGetNotice = CALVITIAEndianChanger.ByteTo_Res_GetNotice(bytes, 56);
        Debug.Log("id = " + resGetNotice.uiItem_Idx + ", from = " + resGetNotice.fromType + ", type=" + resGetNotice.itemType);

        string destName = Encoding.UTF8.GetString(resGetNotice.szCharName);
        // Builds the line from localized templates whose keys end in fromType and itemType. For
        // weapons (itemType 1), the name gets a grade color and four grade letters, one per
        // ucExtra byte: 188 and up is S, 125 and up is A, 62 and up is B, and anything lower is C.
        // For example, the bytes 200, 130, 70, 10 give "(S-A-B-C)", and "[-]" then closes the
        // color. Type 2 uses the magic name; any other type uses the inventory item name.
        AddChat(0, string.Format(Localization.Get("@ChatNotice_GetItem"), destName
                                                                        , Localization.Get("@ChatNotice_From" + resGetNotice.fromType)
                                                                        , string.Format(Localization.Get("@ChatNotice_Item" + resGetNotice.itemType), 
                                                                        resGetNotice.itemType == 1 ? GetNGUIColorStyle(WeaponDataManager.Instance.GetWeaponGradeColor((int)resGetNotice.uiItem_Idx)) + WeaponDataManager.Instance.GetWeaponName((int)resGetNotice.uiItem_Idx) + "(" +
                                                                        (resGetNotice.ucExtra[0] >= 188 ? "S-" : resGetNotice.ucExtra[0] >= 125 ? "A-" : resGetNotice.ucExtra[0] >= 62 ? "B-" : "C-") +
                                                                        (resGetNotice.ucExtra[1] >= 188 ? "S-" : resGetNotice.ucExtra[1] >= 125 ? "A-" : resGetNotice.ucExtra[1] >= 62 ? "B-" : "C-") +
                                                                        (resGetNotice.ucExtra[2] >= 188 ? "S-" : resGetNotice.ucExtra[2] >= 125 ? "A-" : resGetNotice.ucExtra[2] >= 62 ? "B-" : "C-") +
                                                                        (resGetNotice.ucExtra[3] >= 188 ? "S" : resGetNotice.ucExtra[3] >= 125 ? "A" : resGetNotice.ucExtra[3] >= 62 ? "B" : "C") + ")[-]"
                                                                         : resGetNotice.itemType == 2 ? MagicDataManager.Instance.GetMagicName((int)resGetNotice.uiItem_Idx) : InventoryDataManager.Instance.GetItemName((int)resGetNotice.uiItem_Idx))));
        _isUpdated = true;
    }

    public void ReceiveNotice_Chat(byte[] bytesChat)
    {
        Res_ChatNotice resChatNotice = CALVITIAEndianChanger.ByteTo_Res_ChatNotice(bytesChat, 56);
        string strMsg = Encoding.UTF8.GetString(resChatNotice.szMsg);

        // A Normal notice replaces the banner text. Any other type is kept as the emergency text,
        // and the center window starts a timer of continueSec seconds.
        if (resChatNotice.uiType == (int)NoticeType.Normal)
            noticeStr = strMsg;
        else
        {
            _emergencyNoticeStr = strMsg;
            centerwindow.SetTimerPreShow((int)resChatNotice.continueSec);
        }
        _isUpdated = true;
    }

    public void Receive(byte[] bytesChat)
    {
        // The message text has the form "rank,title,text". For example, "3,0,hi, there" gives rank
        // 3 for the name color, title 0 for AddChat, and the text "hi, there", because the tokens
        // from index 2 on are joined again with commas.
        Res_Chat resChat = CALVITIAEndianChanger.ByteTo_Res_Chat(bytesChat, 56);

        Debug.Log("MsgLen = " + resChat.szMsg.Length);

        string strMsg = Encoding.UTF8.GetString(resChat.szMsg);

        Debug.Log("StringMsgLen = " + strMsg.Length);

        string destName = Encoding.UTF8.GetString(resChat.szCharName);

        StringBuilder builder = new StringBuilder();

        string[] msgTokens = strMsg.Split(new string[] { "," }, StringSplitOptions.None);
        int msgType = 0;
        int chatContentStartIdx = 0;

        // The leading "[-]" closes any color still open before the name color starts, and the
        // later ": [-]" closes the rank color. This gives lines like "[-][e6ad14]Name: [-]hi,
        // there".
        builder.Append("[-]");
        try
        {
            // A first token that isn't a number drops the message silently, with no redraw.
            msgType = int.Parse(msgTokens[0]);
        }
        catch
        {
            return;
        }

        // A rank outside 0 to 13 adds no color tag, so the name keeps the current color.
        builder.Append(GetRankColor(msgType));
        builder.Append(destName);

        try
        {
            // The bare catch also covers a message with no second token, where the index is out of
            // range.
            chatContentStartIdx = int.Parse(msgTokens[1]);
        }
        catch
        {
            return;
        }

        builder.Append(": [-]");
        for (int i = 2; i < msgTokens.Length; i++)
        {
            if (i != 2)
                builder.Append(",");

            builder.Append(msgTokens[i]);
        }

        AddChat(chatContentStartIdx, builder.ToString());

        _isUpdated = true;

        Debug.Log("Recv Msg = " + strMsg);
    }

    public void AddChat(int titleId, string content)
    {
        chatTitle.Add(titleId);
        chatContent.Add(content);

        // The lists grow by one per call, so each overflow removes one line; at 31 lines, the
        // oldest is dropped.
        if(chatTitle.Count > MAX_CHAT_COUNT)
        {
            chatTitle.RemoveRange(0, chatTitle.Count - MAX_CHAT_COUNT);
            chatContent.RemoveRange(0, chatContent.Count - MAX_CHAT_COUNT);
        }
    }

    public void OnCancel()
    {
        ChatManager.Instance.DisableSystemUI();
    }

    string GetRankColor(int rank)
    {
        switch (rank)
        {
            case 0: return GetNGUIColorStyle(new Color32(128, 128, 128, 255));
            case 1: return GetNGUIColorStyle(new Color32(160, 115, 0, 255));
            case 2: return GetNGUIColorStyle(new Color32(165, 165, 165, 255));
            case 3: return GetNGUIColorStyle(new Color32(230, 173, 20, 255));
            case 4: return GetNGUIColorStyle(new Color32(0, 247, 200, 255));
            case 5: return GetNGUIColorStyle(new Color32(0, 170, 220, 255));
            case 6: return GetNGUIColorStyle(new Color32(200, 100, 235, 255));
            case 7: return GetNGUIColorStyle(new Color32(255, 130, 0, 255));
            case 8: return GetNGUIColorStyle(new Color32(255, 60, 90, 255));
            case 9: return GetNGUIColorStyle(new Color32(255, 138, 196, 255));
            case 10: return GetNGUIColorStyle(new Color32(255, 255, 128, 255));
            case 11: return GetNGUIColorStyle(new Color32(180, 255, 135, 255));
            case 12: return GetNGUIColorStyle(new Color32(136, 91, 251, 255));
            case 13: return GetNGUIColorStyle(new Color32(247, 255, 213, 255));

            default: return string.Empty;
        }
    }

    /// <summary>
    /// Builds an NGUI color tag "[rrggbb]" in lowercase hex, ignoring alpha. For example, (230,
    /// 173, 20) gives 230 = 14×16+6 → "e6", 173 → "ad", 20 → "14", so the tag is "[e6ad14]".
    /// </summary>
    string GetNGUIColorStyle(Color32 col)
    {

        StringBuilder sb = new StringBuilder();
        sb.Append("[");

        byte colHex1 = col.r;
        sb.Append(GetAlphabet(colHex1 / 16));
        sb.Append(GetAlphabet(colHex1 % 16));

        byte colHex2 = col.g;
        sb.Append(GetAlphabet(colHex2 / 16));
        sb.Append(GetAlphabet(colHex2 % 16));

        byte colHex3 = col.b;
        sb.Append(GetAlphabet(colHex3 / 16));
        sb.Append(GetAlphabet(colHex3 % 16));
        sb.Append("]");

        return sb.ToString();
    }

    /// <summary>
    /// Maps one hex digit from 0 to 15 to a character: 0 to 9 add 48 to give '0' to '9', and 10 to
    /// 15 become 97 to 102, which are 'a' to 'f'.
    /// </summary>
    char GetAlphabet(int val)
    {
        if (val >= 10)
        {
            val -= 10;
            val += 97;
        }
        else
            val += 48;

        return (char)val;
    }

    /// <summary>
    /// Write-only, so other code can ask for a redraw on Update's next tick.
    /// </summary>
    public bool IsUpdated
    {
        set { _isUpdated = value; }
    }

    public void OnOpenWindow( bool isBigWindow )
    {
        _isBigWindowOpening = isBigWindow;

        if (isBigWindow)
            smallWindow.ShutDown( );
        else
            bigWindow.ShutDown( );

        // 스몰/빅에 따른 노티스 설정(공지 파트만)
        bigWindow.UpdateNoticeCor( _isBigWindowOpening );
    }

    public void NoticeGetWeapon(ChatEnums.GetItemFromWhere fromWhere, int weaponId, int[] stats)
    {
        // stats needs at least four entries. Each is cast to byte without a check, so 300 becomes
        // 44. The server's reply is ignored.
        client.ReqNotice_GetItem((uint)weaponId, (byte)fromWhere, (byte)ChatEnums.GetItemType.weapon, new byte[] { (byte)stats[0], (byte)stats[1], (byte)stats[2], (byte)stats[3] },
                                   (byte[] bytes) =>
                                   {
                                   });
    }

    public void NoticeGetMagic(ChatEnums.GetItemFromWhere fromWhere, int magicId)
    {
        // Magic and items send no extra bytes, so the grade letters only apply to weapons.
        client.ReqNotice_GetItem((uint)magicId, (byte)fromWhere, (byte)ChatEnums.GetItemType.magic, null,
                                   (byte[] bytes) =>
                                   {
                                   });
    }

    public void NoticeGetItem(ChatEnums.GetItemFromWhere fromWhere, int itemId)
    {
        client.ReqNotice_GetItem((uint)itemId, (byte)fromWhere, (byte)ChatEnums.GetItemType.item, null,
                                   (byte[] bytes) =>
                                   {
                                   });
    }
}
