/*
 * Drives the large chat panel: a pool of 30 ChatItem rows, a scrolling notice, the channel window
 * and the send path. Typed text goes through OnInputData, which filters it and trims it, then
 * through Send, which applies the flood limits and posts the text over chatWindow.pClient. Send
 * arms the flood counters and FixedUpdate counts them down on each fixed step. The message lists
 * are read from chatWindow, so chatWindow must be set, by the inspector or by Show, before rows
 * are shown or text is sent.
 */
using System.Collections;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Prime31;


public class ChatWin_Child_Big : MonoBehaviour
{
	/// <summary>
	/// The number of quick follow-up sends that starts a block; see Send.
	/// </summary>
	private int WallPaperCount = 3;
	private const int MAX_CHAT_COUNT = 30;

	public ChatWindow chatWindow;		// chatWindow 가 마스터

	public ChannelWidnow channelWindow;
	public Transform gridTf;
	public UIInput input;
	public UILabel channelLabel;
	public UILabel noticeLabel;     // 도배 방지: 공지

	private Coroutine _noticeCor;


	private List<ChatItem> _chatItemList;
	private int _activeItemCount;

	private int _wallPaperCount;    // 도배 방지: 3번 보내면 차단
	private int _continutyCount;	// 도배 방지: 채팅 연속
	private int _blockChatCount;	// 도배 방지: 차단

	private bool _isAwaked = false;	// fixAwake: OnEnable 이 Awake 이전에 접근되어 Null 이 떴다.




	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions >>>
	public void Awake()
	{
		if (_isAwaked)
			return;
		_isAwaked = true;

		// The channel window starts hidden and is opened by OnOpenChannelWindow.
		channelWindow.gameObject.SetActive(false);

		_chatItemList = new List<ChatItem>();
		Object chatItemObj = Resources.Load("Lobby/Prefabs/Chat/ChatItem");
		for (int i = 0; i < MAX_CHAT_COUNT; i++)
		{
			GameObject obj = Instantiate(chatItemObj) as GameObject;
			// Setting the parent keeps the world scale, so the local scale is reset to one right
			// after.
			obj.transform.parent = gridTf;
			obj.transform.localScale = Vector3.one;
			_chatItemList.Add(obj.GetComponent<ChatItem>());
			obj.SetActive(false);
		}

		_activeItemCount = 0;
	}

	/**********************************************************************************************/
	void FixedUpdate()
	{
		// Counts down the window that Send sets to 210 after each message. The value keeps falling
		// below zero, and Send only checks whether it is above zero.
		_continutyCount--;

		if (_blockChatCount > 0)
		{
			_blockChatCount--;

			// Posts a top notice once every 60 steps and once more at zero. Example: after a 1200
			// block the first notice comes at 1140 and reads 19 seconds. The one at 60 reads 1,
			// then 0 posts the closing line.
			if (_blockChatCount % 60 == 0)
			{
				string cs;
				if (_blockChatCount == 0)
					cs = "아름다운 채팅 문화를 만들어 나가요.";
				else
					cs = "도배 행위로 인해 채팅이 제한됩니다.  ( 남은 시간: " + _blockChatCount / 60 + "초 )";

				chatWindow.ReceiveTopNoti(cs);
			}
		}
	}
	#endregion <<< local functions >>>




	/***********************************************************************************************
	 * global
	 ***********************************************************************************************/
	#region <<< global functions >>>
	public void Set()
	{
	}
	#endregion <<< global functions >>>




