/*
 * Connects the local player to a Pomelo chat server and uses one chat room as the relay for a
 * two-player PvP match. Login asks the gate server for a connector, OnEnterChannel connects to
 * that connector and enters room `channel`, and OnEnter registers the room handlers and sends the
 * player's start data. Incoming chat messages go to PvpManager as start data or as byte frames,
 * and SendToServer sends frames the other way. `_pomeloStatus`, `_isDisConnected` and
 * `_isConnectNextChannel` are set from network callbacks and read in Update, which retries the
 * login or moves on to the next room. Once `isGameStart` is set, a rejoin or a drop only shows or
 * hides the wait notice.
 */
using UnityEngine;
using System.Collections.Generic;
using Pomelo.DotNetClient;
using Prime31;
using System;

public class PvpServerManager : Singleton<PvpServerManager>
{
	/// <summary>
	/// Numbers carried in a message's "type" field: 0 marks start data and 1 marks a game frame.
	/// </summary>
	public enum MsgType
	{
		enter,
		normal,
	};
	
	/// <summary>
	/// Loaded in Awake at x = 1000 and kept inactive until a disconnect notice is needed.
	/// </summary>
	WaitUI _waitUI = null;
	/// <summary>
	/// Room id sent as "rid" both on entry and on every chat send; Update raises it by one when a
	/// room is full.
	/// </summary>
	public int channel;

	public PomeloClient pc;
	// Gate port on chatURL; a setting so the start can point it at the chat server stand-in.
	public static int gatePort = 3014;
	
	public enum PomeloStatus
	{
		gate,
		connect,
	};
	/// <summary>
	/// Is `gate` until entry succeeds; onDisconnect reacts only while it is `connect`.
	/// </summary>
	private PomeloStatus _pomeloStatus;
	
	private bool _isExit;
	private bool _isDisConnected;
	
	public bool isGameStart;
	
	/// <summary>
	/// Reused for every frame: "type" stays 1 and SendToServer replaces only "data".
	/// </summary>
	Dictionary<string, object> _sendNormalData;
	
	bool _isConnectNextChannel;
	/// <summary>
	/// Update ticks since the last drop; it triggers a retry once it passes 80.
	/// </summary>
	int _count;
	
	void Awake()
	{
		channel = 2100;
	
		_sendNormalData = new Dictionary<string, object>();
		// Type 1 matches MsgType.normal on the receiving side.
		_sendNormalData.Add("type", (int)1);
		_sendNormalData.Add("data", null);

		_waitUI = ((GameObject)GameManager.Instance.LoadPrefab("Play/Pvp/WaitUI", null, Vector3.right*1000.0f, Vector3.one)).GetComponent<WaitUI>();
		_waitUI.gameObject.SetActive(false);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(pc != null)
		{
			// Setting `_isExit` first keeps Update from retrying after this deliberate disconnect.
			_isExit = true;
			pc.disconnect();
			pc = null;
		}
	}
	
	void Start()
	{
		Login();
	}
	
	void Update()
	{
		// Moving to the next room takes priority over the drop retry and runs on the very next
		// Update.
		if(_isConnectNextChannel)
		{
			_isConnectNextChannel = false;
			
			channel++;
			Login();
		}
		else if(_isDisConnected && !_isExit)
		{
			// The retry waits 81 Updates: the counter runs 1..81, and the 81st tick exceeds 80,
			// resets it and logs in again.
			_count++;
			
			if(_count > 80)
			{
				_count = 0;
				_isDisConnected = false;
				Login();
			}
		}
	}
	
	public void Login()
	{
		print("Lets Login..");

		// Resetting to `gate` keeps the disconnects made while switching servers from being read
		// as drops.
		_pomeloStatus = PomeloStatus.gate;

		string key1 = GameManager.Instance.chatURL;
		int key2 = gatePort;
		bool key3 = false;
		
		// The constructor reports through `key3` whether the socket was created; if not, the drop
		// flag lets Update retry.
		pc = new PomeloClient(key1, key2, ref key3);
		
		if(key3 == false)
		{
			_isDisConnected = true;
			return;
		}
		pc.on("disconnect", onDisconnect);
		
		pc.connect(null, (data) =>
		{
			JsonObject param = new JsonObject();
			param["uid"] = PlayerData.Instance.myName;
			
			// The gate answers with a connector host and port, which OnEnterChannel reads.
			pc.request("gate.gateHandler.queryEntry", param, OnEnterChannel);
		});
	}
	
