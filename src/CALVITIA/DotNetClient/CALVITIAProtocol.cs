/*
 * Links the client's request calls to the packet format and the socket. The constructor builds a
 * CALVITIATransporter with ProcessMessage as its handler and adds onDisconnect to the
 * transporter's disconnect delegate, so the client learns of a dropped link. Each Req method fills
 * a request struct, marshals it behind an empty 56-byte head and hands it to _client.request.
 * LetsSend prepends the header and passes the packet to the transporter. Incoming packets flow the
 * other way, from the transporter through ProcessMessage to _client.ProcessMessage. Once close
 * runs, LetsSend drops every packet.
 */
using System;
using System.Net.Sockets;

namespace CALVITIA.DotNetClient
{
	public class CALVITIAProtocol
	{
		private CALVITIAProtocolState _state;
		private CALVITIATransporter _transporter;
		private CALVITIAClient _client;

		public CALVITIAProtocol(CALVITIAClient client, Socket socket)
		{
			_client = client;
			_transporter = new CALVITIATransporter(client, socket, ProcessMessage);
			_transporter.onDisconnect += onDisconnect;
			_state = CALVITIAProtocolState.working;
		}

		#region Protocol Methods

		internal void ReqConnect(CALVITIAPackageType packageType, uint chNo, Action<byte[]> callback)
		{
			// Every call restarts the receive loop with a new StateObject before the connect
			// request is issued.
			_transporter.StartReceive();

			byte[] body = null;

			switch (packageType)
			{
				case CALVITIAPackageType.Connect_SwitchServer:
					Req_ConnectSwitchServer req_ConnectSwitchServer = new Req_ConnectSwitchServer();
					// Without a PlayerData instance, a fixed id is used here and the name "guest"
					// below. Otherwise privateID must parse as a UInt64, or Parse throws.
					req_ConnectSwitchServer.ullGameID = CALVITIAUtil.EncodeEndian(UInt64.Parse(PlayerData.Instance == null ? "200075628" : PlayerData.Instance.privateID));
					req_ConnectSwitchServer.ucMarket = 0x00; // MARKET_TYPE
					body = CALVITIAPackageProtocol.MakeBodyWithEmptyHead(req_ConnectSwitchServer);
					break;

				case CALVITIAPackageType.Connect_ChatServer:
					var req_UpdateChatChannel = new Req_ConnectChatServer();
					req_UpdateChatChannel.ullGameID = CALVITIAUtil.EncodeEndian(UInt64.Parse(PlayerData.Instance == null ? "200075628" : PlayerData.Instance.privateID));
					req_UpdateChatChannel.szCharName = CALVITIAUtil.EncodeEndianToBytes(PlayerData.Instance == null ? "guest" : PlayerData.Instance.myName, 48);
					req_UpdateChatChannel.uiChlNo = CALVITIAUtil.EncodeEndian(chNo);
					body = CALVITIAPackageProtocol.MakeBodyWithEmptyHead(req_UpdateChatChannel);
					break;
				default:
					break;
			}

			// With no callback, the request is sent without a reply handler. Otherwise the reply
			// bytes are forwarded to the callback unchanged.
			if (callback == null)
				_client.request(packageType, body);
			else
				_client.request(packageType, body, (bytes) =>
				{
					callback(bytes);
				});
		}

		internal void ReqSendChat(uint chNo, string str)
		{
			var req_Chat = new Req_Chat();
			// Unlike ReqConnect, this method has no fallback, so PlayerData.Instance must exist.
			// The message is sized to 128 bytes and the name to 48.
			req_Chat.ullGameID = CALVITIAUtil.EncodeEndian(UInt64.Parse(PlayerData.Instance.privateID));
			req_Chat.szMsg = CALVITIAUtil.EncodeEndianToBytes(str, 128);
			req_Chat.szCharName = CALVITIAUtil.EncodeEndianToBytes(PlayerData.Instance.myName, 48);
			req_Chat.tSendTime = 0;
			req_Chat.uiChlNo = CALVITIAUtil.EncodeEndian(chNo);


			byte[] body = CALVITIAPackageProtocol.MakeBodyWithEmptyHead(req_Chat);
			_client.request(CALVITIAPackageType.ChatMessage, body);
		}

