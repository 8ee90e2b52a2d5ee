/*
 * Builds and parses the packets exchanged with the chat server. Init fills one static PktHeader
 * with fixed values and the client and server addresses. It must run first, because it also
 * allocates the buffer that DecodeToPackage uses. To send, MakeBodyWithEmptyHead marshals a
 * request struct behind 56 zero bytes. AddHeader then stamps length, service id and message id
 * into the shared header and copies it over those 56 bytes. On receipt, DecodeToPackage reads the
 * service id from the head and pairs it with the whole packet.
 */
using System;
using System.Runtime.InteropServices;

namespace CALVITIA.DotNetClient
{
	/// <summary>
	/// Pairs a packet's service type with its bytes. body holds the entire packet, head included,
	/// not just the payload.
	/// </summary>
	public struct CALVITIAPackage
	{
		public CALVITIAPackageType type;
		public byte[] body;

		public CALVITIAPackage(CALVITIAPackageType type, byte[] body)
		{
			this.type = type;
			this.body = body;
		}
	}



	public class CALVITIAPackageProtocol
	{


		/// <summary>
		/// Shared header template. Init sets its fixed fields, and AddHeader overwrites time,
		/// length and ids on every send.
		/// </summary>
		static PktHeader _pktHeader;
		static int _startTimeT;
		static long _startTimeL;



		// Buffer
		static byte[] _pkgTypeBuffer;

		#region Public functions

		public CALVITIAPackageProtocol()
		{
			
		}

		public static void Init(string str_serverIP, UInt16 str_serverPort, string str_clientIP, UInt16 str_clientPort)
		{


			_pkgTypeBuffer = new byte[2];
			_startTimeT = 0;

			System.DateTime posix = new System.DateTime (1970, 1, 1, 0, 0, 0, 0);
			posix = posix.Add (new System.TimeSpan (0, 0, 0));
			posix = posix.AddHours (9);
			// The Unix epoch, moved forward nine hours and converted with ToFileTime, becomes the
			// base timestamp written into headers.
			_startTimeL = ((System.DateTimeOffset)posix).ToFileTime();

			// 1st Packe Header Info 
			_pktHeader.st1stPH.llMagicNumber = CALVITIAUtil.EncodeEndian(0x3812121281282828);
			_pktHeader.st1stPH.tCurTime = CALVITIAUtil.EncodeEndian(_startTimeL);
			_pktHeader.st1stPH.llSessID = 0;
			_pktHeader.st1stPH.usTotLen = 0;
			_pktHeader.st1stPH.ucEncFlag = 0;
			_pktHeader.st1stPH.ucEncType = 0;
			_pktHeader.st1stPH.usPktVer = CALVITIAUtil.EncodeEndian((UInt16)PACKET_VERSION.PACKET_VERSION_VALUE);
			_pktHeader.st1stPH.ucHashVal = 0;
			_pktHeader.st1stPH.ucSystemNo = (byte)0x1;

			// 2nd Packet Header Info
			UInt16 serialNumber = 1;

			UnityEngine.Debug.Log("MyIp = "+str_clientIP);

			System.Net.IPAddress otherIP = System.Net.IPAddress.Parse(str_serverIP);
			// GetAddressBytes gives the octets in wire order. BitConverter reads the first four in
			// machine order, and HostToNetworkOrder reverses them on a little-endian host, so the
			// first octet ends up in the value's high byte.
			var serveripaddr = (UInt32)System.Net.IPAddress.HostToNetworkOrder(BitConverter.ToInt32(otherIP.GetAddressBytes(), 0));
			// On a little-endian host the port's two bytes are swapped, so 0x1F90 becomes 0x901F.
			// unchecked stops the short cast from throwing for ports above 32767.
			var serverport = unchecked((UInt16)System.Net.IPAddress.NetworkToHostOrder((short)str_serverPort));

			System.Net.IPAddress myIP = System.Net.IPAddress.Parse(str_clientIP);
			var clientipaddr = (UInt32)System.Net.IPAddress.HostToNetworkOrder(BitConverter.ToInt32(myIP.GetAddressBytes(), 0));
			var clientport = unchecked((UInt16)System.Net.IPAddress.NetworkToHostOrder((short)str_clientPort));


			// The post-increment stores 1. AddHeader never rewrites usSerial, so every header
			// built from this template keeps that serial.
			_pktHeader.st2ndPH.usSerial = CALVITIAUtil.EncodeEndian(serialNumber++);
			_pktHeader.st2ndPH.usResult = 0;
			_pktHeader.st2ndPH.uiCRC = 0;
			_pktHeader.st2ndPH.uiClientIPAddr = CALVITIAUtil.EncodeEndian(clientipaddr); ;
			_pktHeader.st2ndPH.uiServerIPAddr = CALVITIAUtil.EncodeEndian(serveripaddr); ;
			_pktHeader.st2ndPH.usClientPort = CALVITIAUtil.EncodeEndian(clientport);
			_pktHeader.st2ndPH.usServerPort = CALVITIAUtil.EncodeEndian(serverport);
		}

		public static byte[] StructureToByte_AddEmptyHeader(Object obj)
		{
			int datasize = Marshal.SizeOf(obj);
			byte[] sendData = new byte[datasize + 56];
			IntPtr buffer = Marshal.AllocHGlobal(datasize);
			Marshal.StructureToPtr(obj, buffer, false);
			Marshal.Copy(buffer, sendData, 56, datasize);
			Marshal.FreeHGlobal(buffer);

			return sendData;
		}