	/***********************************************************************************************
	 * coroutine
	 ***********************************************************************************************/
	#region <<< coroutine functions >>>
	IEnumerator _ShowNotice()
	{
		while (true)
		{
			// Reads noticeStr again on every cycle, so a changed notice appears on the next pass.
			noticeLabel.text = chatWindow.noticeStr;
			noticeLabel.transform.localPosition = Vector3.zero;
			float len = noticeLabel.localSize.x + 10;

			// Only text wider than 1390 (label width plus 10) scrolls. It holds for 3 seconds,
			// then moves left 3 units per fixed step until its whole width has passed. For
			// example, a width of 1500 takes 500 steps.
			if (len > 1390)
			{
				yield return new WaitForSeconds(3f);

				float curX = 0;
				while (curX > -len)
				{
					yield return new WaitForFixedUpdate();

					curX -= 3;
					noticeLabel.transform.localPosition = Vector3.right * curX;
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
	}
	#endregion <<< coroutine functions >>>




	/***********************************************************************************************
	 * ext
	 ***********************************************************************************************/
	#region <<< ext functions >>>

	// UpdateChatWindow 를 직접 호출하고 있을 도 있어서 FixedUpdate 에 Update 를 넣지는 않는다.
	public void UpdateChatWindow()
	{
		// 아이템 업데이트는 반드시 UpdateChatWindow 에서 호출된다.
		int count = chatWindow.chatTitle.Count;

		// Turns on pooled rows up to the message count and skips any index past the 30-row pool.
		// This method only turns rows on, never off.
		if (count > _activeItemCount)   // 줄어드는 경우는 배제
		{
			for (int i = _activeItemCount; i < count; i++)
			{
				if (i < _chatItemList.Count)
					_chatItemList[i].gameObject.SetActive(true);
			}
		}
		// 채팅 아이템 순서 반대로 (최신이 위로)
		float shift = -(_chatItemList[_chatItemList.Count - 1].chatLabel.localSize.y + 14.0f);
		for (int i = count - 1; i >= 0; i--)
		{
			// Skips any index that the pool, the title list or the content list does not cover,
			// because the lists can differ in length.
			if (i >= _chatItemList.Count || i >= chatWindow.chatTitle.Count || i >= chatWindow.chatContent.Count)
				continue;

			ChatItem ci = _chatItemList[i];
			ci.iconSprite.spriteName = chatWindow.chatTitle[i].ToString(); // 타이틀 로드
			ci.chatLabel.text = chatWindow.chatContent[i]; // 채팅 내용 로드
			shift += ci.chatLabel.localSize.y + 14.0f;
			ci.transform.localPosition = Vector3.up * shift;
		}
	}

	 /*-------------------------------------------------------------------------*/
	private void Send(string str)
	{
		if (Singleton<ChatManager>.Instance == null)
			return;

		// Drops an empty message here, which includes the empty result ChatFilter returns when no
		// bad-word list is loaded.
		if (str == string.Empty)
			return;

        if (_blockChatCount > 0)       // 서버에 보내기 전 맨 앞에서 차단한다.
		{
			chatWindow.ReceiveNoti("[ff0000]도배행위로 인해 일정 시간동안 채팅전송이 제한됩니다.");
			return;
		}

		int level = PlayerData.Instance.userLevelData.curLevel;
		int levelRank = PlayerData.Instance.GetLevelRank(level);

		// 내(접속자) 랭킹구간  ->  0(1층) ~ 9(10층)
		int climbTopFloor = ClimbTopLobby.Instance.GetRankFloor(PlayerData.Instance.myClimbRankData.rank, PlayerData.Instance.myClimbRankData.totalUser);

		// The payload is 0|levelRank|floor|text, e.g. 0|3|5|hello.
		StringBuilder strBuilder = new StringBuilder("0|");
		strBuilder.Append(levelRank.ToString());
		strBuilder.Append("|");
		strBuilder.Append(climbTopFloor.ToString());
		strBuilder.Append("|");
		strBuilder.Append(str);

		// A send within 210 steps of the last one adds to _wallPaperCount; otherwise the count
		// resets to 0. The fourth quick send in a row reaches 3 and starts a 1200-step block, and
		// that fourth message is still sent.
		if (_continutyCount > 0)
		{
			_wallPaperCount++;

			if (_wallPaperCount >= WallPaperCount)
			{
				_wallPaperCount = 0;
				_blockChatCount = 1200;       // 20초
			}
		}
		else
			_wallPaperCount = 0;

		_continutyCount = 210;       // 연속입력 방지.

		JsonObject jo = new JsonObject();
		// Sends to channel chNo with target *.
		jo.Add("rid", Singleton<ChatManager>.Instance.chNo);
		jo.Add("content", strBuilder.ToString());
		jo.Add("from", PlayerData.Instance.myName);
		jo.Add("target", "*");
		chatWindow.pClient.request("chat.chatHandler.send", jo, (JsonObject data) => { chatWindow.ReceiveFirst(data); }); // callback으로 보내고 난 다음 내 채팅을 보낸다.
	}

	 /*-------------------------------------------------------------------------*/
	private string ChatFilter(string inputStr)
	{
		if (Singleton<ChatManager>.Instance.BadWords == null)
			return string.Empty;

		StringBuilder str = new StringBuilder(inputStr);
		bool isBad = false;

		// Each pass masks one occurrence of the first bad word found, then rebuilds the text and
		// searches again until a pass finds nothing. Masked characters become '*', so they drop
		// out of the next pass.
		do
		{
			isBad = false;

			List<int> hanIndexList = new List<int>();
			StringBuilder hanBuilder = new StringBuilder();
			for (int i = 0; i < str.Length; i++)
			{
				// Only characters coded 44032 to 55147, which lie in Unicode's Hangul syllables
				// block, are joined and matched, so characters between them do not break a match.
				// Example: "ab가x나" with the bad word "가나" joins to "가나" at positions 2 and 4 and
				// yields "ab*x*".
				if (str[i] >= 44032 && str[i] <= 55147)
				{
					hanBuilder.Append(str[i]);
					hanIndexList.Add(i);
				}
			}

			string strHan = hanBuilder.ToString();
			foreach (string badWord in Singleton<ChatManager>.Instance.BadWords)
			{
				if (strHan.Contains(badWord))
				{
					isBad = true;
					int len = badWord.Length;

					for (int j = 0; j < strHan.Length; j++)
					{
						if (string.Compare(badWord, 0, strHan, j, len) == 0)
						{
							for (int k = j; k < j + len; k++)
							{
								str[hanIndexList[k]] = '*';
							}
							break;
						}
					}
					break;
				}
			}
		}
		while (isBad);

		// "[난중폰트]" -> "(난중폰트)"
		return str.Replace("[", "(").Replace("]", ")").ToString();
	}

	 /*-------------------------------------------------------------------------*/
	public void UpdateNoticeCor(bool isOn)
	{
		if (_noticeCor != null) chatWindow.StopCoroutine(_noticeCor);       // 혹시라도 코루틴이 중복되지 않도록.

		if (isOn == true)
			_noticeCor = chatWindow.StartCoroutine(_ShowNotice());
	}
	#endregion <<< foundamental functions >>>




	/***********************************************************************************************
	 * event
	 ***********************************************************************************************/
	#region <<< event functions >>>
	public void OnInputData()
	{
		string inputStr = ChatFilter(input.value);
		// The field is cleared before Send runs, so typed text is lost even when Send refuses the
		// message.
		input.value = string.Empty;

		// The 150-character cut is applied after filtering, so masked characters count toward the
		// limit.
		if (inputStr.Length > 150)  // 1차적으로 자름
			inputStr = inputStr.Remove(150);           // Remove는 기존 하던 방식보다 문제 없이 잘라 낸다.

		Send(inputStr);
		Singleton<ChatManager>.Instance.DisableSystemUI();
	}

	 /*-------------------------------------------------------------------------*/
	public void OnOpenChannelWindow()
	{
		channelWindow.gameObject.SetActive(true);
	}
	#endregion <<< event functions >>>

	// TopLeft Show
	public void Show(ChatWindow chatWindow)
	{
		this.chatWindow = chatWindow;
		gameObject.SetActive(true);
	}

	/*-------------------------------------------------------------------------*/
	public void ShutDown()
	{
		gameObject.SetActive(false);
	}
}
