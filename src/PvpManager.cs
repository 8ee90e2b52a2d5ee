/*
 * Runs the network side of a PvP match. Awake creates the Pvp sub-managers and the buffers, and
 * Start launches two coroutines. The receive coroutine drains recvQueue one packet at a time. It
 * rebuilds the sender's five-digit timer frame, then passes each message to the sub-manager that
 * matches its two-digit type code. The send coroutine flushes the outgoing list every quarter
 * second. The public Send methods write a prefix through EncryptData and then let a sub-manager
 * write the body. They all share the same byte list, pending byte and cipher state, so messages
 * are packed into the next packet in call order. InitPvp shows the start UI and waits for the
 * server manager. RecvStartData then moves the start JSON onto the main thread, where
 * DoneGetUserDatas sets up skills and weapons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class PvpManager : Singleton<PvpManager>
{
	#region Global

	/// <summary>
	/// Seconds of unscaled time with an empty receive queue before the disconnect window is shown;
	/// a wait of 3.2 s triggers it, a wait of 2.9 s does not.
	/// </summary>
	const float SHOW_DISCONNECT_WINDOW_TIME = 3.0f;
	public static int IGNORE_NOTICE_TIMEFRAME = 300;
	
	/// <summary>
	/// Set by OnEnable and OnDisable; both coroutines test it only in their outer loops, not while
	/// they are waiting inside an inner loop.
	/// </summary>
	bool isEnable = false;

	/// <summary>
	/// Public so that packets can be enqueued from outside this class; _RecvDatas dequeues one
	/// packet per pass.
	/// </summary>
	public Queue<byte[]> recvQueue = null;
	public PvpHeader.PvpSend pvpSend = null;
	public PvpHeader.PvpRecv pvpRecv = null;
	
	/// <summary>
	/// The outgoing packet under construction; _tcp_CurByte and _tcp_CurCipher carry the pending
	/// byte and cipher state between EncryptData calls, so all three are always passed together by
	/// ref.
	/// </summary>
	List<byte> _tcp_ByteList = null;
	byte _tcp_CurByte = 0;
	int _tcp_CurCipher = 0;

	float _lastRecvTime; // to check local PC is good for connecting
	float _lastSendTime; // exact time for control interval
	/// <summary>
	/// Records that the disconnect window was raised, so ShowConnect is called once when data
	/// arrives again.
	/// </summary>
	bool _isShowingDisconnect;
	int _totalSendBytes; // for sending datas optimize
	
	/// <summary>
	/// The network buffers must exist here because the coroutines started in Start write to them
	/// and read from them straight away.
	/// </summary>
	void Awake()
	{
		// Singletone
		_instance = this;

		// make character images array for pvp
		PlayManager.Instance.MakeParticles();

		// for Event
		new GameObject("PvpMonsterManager").AddComponent<PvpMonsterManager>();
		new GameObject("PvpCharacManager").AddComponent<PvpCharacManager>();
		new GameObject("PvpPlayManager").AddComponent<PvpPlayManager>();
		new GameObject("PvpEventManager").AddComponent<PvpEventManager>();
		new GameObject("PvpCustomEventManager").AddComponent<PvpCustomEventManager>();

		// for Skill
		new GameObject("PvpSkillManager").AddComponent<PvpSkillManager>();

		// for Network
		recvQueue = new Queue<byte[]>();
		pvpSend = new PvpHeader.PvpSend();
		pvpRecv = new PvpHeader.PvpRecv();
		_tcp_ByteList = new List<byte>();
		_tcp_CurByte = 0;
		_tcp_CurCipher = 0;
	}
	
	void Start()
	{
		// The send coroutine writes the first packet header at once, before it first yields.
		StartCoroutine(_SendDatas());
		StartCoroutine(_RecvDatas());
	}
	
	void OnEnable()
	{
		isEnable = true;
	}
	
	void OnDisable()
	{
		isEnable = false;
	}

	#endregion // Global

	#region Recv, Send

	IEnumerator _RecvDatas()
	{
		_lastRecvTime = Time.unscaledTime;
		while (isEnable)
		{
			// While the queue is empty this checks every frame; once past the limit,
			// ShowDisconnectUser is called again on every frame until a packet arrives.
			while (recvQueue.Count <= 0)
			{
				// check for disconnect
				float waitedTime = Time.unscaledTime - _lastRecvTime;
				if (waitedTime > SHOW_DISCONNECT_WINDOW_TIME)
				{
					_isShowingDisconnect = true;
					Singleton<PvpServerManager>.Instance.ShowDisconnectUser();
				}

				yield return null;
			}

			// check to show connect window
			if (_isShowingDisconnect)
			{
				_isShowingDisconnect = false;
				Singleton<PvpServerManager>.Instance.ShowConnect();
			}
			
			// Get Game-Frame and calculate flow-time
			byte[] bytes = recvQueue.Dequeue();
			// Read cursor that GetNextNumber advances; after the frame number is read, the same
			// cursor is handed to ProcessActionData, which continues from there.
			int byteP = 0;
			int inByteP = 8;
			// Rebuilds the sender's TimerFrame from five decimal digits; digits 0,1,2,3,4 give
			// 1234.
			int sentTimerFrame = 10000 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP)
				+ 1000 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP)
					+ 100 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP)
					+ 10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP)
					+ pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
			// Local frame minus sent frame; local 1230 and sent 1234 give -4, which is below -1,
			// so intervalTimerVal becomes -4. A value of -1, 0 or any positive value leaves it
			// unchanged.
			int flowTime = PlayManager.Instance.TimerFrame - sentTimerFrame;
			if (flowTime < -1)
			{
				print("Time Interpolation! " + flowTime);
				Singleton<PvpPlayManager>.Instance.intervalTimerVal = flowTime;
			}
			
			// read all datas with .Buffer value
			ProcessActionData(sentTimerFrame, ref bytes, ref byteP, ref inByteP);
			
			// Reset only after a packet is fully processed, so the disconnect timer measures the
			// gap between processed packets.
			_lastRecvTime = Time.unscaledTime;
		}
	}

	/// <summary>
	/// Starts the first packet with a header (5 plus the current frame) so the list never starts
	/// empty before the loop adds to it.
	/// </summary>
	IEnumerator _SendDatas()
	{
		_lastSendTime = Time.unscaledTime;
		Singleton<PvpPlayManager>.Instance.SendTimerFrame = PlayManager.Instance.TimerFrame;
		pvpSend.EncryptData(5
		                    , Singleton<PvpPlayManager>.Instance.SendTimerFrame
		                    , ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);

		while (isEnable)
		{
			// Waits at least 0.25 s of unscaled time, checking every second frame.
			while (Time.unscaledTime - _lastSendTime < 0.25f)
			{
				yield return null;
				yield return null;
			}

			// Stamped before the packet is built, so the interval runs from one send start to the
			// next.
			_lastSendTime = Time.unscaledTime;

			// Monster updates are appended last. The flush then sends them together with anything
			// the public Send methods added since the previous flush.
			Singleton<PvpMonsterManager>.Instance
					.SendMonUpdates(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);

			// Send Datas to Server -- Timing to send data will Limit cnt-No.
			SendData_2_Server_TCP();
		}
	}
	
	/// <summary>
	/// The order matters: stamp the frame, close the pending byte, send a copy, count it, clear,
	/// then at once start the next packet header. The new header carries the frame from this flush,
	/// not from the later flush that will send it.
	/// </summary>
	void SendData_2_Server_TCP()
	{
		Singleton<PvpPlayManager>.Instance.SendTimerFrame = PlayManager.Instance.TimerFrame;
		pvpSend.AddLastByteToList(ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);

		// ToArray gives SendToServer its own array, so clearing the list afterwards does not
		// affect what was handed over.
		pvpSend.SendToServer(_tcp_ByteList.ToArray());

		// Add To Check sendSize
		_totalSendBytes += _tcp_ByteList.Count;

		_tcp_ByteList.Clear();
		pvpSend.EncryptData(5
		                    , Singleton<PvpPlayManager>.Instance.SendTimerFrame
		                    , ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
	}
	
	/// <summary>
	/// Shifts truncate the value; 5000 bytes prints "4KB" because 5000 &gt;&gt; 10 is 4.
	/// </summary>
	void PrintTotalSendBytes()
	{
		if (_totalSendBytes < 1024)
			print(_totalSendBytes + "B");
		else if (_totalSendBytes < 1048576)
			print((_totalSendBytes >> 10) + "KB");
		else
			print((_totalSendBytes >> 20) + "MB");
	}

	#endregion // Recv, Send

	#region Process Datas

	/// <summary>
	/// Reads messages until the cursor runs out. The loop stops when byteP passes the end, or when
	/// it sits on the last byte with inByteP at 0. Each message is a two-digit type code followed
	/// by a body that its handler consumes.
	/// </summary>
	void ProcessActionData(int sentTimerFrame
	                       , ref byte[] bytes, ref int byteP, ref int inByteP)
	{
		// send NO. isn't using
		while (byteP < bytes.Length && (byteP != bytes.Length - 1 || inByteP != 0))
		{
			// Two digits form the type code; digits 2 and 0 give 20.
			PvpHeader.TcpInformType curIdx = 
				(PvpHeader.TcpInformType)(10 * pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP)
				                         + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP));
			
			// A code of zero or below has no body, so reading resumes with the next two digits.
			if (curIdx <= 0)
			{
				continue;
			}

			// Each handler must read exactly its own body. Reading too much or too little shifts
			// the cursor and garbles every later message in the packet. A code with no case reads
			// no body, so its body digits are read as the next type code.
			switch (curIdx)
			{
			case PvpHeader.TcpInformType.GAME_END:
				Singleton<PvpPlayManager>.Instance.RecvGameEnd(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.MON_UPDATES:
				Singleton<PvpMonsterManager>.Instance.RecvMonUpdates(sentTimerFrame, pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_COMPSE:
				Singleton<PvpCharacManager>.Instance.RecvComposeCharac(sentTimerFrame, pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_MOVE:
				Singleton<PvpCharacManager>.Instance.RecvMoveOrder(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_TELEPORT:
				Singleton<PvpCharacManager>.Instance.RecvTeleport(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_SELL:
				Singleton<PvpCharacManager>.Instance.RecvSell(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_POP:
				Singleton<PvpCharacManager>.Instance.RecvPopCharac(sentTimerFrame, pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_LEVELUP_CLASS:
				Singleton<PvpCharacManager>.Instance.RecvClassLevelUp(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_LEVELUP_GRADE:
				Singleton<PvpCharacManager>.Instance.RecvGradeLevelUp(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CHARAC_CPS_ATK:
				Singleton<PvpCharacManager>.Instance.RecvCompulsionTarget(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.EVENT_QUEST:
				Singleton<PvpEventManager>.Instance.RecvGenQuest(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;

			// Skill-Babystone ULT & Custom - Recv
			case PvpHeader.TcpInformType.COMBO_Skill:
				Singleton<PvpSkillManager>.Instance.RecvComboSkill(sentTimerFrame, pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CUSTOM_Polymorph:
				Singleton<PvpCustomEventManager>.Instance.RecvCUSTOM_Polymorph(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CUSTOM_MakeBombClone:
				Singleton<PvpCustomEventManager>.Instance.RecvCUSTOM_MakeBombClone(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CUSTOM_BORNTOANOTHER:
				Singleton<PvpCustomEventManager>.Instance.RecvCUSTOM_BornToAnother(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CUSTOM_SecretShop_EquipItem:
				Singleton<PvpCustomEventManager>.Instance.RecvCUSTOM_SecretShop_EquipItem(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CUSTOM_SecretShop_DelItem:
				Singleton<PvpCustomEventManager>.Instance.RecvCUSTOM_SecretShop_DelItem(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			case PvpHeader.TcpInformType.CUSTOM_LuckShop_GetItem:
				Singleton<PvpCustomEventManager>.Instance.RecvCUSTOM_LuckShop_GetItem(pvpRecv, ref bytes, ref byteP, ref inByteP);
				break;
			}
		}
	}

	#endregion // Process Datas

	#region Send

	/// <summary>
	/// Like every Send method, this only appends to the shared list; the message goes out at the
	/// next quarter-second flush in SendData_2_Server_TCP.
	/// </summary>
	public void SendGameEnd(int isWin)
	{
		pvpSend.EncryptData(2
		                    , 1
		                    , ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpPlayManager>.Instance
				.SendGameEnd(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, isWin);
	}

	/// <summary>
	/// The prefix must be written before the sub-manager adds the body, because both write in
	/// sequence through the same byte and cipher state.
	/// </summary>
	public void SendComposeCharac(int idx, int id)
	{
		pvpSend.EncryptData(2
		                    , 15, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendComposeCharac(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx, id);
	}

	public void SendPopCharac(int idx, int id, Location location, IntVector2 idxPos)
	{
		pvpSend.EncryptData(2
		                    , 11, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendPopCharac(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx, id, location, idxPos);
	}

	public void SendMoveOrder(int idx, int targetLocation, IntVector2 idxPos)
	{
		pvpSend.EncryptData(2
		                    , 12, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendMoveOrder(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx, targetLocation, idxPos);
	}

	public void SendTeleport(int idx, int teleportType)
	{
		pvpSend.EncryptData(2
		                    , 13, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendTeleport(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx, teleportType);
	}

	public void SendSell(int idx)
	{
		pvpSend.EncryptData(2
		                    , 14, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendSell(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx);
	}

	public void SendClassLvUp(int idx, int level)
	{
		pvpSend.EncryptData(2
		                    , 16, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendClassLevelUp(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx, level);

	}

	public void SendGradeLvUp(int idx, int level)
	{
		pvpSend.EncryptData(2
		                    , 17, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendGradeLevelUp(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, idx, level);
	}

	public void SendCompulsionTarget(int characPIdx, int targetPIdx)
	{
		pvpSend.EncryptData(2
		                    , 18, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCharacManager>.Instance
				.SendCompulsionTarget(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, characPIdx, targetPIdx);
	}

	public void SendGenQuest(int questIdx)
	{
		pvpSend.EncryptData(2
		                    , 19, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpEventManager>.Instance
				.SendGenQuest(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, questIdx);
	}


	/// <summary>
	/// Skill-Babystone ULT & Custom - Send
	/// </summary>
	public void SendComboSkill(int skillId)
	{
		// The number after 2 differs for each public Send method in this class, and it is written
		// ahead of the body.
		pvpSend.EncryptData(2, 50, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpSkillManager>.Instance.SendComboSkill(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, skillId);
	}
	
	public void SendCUSTOM_BornToAnother(int characIdx)
	{
		pvpSend.EncryptData(2, 96, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCustomEventManager>.Instance.SendCUSTOM_BornToAnother(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, characIdx);
	}
	
	public void SendCUSTOM_MakeBombClone(int deskCharacIdx, int targetIdx, int monIdx, IntVector2 targetPos)
	{
		pvpSend.EncryptData(2, 95, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCustomEventManager>.Instance.SendCUSTOM_MakeBombClone(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte
		                                                                   , ref _tcp_CurCipher, deskCharacIdx, targetIdx, monIdx, targetPos);
	}
	
	public void SendCUSTOM_Polymorph(int deskCharacIdx, int[] targetIdxs)
	{
		pvpSend.EncryptData(2, 94, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCustomEventManager>.Instance.SendCUSTOM_Polymorph(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte
		                                                               , ref _tcp_CurCipher, deskCharacIdx, targetIdxs);
	}
	
	public void SendCUSTOM_LuckShop_GetItem(int luckId, int val)
	{
		pvpSend.EncryptData(2, 99, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCustomEventManager>.Instance.SendCUSTOM_LuckShop_GetItem(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, luckId, val);
	}
	
	public void SendCUSTOM_SecretShop_EquipItem(int characIdx, int itemId)
	{
		pvpSend.EncryptData(2, 98, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCustomEventManager>.Instance.SendCUSTOM_SecretShop_EquipItem(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, characIdx, itemId);
	}
	
	public void SendCUSTOM_SecretShop_DelItem(int characIdx)
	{
		pvpSend.EncryptData(2, 97, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher);
		Singleton<PvpCustomEventManager>.Instance.SendCUSTOM_SecretShop_DelItem(pvpSend, ref _tcp_ByteList, ref _tcp_CurByte, ref _tcp_CurCipher, characIdx);
	}
	
	#endregion // Send

	#region Init Pvp Game

	/// <summary>
	/// Created in _InitPvp and used at the end of DoneGetUserDatas, so InitPvp must run before the
	/// start data is processed.
	/// </summary>
	PvpStartItem _pvpStartItem = null;

	/// <summary>
	/// Returns the Coroutine so a caller can yield on it until the server manager reports the game
	/// has started.
	/// </summary>
	public Coroutine InitPvp()
	{
		return StartCoroutine(_InitPvp());
	}
	
	IEnumerator _InitPvp()
	{
		// GUI
		_pvpStartItem = GameManager.Instance
			.LoadPrefab("Play/Pvp/PvpStartItem", null, Vector3.right * 1000, Vector3.one).GetComponent<PvpStartItem>();
		
		// Thread
		PvpServerManager pvpServerManager
			= new GameObject("PvpServerManager").AddComponent<PvpServerManager>();
		
		// Polls once per frame with no timeout.
		while (!pvpServerManager.isGameStart)
		{
			yield return null;
		}
	}

	Dictionary<string, object> _startData;
	/// <summary>
	/// DoneGetUserDatas loads prefabs and Resources, which Unity allows only on the main thread, so
	/// the work is handed over through CallToMainThread.
	/// </summary>
	public void RecvStartData(Dictionary<string, object> jsonData) {
		_startData = jsonData;
		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(DoneGetUserDatas);
	}
	
	void DoneGetUserDatas()
	{
		var temp = _startData;
		object result;

		// ranSeed is the only optional key. Any other missing key throws KeyNotFoundException, and
		// a value that is not a JsonArray becomes null and fails at Count.
		if (temp.TryGetValue("ranSeed", out result))
			RandomManager.SetSeed(int.Parse(result.ToString()));

		int _userLv = int.Parse(temp["userLevel"].ToString());
		string _userName = temp["userName"].ToString();

		// For Weapon Build
		Prime31.JsonArray arrObj = temp["evolveStats"] as JsonArray;
		float[] _friendUserEvos = new float[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_friendUserEvos[i] = float.Parse(arrObj[i].ToString());
		}

		// [skillidx, skillLevel] pairs
		arrObj = temp["skillLevels"] as JsonArray;
		int[] _friendSkillDic = new int[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_friendSkillDic[i] = int.Parse(arrObj[i].ToString());
		}
		
		// [weaponidx] 8
		arrObj = temp["weaponIds"] as JsonArray;
		int[] _weaponIdxArr = new int[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_weaponIdxArr[i] = int.Parse(arrObj[i].ToString());
		}

		arrObj = temp["weaponTranscends"] as JsonArray;
		int[] _weaponTranscArr = new int[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_weaponTranscArr[i] = int.Parse(arrObj[i].ToString());
		}
		
		arrObj = temp["weaponLvs"] as JsonArray;
		int[] _weaponEvolveLevelArr = new int[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_weaponEvolveLevelArr[i] = int.Parse(arrObj[i].ToString());
		}

		arrObj = temp["weaponStatIds"] as JsonArray;
		int[] _weaponStatIdArr = new int[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_weaponStatIdArr[i] = int.Parse(arrObj[i].ToString());
		}

		arrObj = temp["weaponStatVals"] as JsonArray;
		int[] _weaponStatValArr = new int[arrObj.Count];
		for (int i = 0; i < arrObj.Count; ++i)
		{
			_weaponStatValArr[i] = int.Parse(arrObj[i].ToString());
		}

		PlayerData.Instance.SetPvpEvolveStats(_friendUserEvos);

		Dictionary<int, int> _dicBase = new Dictionary<int, int> ();
		// Reads the flat list as [skill id, level] pairs; [3,2,7,0] gives {3:2, 7:0}. An odd
		// length throws on the last index, and a repeated skill id makes Add throw.
		for (int i = 0; i < _friendSkillDic.Length; i +=2 )
		{
			_dicBase.Add(_friendSkillDic[i], _friendSkillDic[i + 1]);
		}

		foreach (KeyValuePair<int, int> _pair in _dicBase)
		{
			// A level of zero or below skips the skill, so in the example skill 7 is skipped.
			if (0 >= _pair.Value) continue;

			// Loads the prefab asset by skill id; a missing prefab is skipped without error.
			GameObject _skillPrefab = Resources.Load("SkillPoints/Prefabs/" + _pair.Key) as GameObject;

			if (_skillPrefab != null)
			{
				_skillPrefab.GetComponent<SkillPointBase>().InGameInit(_pair.Value, true);
			}
		}
		
		// Exactly 8 weapon slots are read, so weaponIds, weaponTranscends and weaponLvs each need
		// at least 8 entries. A negative id leaves that slot empty.
		for (int i = 0; i < 8; ++i)
		{
			int _weaponTypeCode = _weaponIdxArr[i];
			
			if (0 > _weaponTypeCode) continue;

			GameObject _eqWeaponObject = GameManager.Instance.LoadPrefab("Weapons/Prefabs/" + _weaponTypeCode, null, Vector3.zero, Vector3.one);
			int loadCnt = 0;

			foreach (WeaponBase _eqWeaponBase in _eqWeaponObject.GetComponents<WeaponBase>())
			{
				// A component whose mustClassType is below 10 applies only to the slot that
				// matches its index; one with a value of 10 or more applies to every slot.
				if (10 > _eqWeaponBase.mustClassType
				    && _eqWeaponBase.mustClassType != i)
					continue;

				// The stat arrays hold 4 entries per slot, read in order of matching components;
				// the second match in slot 2 uses index 2*4+1 = 9. More than 4 matches would read
				// the next slot's stats.
				_eqWeaponBase.Set(_weaponTypeCode, i, _weaponTranscArr[i], _weaponEvolveLevelArr[i]
				                  , WeaponDataManager.Instance.weaponInform[_weaponTypeCode].attackPower.Value
				                  , _weaponStatIdArr[i * 4 + loadCnt], _weaponStatValArr[i * 4 + loadCnt], true);

				loadCnt++;
			}
		}
		
		// Runs last, after the skills and weapons are set up, and passes the user's level and name
		// to the start UI.
		_pvpStartItem.RecvStartGame(_userLv, _userName);
	}
	#endregion // Init Pvp Game
}