	public void OnEnterChannel(JsonObject result)
	{
		print("Lets EnterChannel..\n" + result);
		
		// Any other code ends the attempt here without setting a retry flag.
		if(Convert.ToInt32(result["code"]) == 200)
		{
			// The gate connection is closed before `pc` is replaced by a client for the connector.
			pc.disconnect();

			string key1 = (string)result["host"];
			int key2 = Convert.ToInt32(result["port"]);
			bool key3 = false;
			
			pc = new PomeloClient(key1, key2, ref key3);
			
			if(key3 == false)
			{
				_isDisConnected = true;
				return;
			}
			
			pc.connect(null, (data) =>
			{
            pc.on("disconnect", onDisconnect);
				
				JsonObject param = new JsonObject();
				param["username"] = PlayerData.Instance.myName;
            param["rid"] = channel;
				
				pc.request("connector.entryHandler.enter", param, OnEnter);
			});
		}
	}
	
	public void OnEnter(JsonObject result)
	{
		print("Lets Enter..\n" + result);
		
		// Set before the code check so that the disconnect below counts as a drop and a retry.
		_pomeloStatus = PomeloStatus.connect;
		
		if(result.ContainsKey("code"))
		{
			if(Convert.ToInt32(result["code"]) != 200)
			{
            pc.disconnect();
				_isDisConnected = true;
            return;
			}
		}
		
		JsonArray users = result["users"] as JsonArray;
		
		// The reply lists the users now in the room; more than two means the match room is already
		// taken. For example, with room 2100 full, Update retries in room 2101.
		if(users.Count > 2)
		{
			// Leaving a full room is not a drop, so onDisconnect must ignore it.
			_pomeloStatus = PomeloStatus.gate;
			if(pc != null)
				pc.disconnect();
			
			_isConnectNextChannel = true;
			return;
		}

		
		// Reentry after a drop during play only hides the wait notice; handlers are registered
		// on every entry because each login creates a new client.
		pc.on("onChat", (data) =>
		{
			Receive(data);
		});
		
		pc.on("onLeave", (data) =>
		{   
			UserDisconnect(data);
		});
		
		pc.on("onAdd", (data) =>
		{
			UserConnect(data);
		});
		
		if(isGameStart)
		{
			if(EmptySingleton<p_PlayManager>.Instance != null)
				EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ShowConnect);
		}
		else
		{
			// A player who has just entered is the seed host: their start data carries the random
			// seed.
			Send(SetStartData(true));
		}
	}
	
	void Receive(JsonObject message)
	{
		if (message.ContainsKey("msg"))
		{
			
			object typeObj;
			object dataObj;
			
			if(((Dictionary<string,object>)message).TryGetValue("msg", out dataObj))
			{
				// The "msg" value is itself a JSON string and is decoded a second time to reach
				// "type" and "data".
				Dictionary<string,object> json = (Dictionary<string,object>)Json.decode(dataObj.ToString());
				
				if(json.TryGetValue("type", out typeObj))
				{					
					switch((MsgType)int.Parse(typeObj.ToString()))
					{
						case MsgType.enter:
						{
							Singleton<PvpManager>.Instance.RecvStartData(json);
							break;
						}
						case MsgType.normal:
						{
							JsonArray jsonList = json["data"] as JsonArray;
							
							byte[] byteArr = new byte[jsonList.Count];
							
							for(int i=0; i<jsonList.Count; i++)
								Byte.TryParse(jsonList[i].ToString(), out byteArr[i]);
							
							// Frames are only queued here; PvpManager consumes `recvQueue`.
							Singleton<PvpManager>.Instance.recvQueue.Enqueue(byteArr);
							break;
						}
					}
				}
				else
				{
					print("No Type");
				}
			}
		}
	}
	
	
	void Send(string obj)
	{
		string playerId = PlayerData.Instance.myName;
		JsonObject param = new JsonObject();
		param.Add("rid", channel);
		param.Add("content", obj);
		param.Add("from", playerId);
		
		// The reply is ignored; delivery to the other player comes through its onChat handler.
		pc.request("chat.chatHandler.send", param, (data) =>
		{
			
		});
	}
	
	public void SendToServer(byte[] bytes)
	{
		_sendNormalData["data"] = bytes;
		
		Send(Json.encode(_sendNormalData));
	}
	
	string SetStartData(bool isTimeHost)
	{
		WeaponData[] weaponDatas = PlayerData.Instance.weaponEquipData.wds;
		
		// Eight weapon slots, each with four stat pairs, are flattened so that slot i, stat j
		// lands at index i*4+j; for example, slot 2, stat 3 lands at index 11.
		int[] weaponIdArr = new int[8];
		int[] weaponTranscendArr = new int[8];
		int[] weaponLvArr = new int[8];
		int[] weaponStatIdArr = new int[32];
		int[] weaponStatValArr = new int[32];
		
		for(int i=0; i<8; i++)
		{
			if(weaponDatas[i] == null)
			{
				// An empty slot is sent as -1 in every field, so the arrays keep a fixed length.
				weaponIdArr[i] = -1;
				weaponTranscendArr[i] = -1;
				weaponLvArr[i] = -1;
				
				for(int j=0; j<4; j++)
				{
					weaponStatIdArr[i*4+j] = -1;
					weaponStatValArr[i*4+j] = -1;
				}
			}
			else
			{
				weaponIdArr[i] = weaponDatas[i].weaponId;
				weaponTranscendArr[i] = weaponDatas[i].transcendCount;
				weaponLvArr[i] = weaponDatas[i].level;
				
				for(int j=0; j<4; j++)
				{
					weaponStatIdArr[i*4+j] = weaponDatas[i].type[j];
					weaponStatValArr[i*4+j] = weaponDatas[i].stat[j];
				}
			}
		}
		
		Dictionary<string,object> dictionaryObj = new Dictionary<string, object>();
		
		
		// Each skill becomes two numbers in a row, its key and then its exp.
		List<int> skillLvExpList = new List<int>();
		foreach(KeyValuePair<int, SkillData> kv in PlayerData.Instance.skillLevels)
		{
			skillLvExpList.Add(kv.Key);
			skillLvExpList.Add(kv.Value.exp);
		}
		
		
		
		dictionaryObj.Add("type", 0);
		if(isTimeHost)
		{
			// The seed is sent to the other player and also applied locally through RandomManager,
			// so both sides can seed their randomness from the same number.
			int ranSeed = new System.Random().Next(0, 100000);
			dictionaryObj.Add("ranSeed", ranSeed);
			RandomManager.SetSeed(ranSeed);
		}
		dictionaryObj.Add("userName", PlayerData.Instance.myName);
		dictionaryObj.Add("userLevel", PlayerData.Instance.userLevelData.curLevel);
		dictionaryObj.Add("evolveStats", PlayerData.Instance.GetEvolveStats);
		dictionaryObj.Add("skillLevels", skillLvExpList.ToArray());
		dictionaryObj.Add("weaponIds", weaponIdArr);
		dictionaryObj.Add("weaponTranscends", weaponTranscendArr);
		dictionaryObj.Add("weaponLvs", weaponLvArr);
		dictionaryObj.Add("weaponStatIds", weaponStatIdArr);
		dictionaryObj.Add("weaponStatVals", weaponStatValArr);
		
		return Json.encode(dictionaryObj);
	}
	
	public string TargetName
	{
		set
		{
			print(value);
		}
	}
	
	public void ShowDisconnectUser()
	{
		if(!isGameStart)
			return;
		
		// The notice gets a deadline 30 seconds ahead in unscaled time, so a paused timeScale does
		// not stall it.
		_waitUI.ShowUserDisconnect(Time.unscaledTime + 30.0f);
	}
	
	public void ShowDisconnectSelf()
	{
		if(!isGameStart)
			return;
		
		_waitUI.ShowReqInternet(Time.unscaledTime + 30.0f);
	}
	
	public void ShowConnect()
	{
		_waitUI.Shutdown();
	}
	
	void UserConnect(JsonObject msg)
	{
		print("UserConnect\n" + msg);
		
		if(!isGameStart)
		{
			// A newcomer has joined the lobby, so the start data is sent in reply, without a seed.
			Send(SetStartData(false));
			return;
		}
		else
		{
			// A player rejoining during the match hides the wait notice.
			if(EmptySingleton<p_PlayManager>.Instance != null)
				EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ShowConnect);
		}
	}
	
	void UserDisconnect(JsonObject msg)
	{
		print("UserDisconnect\n" + msg);
		
		if(!isGameStart)
			return;
		
		if(EmptySingleton<p_PlayManager>.Instance != null)
			EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ShowDisconnectUser);
	}
	
	public void onDisconnect(JsonObject result)
	{
		Debug.Log("onDisconnect\n" + result);
		
		// Drops during the gate stage or during a room switch are ignored here.
		if(_pomeloStatus != PomeloStatus.connect)
			return;
		
		_isDisConnected = true;
		
		if(EmptySingleton<p_PlayManager>.Instance != null)
			EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ShowDisconnectSelf);
	}
	
	void OnApplicationPause(bool paused)
	{
		// Pausing the app is shown as losing the connection, and resuming hides the notice; both
		// do nothing visible before the game starts, except that ShowConnect always shuts the wait
		// UI.
		if(paused)
			ShowDisconnectSelf();
		else
			ShowConnect();
	}
	
	public bool DisConnected
	{
		// Lets other code flag a drop so that Update runs the retry countdown.
		set{ _isDisConnected = value; }
	}
}
