/*
 * Connects the lobby chat to a Pomelo server in two hops and screens outgoing chat text. Login
 * takes the chat window from the lobby and starts a background thread that asks the gate server
 * for a connector host, reconnects there and enters channel chNo. If that channel reports more
 * than 300 users, a flag makes Update retry with the next channel number. Disconnects after the
 * gate hop set another flag that Update waits on for more than 80 frames before logging in again.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using Pomelo.DotNetClient;
using System.Linq;

#pragma warning disable 219 //베리어블 Warning 

public class ChatManager : Singleton<ChatManager>
{
	/// <summary>
	/// Compared with the length of the users array returned on entry; 301 users moves the player to
	/// the next channel.
	/// </summary>
	private const int  MAX_CHANNELPEOPLE_COUNT = 300;
	public ChatWindow          chatWindow     = null;
	public  PomeloClient       pClient        = null;
	//===================================
	// 비속어 수집
	//===================================
	private List<string> _badWords   = null;
		
	//===================================
	private bool         _isDisconnected =false;
	/// <summary>
	/// While this is gate, onDisconnect ignores disconnects, so closing the gate connection on
	/// purpose does not schedule a retry.
	/// </summary>
	private PomeloStatus _pomeloStatus = PomeloStatus.gate;
    public int chNo = 1;
    private JsonObject users;
    /// <summary>
    /// Set from the network callbacks and consumed by Update, which then calls Login again.
    /// </summary>
    private bool _isConnectNextChannel = false;

    int _count = 0;

    void Awake()
	{
		chNo = 1;
	}
	
	// Use this for initialization
	void Start () 
	{		
		AssetBundles.AssetBundleManager.LoadAsset<TextAsset>( "badwords", badWordAsset =>
		{
			_badWords = new List<string>();
			// Empty entries are kept, but the bad-word check skips any entry of length one or
			// less.
			var words = badWordAsset.text.Split( new string[]{","}, System.StringSplitOptions.None);

			foreach(var word in words)
			{
				_badWords.Add(word);
			}
			_badWords.Add("'");

		});

	}
	
	void OnDestroy()
	{
		base.OnDestroy();
		
		if(pClient != null)
		{
			pClient.disconnect();
			pClient = null;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(_isConnectNextChannel)
        {
            _isConnectNextChannel = false;
            // The channel number only grows; nothing here wraps it back.
            chNo++;
            Login();
        }
        else if(_isDisconnected)
        {
            _count++;

            // Login runs on the 81st frame after the flag was set, then the counter starts over.
            if( _count > 80 )
            {
                _count = 0;
			    _isDisconnected =false;
			    Login();
            }
		}
	}
		
	public void Login()
	{
        if (LobbyManager.Instance == null || LobbyManager.Instance.defaultWindow == null)
        {
            return;
        }

        chatWindow = LobbyManager.Instance.defaultWindow.chatWindow;

        chatWindow.bigWindow.channelLabel.text = "Ch.??";
        chatWindow.AddChat( 0, string.Format( Localization.Get( "@ChannelConnecting" ), chNo) );
        chatWindow.IsUpdated = true;

        // Everything from here runs off Unity's main thread; results come back through the flags
        // read by Update.
        System.Threading.Thread thread = new System.Threading.Thread(() => SubThread_Login( GameManager.Instance.chatURL, GameManager.Instance.chatPort ));
        thread.Start();
    }


    void SubThread_Login( string url, ushort port  )
    {
        if (LobbyManager.Instance == null || LobbyManager.Instance.defaultWindow == null)
        {
            return;
        }
        bool goodURL = false;
		_pomeloStatus = PomeloStatus.gate;
		// goodURL stays false when the client could not be built, so the delayed retry in Update
		// is scheduled.
		pClient = new PomeloClient( url, port, ref goodURL );
		if( !goodURL )
		{
			_isDisconnected = true;
			return;
		}

		pClient.on("disconnect", onDisconnect );
		
		pClient.connect( null, data1 => {
				var routeData = new JsonObject();
				routeData ["uid"] = PlayerData.Instance.myName;
				
				pClient.request("gate.gateHandler.queryEntry", routeData, result =>
				    {
						if(System.Convert.ToInt32(result["code"]) == 200)
						{
							// Disconnecting before the status changes to connect keeps
							// onDisconnect from treating this as a lost connection.
							pClient.disconnect();
						
							_pomeloStatus = PomeloStatus.connect;
							
							var host = (string)result["host"];
							var p    = System.Convert.ToInt32( result["port"] );
							
							pClient = new PomeloClient( host, p, ref goodURL );
							if( !goodURL )
							{
								_isDisconnected = true;
								return;
							}
							
							pClient.connect(null, data2 =>
							{
								pClient.on("disconnect", onDisconnect );
								
								var arguments = new JsonObject();
								arguments.Add( "username", PlayerData.Instance.myName );
								arguments.Add( "rid"     , chNo           );

								if(pClient != null) 
								{
									chatWindow.pClient = pClient;
									
									pClient.request("connector.entryHandler.enter", arguments, data3 => 
									{
										users = (JsonObject)data3;

										//접속이 되지 않았더라면
										if( data3.ContainsKey("code") && System.Convert.ToInt32(data3["code"]) != 200)
										{
											pClient.disconnect();
											return;
										}

										//아직 접속중인 사람이 많다면 새로운 채널로 넘어감
										var channelPeopleCount = data3 ["users"] as JsonArray;
										// The status is reset to gate before disconnecting so this
										// drop is ignored by onDisconnect and only the
										// next-channel path runs.
										if (channelPeopleCount.Count > MAX_CHANNELPEOPLE_COUNT) 
										{
											if (pClient != null) {
												_pomeloStatus = PomeloStatus.gate;
												pClient.disconnect();
											}

											_isConnectNextChannel = true;
											
											return;
										}
										
										chatWindow.Set();

									});
								}
							
							});
						}
				});
				
				
		});
	}

	public void onDisconnect(JsonObject result)
	{
        print("onDisconnect - " + result);

        if ( _pomeloStatus == PomeloStatus.gate )
            return;

        _isDisconnected = true;
	}
	public List<string> BadWords
	{
		get{return _badWords;}
	}
	
	/// <summary>
	/// True means the text is rejected: null, a leading "GM" in any case, quotes, spaces or
	/// newlines, or a listed bad word.
	/// </summary>
	public bool IsIncludeBadWords( string inputStr)
	{
		if (inputStr == null)
			return true;

		if( inputStr.Length > 1)
		{
			if( inputStr[0] == 'G' ||  inputStr[0] == 'g')
			{
				if( inputStr[1] == 'M' || inputStr[1] == 'm')
					return true;
			}
		}

		//쌍따옴표나 홑따옴표는 허용하지 않음 (SQL Injection 공격 방지)
		if (inputStr.Contains("'") || inputStr.Contains("\""))
			return true;


		//====================================================
		// 익명님 요청에 의해 공백 있는문자 채팅을 허용하지 않음 
		//===================================================
		string tempStr = inputStr;

		// Each pass removes the first character outside the Hangul syllable range and rescans, so
		// "a가b나" becomes "가나"; a space or newline anywhere returns true before it can be removed.
		while( true )
		{
			bool isFind = false;
			for(int i=0; i< tempStr.Length; ++i)
			{
				if( tempStr[i] == ' ' || tempStr[i] == '\n')
					return true;

				if( tempStr[i] < 0xAC00 || tempStr[i] > 0xD76B )
				{
					tempStr = tempStr.Remove( i , 1);
					isFind = true;
					break;
				}
			}

			if(isFind == false)
				break;

		}

		// Bad words are matched against the Hangul-only text, and an empty list is used if the
		// asset has not loaded yet.
		foreach( string badword in _badWords ?? new List<string>() )
		{
			if( tempStr.Contains( badword ) )
			{
				if( badword.Length > 1)
					return badword.Length > 1;
				else
					continue;
			}

		}

		return false;
	}

    public bool IsValid(string str)
    {
        // The whole string must consist of the listed characters, and an empty string fails
        // because at least one is required.
        return System.Text.RegularExpressions.Regex.IsMatch(str, @"^[a-zA-Z0-9ㄱ-힣ぁ-ヿ㐀-䶵一-龯\uF900-\uFA6D×÷=%￦★♥()!#~/&*:;,._`<>{}「」•\\|…※☆☜☞○●◎⊙□■△▽◁▷◐◑♡◇◆♤♧♩♪♬♭【】¥¢£€±≠≒∫ℓ°℃℉♀♂→←↑↓¿¡]+$");
    }

    public void DisableSystemUI()
    {
        StartCoroutine(LobbyManager.Instance._DisableSystemUI());
    }

    private enum PomeloStatus
    {
        gate = 0,
        connect = 1,
    }
}
