/*
 * Keeps a rolling log of chat lines and notices for the lobby chat panels and pushes changes to a
 * big, a small and a center child window. Incoming server messages enter through ReceiveFirst,
 * which splits the pipe-delimited text and routes it to the emergency, top-notice, plain-notice or
 * player-chat handler. Those handlers end in AddChat or in fields that Update reads. Update does
 * its work every tenth frame: it applies a channel change, the top notice and the emergency
 * notice, drains chat lines queued from other threads, and then refreshes both windows if a flag
 * was raised. The Notice methods build outgoing announcement text with NGUI color tags and send it
 * through SendNotice.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public class ChatWindow : MonoBehaviour
{

#region User Label Rank.
	/// <summary>
	/// Maps a rank from 0 to 13 to an NGUI color tag built by GetNGUIColorStyle. Any other rank
	/// yields an empty string, so no color tag is placed before the name.
	/// </summary>
	private string GetRankColor(int rank) {
		switch(rank) {
		case 0:
			return this.GetNGUIColorStyle(new Color32(0x80, 0x80, 0x80, 0xff));
		case 1:
			return this.GetNGUIColorStyle(new Color32(0xa0, 0x73, 0x00, 0xff));
		case 2:
			return this.GetNGUIColorStyle(new Color32(0xa5, 0xa5, 0xa5, 0xff));
		case 3:
			return this.GetNGUIColorStyle(new Color32(0xe6, 0xad, 0x14, 0xff));
		case 4:
			return this.GetNGUIColorStyle(new Color32(0x00, 0xf7, 0xc8, 0xff));
		case 5:
			return this.GetNGUIColorStyle(new Color32(0x00, 0xaa, 0xdc, 0xff));
		case 6:
			return this.GetNGUIColorStyle(new Color32(0xc8, 0x64, 0xeb, 0xff));
		case 7:
			return this.GetNGUIColorStyle(new Color32(0xff, 0x82, 0x00, 0xff));
		case 8:
			return this.GetNGUIColorStyle(new Color32(0xff, 0x3c, 0x5a, 0xff));
		case 9:
			return this.GetNGUIColorStyle(new Color32(0xff, 0x8a, 0xc4, 0xff));
		case 10:
			return this.GetNGUIColorStyle(new Color32(0xff, 0xff, 0x80, 0xff));
		case 11:
			return this.GetNGUIColorStyle(new Color32(0xb4, 0xff, 0x87, 0xff));
		case 12:
			return this.GetNGUIColorStyle(new Color32(0x88, 0x5b, 0xfb, 0xff));
		case 13:
			return this.GetNGUIColorStyle(new Color32(0xf7, 0xff, 0xd5, 0xff));
		default:
			return string.Empty;
		}
	}
#endregion Label Rank.

#region Chat Color.
	/// <summary>
	/// Builds an NGUI color tag "[rrggbb]" from the red, green and blue bytes, ignoring alpha. Each
	/// byte is split into a high digit (value / 16) and a low digit (value % 16), and each digit
	/// becomes one lowercase hex character. Example: a red byte of 200 gives 12 and 8, written
	/// "c8".
	/// </summary>
	private string GetNGUIColorStyle(Color32 col) {
		StringBuilder sb = new StringBuilder();
		sb.Append("[");
		byte temp = col.r;
		sb.Append(this.GetAlphabet(temp / 16));
		sb.Append(this.GetAlphabet(temp % 16));
		temp = col.g;
		sb.Append(this.GetAlphabet(temp / 16));
		sb.Append(this.GetAlphabet(temp % 16));
		temp = col.b;
		sb.Append(this.GetAlphabet(temp / 16));
		sb.Append(this.GetAlphabet(temp % 16));
		sb.Append("]");
		return sb.ToString();
	}
	
	/// <summary>
	/// Converts a value from 0 to 15 to one hex digit. Values 0-9 become '0'-'9' by adding the code
	/// of '0'. Values 10-15 become 'a'-'f' by subtracting 10 and adding the code of 'a', so 11
	/// becomes 'b'.
	/// </summary>
	private char GetAlphabet(int val)
	{
		if(val >= 10)
		{
			val = val - 10;
			val = val + 97; // 0x61;
		}
		else
			val = val + 48; // 0x30;
		return (char)val;		
	}
#endregion Chat Color.

#region Chat Functions.
	/// <summary>
	/// Upper bound on kept chat lines; AddChat drops the oldest entries beyond it.
	/// </summary>
	private const int MAX_CHAT_COUNT = 30;
	private const string s_None = "none";

	public ChatWin_Child_Big bigWindow;
	public ChatWin_Child_Small smallWindow;
	public ChatWin_Child_Center centerwindow;

	[HideInInspector]
	public int channel;

	/// <summary>
	/// _preNoticeStr holds the last top notice passed to the small window, so Update pushes
	/// noticeStr only when it differs. _emergencyNoticeStr is a one-shot value that Update shows
	/// once and then clears.
	/// </summary>
	public string _preNoticeStr;
	public string _emergencyNoticeStr;

	public string noticeStr = string.Empty;

	public Pomelo.DotNetClient.PomeloClient pClient;

	/// <summary>
	/// _isUpdated asks Update for a refresh of both windows. _isUpdatedChannel asks it to redraw
	/// the channel label and log a channel-change line.
	/// </summary>
	private bool _isUpdated = false;
	private bool _isUpdatedChannel = false;
    private bool _isBigWindowOpening;

	public string[] sysMsgs;

	/// <summary>
	/// These are parallel lists: entry i of chatTitle is the title id for entry i of chatContent,
	/// and AddChat keeps both lists the same length.
	/// </summary>
	public List<int> chatTitle;
	public List<string> chatContent;

	/// <summary>
	/// Frame counter that lets Update do its work only on every tenth frame.
	/// </summary>
	private int _count = 0;

	/// <summary>
	/// Id of the thread that ran Awake. AddChat compares the current thread against it to decide
	/// whether to write the lists directly or to queue the line in _pendingChats under
	/// _pendingLock.
	/// </summary>
	private int _mainThreadId;
	private readonly object _pendingLock = new object();
	private readonly List<KeyValuePair<int, string>> _pendingChats = new List<KeyValuePair<int, string>>();

	/// <summary>
	/// The lists and the main thread id are set here, before any callback can reach AddChat. The
	/// big and center windows start closed and the small one shown.
	/// </summary>
	void Awake()
	{
		this.chatContent = new List<string>();
		this.chatTitle = new List<int>();
		this._mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
		this.bigWindow.Awake();
		this.bigWindow.ShutDown();
		this.smallWindow.Show(this);
		this.centerwindow.ShutDown();
	}

	/// <summary>
	/// Creates a ChatManager object if none exists yet, so the Login call below has an instance.
	/// sysMsgs[1] is later used as a format string that takes the channel label.
	/// </summary>
	private void Start()
	{
		if(ChatManager.Instance == null)
		{
			GameObject createObj = new GameObject("ChatManager");
			createObj.AddComponent<ChatManager>();
		}

		this.sysMsgs = new string[] { 
			Localization.Get("@ChatSysMessage0"), 
			Localization.Get("@ChatSysMessage1")
		};
		this._isUpdated = true;

		ChatManager.Instance.Login();
	}



	void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	#region Update
	void Update() 
	{
		++this._count;

		// Because the counter resets at 10, the body runs once per ten frames, so chat changes
		// reach the screen up to ten frames late.
		if( this._count >= 10 )
		{
			this._count = 0;

			//Channel Changed
			if(this._isUpdatedChannel)
			{
				this._isUpdatedChannel = false;
				this.bigWindow.channelLabel.text = "Ch." + ChatManager.Instance.chNo;
				// Example: if chNo is 4, the label reads "Ch.4", and that text is passed as the
				// single format argument to sysMsgs[1].
				this.AddChat(0, string.Format(this.sysMsgs[1], this.bigWindow.channelLabel.text));
			}

			if(this.noticeStr != this._preNoticeStr)
			{
				this._preNoticeStr = this.noticeStr;
				this.smallWindow.UpdateWindow(noticeStr);
			}

			if(! string.IsNullOrEmpty(this._emergencyNoticeStr) )
			{
				this.centerwindow.Show(this, this._emergencyNoticeStr);
				this._emergencyNoticeStr = null;
			}

			// The queue is copied and cleared under the lock and then replayed outside it.
			// AddChat, now running on the main thread, appends directly, and other threads are not
			// blocked while the lists change.
			KeyValuePair<int, string>[] pending;
			lock(this._pendingLock)
			{
				pending = this._pendingChats.ToArray();
				this._pendingChats.Clear();
			}
			foreach(KeyValuePair<int, string> p in pending)
				this.AddChat(p.Key, p.Value);

			// This check comes after the queue drain, so lines queued this round appear in the
			// same refresh.
			if(this._isUpdated)
			{
				this._isUpdated = false;
				this.UpdateChatWindow();
			}

		}
	}
	#endregion Update

	/// <summary>
	/// Subscribes to the "onChat" push route and raises both flags, so the next working Update
	/// shows the channel and refreshes. pClient must be assigned first. The thread check in AddChat
	/// lets these callbacks arrive on any thread.
	/// </summary>
	public void Set()
	{
		this.pClient.on("onChat", (data) => {
			this.ReceiveFirst(data);
		});

		this._isUpdatedChannel = true;
		this._isUpdated = true;
	}

	private void UpdateChatWindow()
	{
		this.bigWindow.UpdateChatWindow();
		this.smallWindow.UpdateChatWindow();
	}
	/// <summary>
	/// If int.Parse rejects continueSec, the whole notice is dropped. Otherwise the center window's
	/// pre-show timer is set now, and the text is shown on the next working Update.
	/// </summary>
	public void ReceiveEmergencyNoti(string continueSec, string msgStr)
	{
		int preShowSec;
		try{
			preShowSec = int.Parse(continueSec);
		}catch(Exception){
			return;
		}

		this._emergencyNoticeStr = msgStr;

		this.centerwindow.SetTimerPreShow(preShowSec);

		this._isUpdated = true;
	}

	public void ReceiveTopNoti(string msgStr)
	{
		this.noticeStr = msgStr;
		this._isUpdated = true;
	}

	public void ReceiveNoti(string str)
	{
		this.AddChat(0, str);
		this._isUpdated = true;
	}

	/// <summary>
	/// Formats a player line as "[-]" to close any open color, then the rank color tag and the
	/// name, then ": [-]" so the message text itself stays uncolored. climbLevel becomes the line's
	/// title id. Example: a name "Hero" and text "hi" give "[-]&lt;rank tag&gt;Hero: [-]hi".
	/// </summary>
	public void ReceiveChat(string fromName, int expLevel, int climbLevel, string chatStr)
	{
		StringBuilder sb = new StringBuilder("[-]");
		sb.Append( this.GetRankColor(expLevel) );
		sb.Append(fromName);
		sb.Append(": [-]");
		sb.Append(chatStr);
		this.AddChat(climbLevel, sb.ToString());

		this._isUpdated = true;
	}

	/// <summary>
	/// Expects a JSON object with "msg", "from" and "target"; if any of them is missing, the
	/// message is ignored. msg is split on '|', and its first field is the chat type. A first field
	/// that is not an integer drops the message.
	/// </summary>
	public void ReceiveFirst(Prime31.JsonObject messge)
	{
		object msgValue = null;
		object fromValue = null;
		object targetvalue = null;

		if(!messge.TryGetValue("msg", out msgValue) ||
		   !messge.TryGetValue("from", out fromValue) ||
		   !messge.TryGetValue("target", out targetvalue))
		{
			return;
		}
		string msg = msgValue.ToString();

		string[] recieveMsgs = msg.Split(new string[]{ "|" },StringSplitOptions.None);
		int chatEnumVal = 0;
		try{
			chatEnumVal = int.Parse(recieveMsgs[0]);
		}catch(Exception){
			return;
		}

		// The notice types need 3 or 2 fields and are dropped when shorter. Any other type is
		// treated as player chat: field 1 is the rank, field 2 the climb level, and fields from 3
		// on are rejoined with '|' because the text itself may contain the separator. Example:
		// "N|3|7|hi|there", with N outside the notice cases, gives rank 3, climb level 7 and text
		// "hi|there".
		switch((ChatEnums.ChatType)chatEnumVal )
		{
		case ChatEnums.ChatType.emergencyNoti:
			if(recieveMsgs.Length < 3)
				return;
			this.ReceiveEmergencyNoti(recieveMsgs[1], recieveMsgs[2]);
			break;
		case ChatEnums.ChatType.topNotice:
			if(recieveMsgs.Length < 2)
				return;
			this.ReceiveTopNoti(recieveMsgs[1]);
			break;
		case ChatEnums.ChatType.notice:
			if(recieveMsgs.Length < 2)
				return;
			this.ReceiveNoti(recieveMsgs[1]);
			break;
		default:
			int expLevel = 0;
			// A parse failure or a missing field (the index-out-of-range exception is caught here
			// too) breaks out and drops the line.
			try{
				expLevel = int.Parse(recieveMsgs[1]);
			}catch(Exception){
				break;
			}
			
			int climbingLevel = 0;
			try{
				climbingLevel = int.Parse(recieveMsgs[2]);
			}catch(Exception){
				break;
			}
			StringBuilder chatMsgSb = new StringBuilder();
			for(int i = 3; i < recieveMsgs.Length; i++)
			{
				if(i != 3)
					chatMsgSb.Append("|");
				chatMsgSb.Append(recieveMsgs[i]);
			}
			this.ReceiveChat(fromValue.ToString(), expLevel, climbingLevel, chatMsgSb.ToString() );
			break;
		}
	}

	/// <summary>
	/// Off the main thread, the line is only queued for Update to add later. On the main thread it
	/// is appended, and beyond MAX_CHAT_COUNT the oldest lines are removed from the front of both
	/// lists. Example: the 31st line gives a count of 31, so 1 entry is removed from each list.
	/// Callers raise _isUpdated themselves.
	/// </summary>
	public void AddChat(int titleId, string content)
	{
		if(System.Threading.Thread.CurrentThread.ManagedThreadId != this._mainThreadId)
		{
			lock(this._pendingLock)
			{
				this._pendingChats.Add(new KeyValuePair<int, string>(titleId, content));
			}
			return;
		}
		this.chatTitle.Add(titleId);
		this.chatContent.Add(content);
		if(this.chatTitle.Count > ChatWindow.MAX_CHAT_COUNT)
		{
			int removeCount = this.chatTitle.Count - ChatWindow.MAX_CHAT_COUNT;
			this.chatTitle.RemoveRange(0, removeCount);
			this.chatContent.RemoveRange(0, this.chatContent.Count - ChatWindow.MAX_CHAT_COUNT);
		}
	}

	#region Public Functions

	#region Cancel Button
	public void OnCancel()
	{
		ChatManager.Instance.DisableSystemUI();
	}
	#endregion Cancel Button

	public bool IsUpdated { set { this._isUpdated = value; } }

	#region Friend Window
	/// <summary>
	/// Shows exactly one of the big and small windows, hides the other, and tells the big window
	/// which one is open.
	/// </summary>
	public void OnOpenWindow(bool isBigWindow)
	{
        this._isBigWindowOpening = isBigWindow;
		if(isBigWindow)
		{
			this.bigWindow.Show(this);
			this.smallWindow.ShutDown();
		}
		else
		{
			this.smallWindow.Show(this);
			this.bigWindow.ShutDown();
		}
        this.bigWindow.UpdateNoticeCor(this._isBigWindowOpening);
	}
	#endregion Friend Window

	#region Chat Notice.
	/// <summary>
	/// Does nothing until pClient is assigned. stats needs at least four values; each maps to a
	/// grade by the thresholds 188, 125 and 62 (S, A, B, else C), joined with '-', so {200, 130,
	/// 10, 70} reads "S-A-C-B". transcendCount picks one of four color tags, for counts up to 1,
	/// 2-3, 4-5 and above 5. The leading "1|" fills the type field that ReceiveFirst parses first.
	/// </summary>
	public void NoticeTranscendWeapon(int weaponId, int transcendCount, int[] stats)
	{
		if(this.pClient == null)
			return;
        int userLv = PlayerData.Instance.userLevelData.curLevel;
        int levelRank = PlayerData.Instance.GetLevelRank(userLv);
        //=====Chat Contents.
        StringBuilder sb = new StringBuilder("1|");
		//유저님이 [아이템]의 초월(초월 단계 대신) 에 성공했습니다!
		sb.Append(
			string.Format(Localization.Get("@ChatNotice_SuccessTranscend"),
			this.GetRankColor(levelRank) + PlayerData.Instance.myName + "[-]",
		    string.Format(Localization.Get("@ChatNotice_Item"+(int)ChatEnums.GetItemType.weapon),
		              this.GetNGUIColorStyle(WeaponDataManager.Instance.GetWeaponGradeColor(weaponId)) + WeaponDataManager.Instance.GetWeaponName(weaponId) + "("
		             +(stats[0]>=188?"S-":stats[0]>=125?"A-":stats[0]>=62?"B-":"C-")
		             +(stats[1]>=188?"S-":stats[1]>=125?"A-":stats[1]>=62?"B-":"C-")
			         +(stats[2]>=188?"S-":stats[2]>=125?"A-":stats[2]>=62?"B-":"C-")
					 +(stats[3]>=188?"S":stats[3]>=125?"A":stats[3]>=62?"B":"C") + ")[-]"
					 ),
			(transcendCount <= 1 ? "[ffffff]" : transcendCount <= 3 ? "[efd9a9]" : transcendCount <= 5 ? "[fab841]" : "[ff8829]")
			+ transcendCount +" "
		));

		this.SendNotice(sb.ToString());
	}
	/// <summary>
	/// Skips items from the stageReward and post sources and any weapon that WeaponLobby reports as
	/// an exp weapon. Otherwise it builds the same grade suffix as NoticeTranscendWeapon inside the
	/// get-item notice.
	/// </summary>
	public void NoticeGetWeapon(ChatEnums.GetItemFromWhere fromWhere, int weaponId, int[] stats)
	{
		if(this.pClient == null || fromWhere == ChatEnums.GetItemFromWhere.stageReward
		   || fromWhere == ChatEnums.GetItemFromWhere.post || WeaponLobby.Instance.IsExpWeapon(weaponId))
			return;
        int userLv = PlayerData.Instance.userLevelData.curLevel;
        int levelRank = PlayerData.Instance.GetLevelRank(userLv);

        //=====Chat Contents.
        StringBuilder sb = new StringBuilder("1|");
        //[유저]님이 [장소] 에서 [아이템] 을(를) 획득했습니다!
        sb.Append(
            string.Format(Localization.Get("@ChatNotice_GetItem"),
            this.GetRankColor(levelRank) + PlayerData.Instance.myName + "[-]",
            Localization.Get("@ChatNotice_From" + (int)fromWhere),
            string.Format(Localization.Get("@ChatNotice_Item" + (int)ChatEnums.GetItemType.weapon),
        		this.GetNGUIColorStyle(WeaponDataManager.Instance.GetWeaponGradeColor(weaponId)) + WeaponDataManager.Instance.GetWeaponName(weaponId) + "("
			    +(stats[0]>=188?"S-":stats[0]>=125?"A-":stats[0]>=62?"B-":"C-")
			    +(stats[1]>=188?"S-":stats[1]>=125?"A-":stats[1]>=62?"B-":"C-")
			    +(stats[2]>=188?"S-":stats[2]>=125?"A-":stats[2]>=62?"B-":"C-")
			    +(stats[3]>=188?"S":stats[3]>=125?"A":stats[3]>=62?"B":"C") + ")[-]")
			)
			);

        this.SendNotice(sb.ToString());
	}

	/// <summary>
	/// Same get-item notice as NoticeGetWeapon, using the magic's grade color and name and no grade
	/// suffix.
	/// </summary>
	public void NoticeGetMagic(ChatEnums.GetItemFromWhere fromWhere, int magicId)
	{
		if(this.pClient == null || fromWhere == ChatEnums.GetItemFromWhere.stageReward
		   || fromWhere == ChatEnums.GetItemFromWhere.post)
			return;
        int userLv = PlayerData.Instance.userLevelData.curLevel;
        int levelRank = PlayerData.Instance.GetLevelRank(userLv);

        //=====Chat Contents.
        StringBuilder sb = new StringBuilder("1|");
        //[유저]님이 [장소] 에서 [아이템] 을(를) 획득했습니다!
        sb.Append(
            string.Format(Localization.Get("@ChatNotice_GetItem"),
            this.GetRankColor(levelRank) + PlayerData.Instance.myName + "[-]",
            Localization.Get("@ChatNotice_From" + (int)fromWhere),
            string.Format(Localization.Get("@ChatNotice_Item" + (int)ChatEnums.GetItemType.magic),
				this.GetNGUIColorStyle(MagicDataManager.Instance.GetGradeColor(magicId)) + MagicDataManager.Instance.GetMagicName(magicId)+ "[-]")
			)
			);

		this.SendNotice(sb.ToString());
	}

	/// <summary>
	/// Same as NoticeGetMagic, using the inventory item's color and name.
	/// </summary>
	public void NoticeGetItem(ChatEnums.GetItemFromWhere fromWhere, int itemId)
	{
		if(this.pClient == null || fromWhere == ChatEnums.GetItemFromWhere.stageReward
		   || fromWhere == ChatEnums.GetItemFromWhere.post)
		    return;

        int userLv = PlayerData.Instance.userLevelData.curLevel;
        int levelRank = PlayerData.Instance.GetLevelRank(userLv);

        //=====Chat Contents.
        StringBuilder sb = new StringBuilder("1|");
        //[유저]님이 [장소] 에서 [아이템] 을(를) 획득했습니다!
        sb.Append(
            string.Format(Localization.Get("@ChatNotice_GetItem"),
            this.GetRankColor(levelRank) + PlayerData.Instance.myName + "[-]",
            Localization.Get("@ChatNotice_From" + (int)fromWhere),
            string.Format(Localization.Get("@ChatNotice_Item" + (int)ChatEnums.GetItemType.item),
				this.GetNGUIColorStyle(InventoryDataManager.Instance.GetColor(itemId)) + InventoryDataManager.Instance.GetItemName(itemId)+ "[-]")
			)
			);

		this.SendNotice(sb.ToString());
	}


	
	/// <summary>
	/// Sends the text to channel chNo, addressed to "*", through the "chat.chatHandler.send"
	/// request. The reply object is routed into ReceiveFirst just like a pushed message.
	/// </summary>
	private void SendNotice(string str)
	{
		Prime31.JsonObject jsonData = new Prime31.JsonObject();
		jsonData.Add("rid", ChatManager.Instance.chNo);
		jsonData.Add("content", str);
		jsonData.Add("from", PlayerData.Instance.myName);
		jsonData.Add("target", "*");
		
		this.pClient.request("chat.chatHandler.send", jsonData, (data)=> {
			this.ReceiveFirst(data);
		});
	}
	#endregion Chat Notice.

	#endregion Public Functions
	#endregion Chat Functions.
}