		/// <summary>
		/// Changing channel takes two round trips: the channel number in the reply, read from
		/// offset 56, drives a chat-server connect that has no callback.
		/// </summary>
		internal void ReqChangeChatChnl(uint chNo)
		{
			var req_UpdateChatChannel = new Req_ChngChatChnl();
			req_UpdateChatChannel.ullGameID = CALVITIAUtil.EncodeEndian(UInt64.Parse(PlayerData.Instance.privateID));
			req_UpdateChatChannel.szCharName = CALVITIAUtil.EncodeEndianToBytes(PlayerData.Instance.myName, 48);
			req_UpdateChatChannel.uiChlNo = CALVITIAUtil.EncodeEndian(chNo);

			byte[] body2 = CALVITIAPackageProtocol.MakeBodyWithEmptyHead(req_UpdateChatChannel);
			_client.request(CALVITIAPackageType.Update_ChatChannel, body2, (bytes) =>
			{
				var res_UpdateChatChannel = CALVITIAEndianChanger.ByteTo_Res_ChngChatChnl(bytes, 56);

				this.ReqConnect(CALVITIAPackageType.Connect_ChatServer, res_UpdateChatChannel.uiChlNo, null);
			});
		}
		
		internal void ReqChatNotice_Server(uint chNo, string str, uint type, System.Action<byte[]> callback)
		{
			var chat_Notice = new Req_ChatNotice();
			chat_Notice.ullGameID = CALVITIAUtil.EncodeEndian(UInt64.Parse(PlayerData.Instance == null ? "200075627" : PlayerData.Instance.privateID));
			// Notices allow 512 bytes of text, four times the size of a chat message.
			chat_Notice.szMsg = CALVITIAUtil.EncodeEndianToBytes(str, 512);
			chat_Notice.szCharName = CALVITIAUtil.EncodeEndianToBytes(PlayerData.Instance == null ? "guest" : PlayerData.Instance.myName, 48);
			chat_Notice.tSendTime = 0;
			chat_Notice.uiChlNo = CALVITIAUtil.EncodeEndian(chNo);
			chat_Notice.uiType = CALVITIAUtil.EncodeEndian(type);
			
			byte[] body = CALVITIAPackageProtocol.MakeBodyWithEmptyHead(chat_Notice);
			_client.request(CALVITIAPackageType.ChatMessage_Notice, body, (bytes) => 
			{
                callback(bytes);
			});
		}

        internal void ReqNotice_GetItem(uint itemId, byte fromType, byte itemType, byte[] extraData, Action<byte[]> callback)
        {
			var req_Notice = new Req_GetNotice();
			req_Notice.ullGameID = CALVITIAUtil.EncodeEndian(UInt64.Parse(PlayerData.Instance.privateID));
			req_Notice.szCharName = CALVITIAUtil.EncodeEndianToBytes(PlayerData.Instance.myName,48);
			req_Notice.uiItem_Idx = CALVITIAUtil.EncodeEndian(itemId);
			req_Notice.fromType = fromType;
            req_Notice.itemType = itemType;

            if (extraData != null)
            {
                // extraData is copied into a new 10-byte array, keeping only its first 10 bytes. A
                // shorter array leaves the remaining bytes zero, and null leaves ucExtra at its
                // default.
                req_Notice.ucExtra = new byte[10];
                for (int i = 0, len = extraData.Length > 10 ? 10 : extraData.Length; i < len; i++)
                {
                    req_Notice.ucExtra[i] = extraData[i];
                }
            }

            byte[] body = CALVITIAPackageProtocol.MakeBodyWithEmptyHead(req_Notice);
			_client.request(CALVITIAPackageType.Notice_Get, body, (bytes) => 
			{
				callback(bytes);
			});
		}

		#endregion

		/// <summary>
		/// Always builds the header as a request (isReq true). Once close has run, the packet is
		/// dropped without any error.
		/// </summary>
		internal void LetsSend(CALVITIAPackageType type, byte[] body)
		{
			if (_state == CALVITIAProtocolState.closed) return;

			byte[] pkt = CALVITIAPackageProtocol.AddHeader(type, true, body);
			_transporter.LetsSend(pkt);
		}

		/// <summary>
		/// The transporter calls this for each complete packet. package.body is the whole packet,
		/// head included.
		/// </summary>
		internal void ProcessMessage(byte[] bytes)
		{
			CALVITIAPackage package = CALVITIAPackageProtocol.DecodeToPackage(bytes);
			_client.ProcessMessage(package.type, package.body);
		}

		void onDisconnect()
		{
			UnityEngine.Debug.Log("Protocol disconnect");
			_client.RecvDisconnect();
		}

		/// <summary>
		/// Calls the transporter's OnDisconnect directly rather than its onDisconnect delegate, so
		/// this path does not reach _client.RecvDisconnect.
		/// </summary>
		internal void close()
		{
			UnityEngine.Debug.Log("Protocol Closed!!");
			_transporter.OnDisconnect();
			_state = CALVITIAProtocolState.closed;
		}
	}
}