		/// <summary>
		/// Generic version of the EndianChanger readers, without the byte-order step. A size of 0
		/// means the marshaled size of type is used.
		/// </summary>
		public static object ByteToStructure(byte[] data, Type type, int startIdx, int size = 0)
		{
			if (size == 0)
				size = Marshal.SizeOf(type);

			IntPtr buffer = Marshal.AllocHGlobal(size);
			Marshal.Copy(data, startIdx, buffer, size);
			object retobj = Marshal.PtrToStructure(buffer, type);
			Marshal.FreeHGlobal(buffer);

			return retobj;
		}

		/// <summary>
		/// Marshals the header and copies exactly 56 bytes over the start of pkt. pkt must already
		/// be at least that long, and the bytes after 56 are left untouched.
		/// </summary>
		public static void MakeHeadAndInsertToPkt(Object obj, ref byte[] pkt)
		{
			int headSize = 56;
			IntPtr buffer = Marshal.AllocHGlobal(headSize);
			Marshal.StructureToPtr(obj, buffer, false);
			Marshal.Copy(buffer, pkt, 0, headSize);
			Marshal.FreeHGlobal(buffer);
		}

		public static byte[] MakeBodyWithEmptyHead(Object obj)
		{
			int bodySize = Marshal.SizeOf(obj);

			IntPtr buffer = Marshal.AllocHGlobal(bodySize);
			Marshal.StructureToPtr(obj, buffer, false);

			// The struct is placed after a 56-byte gap so that AddHeader can write the head into
			// place without reallocating.
			byte[] body = new byte[bodySize + 56];
			Marshal.Copy(buffer, body, 56, bodySize);
			Marshal.FreeHGlobal(buffer);

			return body;
		}

		public static byte[] AddHeader(CALVITIAPackageType packageType, bool isReq, byte[] pkt)
		{
			int now_endianT = _startTimeT;

			// term is the difference of two equal values, so it is 0 and the stamped time equals
			// _startTimeL.
			int term = now_endianT - _startTimeT;
			long now_endianL = _startTimeL + (term * 1000);

			_pktHeader.st1stPH.tCurTime = CALVITIAUtil.EncodeEndian(now_endianL);
			// The total length covers head and body. The UInt16 cast wraps for packets longer than
			// 65535 bytes.
			_pktHeader.st1stPH.usTotLen = CALVITIAUtil.EncodeEndian((UInt16)pkt.Length);
			_pktHeader.st2ndPH.usSvcID = CALVITIAUtil.EncodeEndian((UInt16)packageType);
			_pktHeader.st2ndPH.usMsgID = CALVITIAUtil.EncodeEndian(GetPackageMsgType(packageType, isReq));

			MakeHeadAndInsertToPkt(_pktHeader, ref pkt);

			return pkt;
		}

		public static CALVITIAPackage DecodeToPackage(byte[] bytes)
		{
			PktHeader header = CALVITIAEndianChanger.ByteTo_PktHeader(bytes, 0);
			byte[] pkgTypeBuffer = _pkgTypeBuffer;

			// Bytes 32 and 33 hold the service id that AddHeader wrote. BitConverter reads them in
			// machine order, without DecodeEndian.
			pkgTypeBuffer[0] = bytes[32];
			pkgTypeBuffer[1] = bytes[33];
			CALVITIAPackageType packageType = (CALVITIAPackageType)BitConverter.ToUInt16(pkgTypeBuffer, 0);

			return new CALVITIAPackage(packageType, bytes);
		}


		#endregion

		#region Private/Protected functions

		/// <summary>
		/// Maps a service type to its request or response message id. Update_ChatChannel shares the
		/// chat-connect ids, and all chat kinds share the chat ids. Types without a case, such as
		/// Notice_Get, get uiCONN_SWITCH_REQ.
		/// </summary>
		static UInt16 GetPackageMsgType(CALVITIAPackageType type, bool isReq)
		{
			switch (type)
			{
				case CALVITIAPackageType.Connect_SwitchServer:
					return isReq ? (UInt16)CALVITIAResMessageType.uiCONN_SWITCH_REQ : (UInt16)CALVITIAResMessageType.uiCONN_SWITCH_RES;
				case CALVITIAPackageType.Connect_ChatServer:
					return isReq ? (UInt16)CALVITIAResMessageType.uiCONN_CHAT_REQ : (UInt16)CALVITIAResMessageType.uiCONN_CHAT_RES;
				case CALVITIAPackageType.Update_ChatChannel:
					return isReq ? (UInt16)CALVITIAResMessageType.uiCONN_CHAT_REQ : (UInt16)CALVITIAResMessageType.uiCONN_CHAT_RES;
				case CALVITIAPackageType.ChatMessage:
					return isReq ? (UInt16)CALVITIAResMessageType.uiCHAT_REQ : (UInt16)CALVITIAResMessageType.uiCHAT_RES;
				case CALVITIAPackageType.ChatMessage_Notice:
					return isReq ? (UInt16)CALVITIAResMessageType.uiCHAT_REQ : (UInt16)CALVITIAResMessageType.uiCHAT_RES;
				case CALVITIAPackageType.ChatMessage_Private:
					return isReq ? (UInt16)CALVITIAResMessageType.uiCHAT_REQ : (UInt16)CALVITIAResMessageType.uiCHAT_RES;
			}

			return (UInt16)CALVITIAResMessageType.uiCONN_SWITCH_REQ;
		}

		#endregion
	}
}
