using System;
using System.Runtime.InteropServices;

namespace CALVITIA.DotNetClient
{
	/// <summary>
	/// CALVITIA 패킷 타입
	/// </summary>
	public enum CALVITIAPackageType
	{
		/// <summary>
		/// Each id is set by its explicit number, not its position, so members can be reordered but
		/// a changed number becomes a different id.
		/// </summary>
		None										= 0,
		HeartBeat									= 9,
		KICK										= 16,
		Connect_SwitchServer						= 17,
		Connect_ChatServer							= 18,
		Update_ChatChannel							= 19,
		ChatMessage									= 20,
		ChatMessage_Notice							= 21,
		ChatMessage_Private							= 35,
		Notice_Get									= 37,
	};

	/// <summary>
	/// CALVITIA 네트워크 연결 상태
	/// </summary>
	public enum CALVITIAProtocolState
	{
		working = 0,
		closed  = 1,
	}

	/// <summary>
	/// CALVITIA 네트워크 전송 상태
	/// </summary>
	public enum CALVITIATransportState
	{
		readHead  = 1,
		readBody  = 2,
		closed    = 3,
	}

	//// CALVITIA 패킷 헤더

	/// <summary>
	/// CALVITIA 패킷 1차 헤더
	/// </summary>
	public struct Pkt1stHdr
	{
		/// <summary>
		/// Every field sits on its natural alignment, so there is no padding: 8+8+8+2+1+1+2+1+1 =
		/// 32 bytes.
		/// </summary>
		public Int64	llMagicNumber;					// 매직넘버					0x0707070707070707
		public Int64	tCurTime;						// sender time				sec단위로 time()을 호출한 결과
		public Int64	llSessID;						// 세션ID
		/// <summary>
		/// UInt16 caps the second header plus body at 65535 bytes, which leaves at most 65535 - 24
		/// = 65511 bytes for the body.
		/// </summary>
		public UInt16	usTotLen;						// 패킷길이 2차헤더 +body
		public byte     ucEncFlag;						// PktHeader::encrypted_t	0:noenc, 1:enc
		public byte     ucEncType;						// PktHeader::cryptType_t	0:none, 1:aes, 2:xor
		/// <summary>
		/// UInt16 caps the stored value at 65535, so the highest version it can carry is 655.35.
		/// </summary>
		public UInt16	usPktVer;						// bodyVersion단위:1/100	2.2->220 (*100)
		public byte     ucHashVal;
		public byte     ucSystemNo;						// 빌링시스템(WGS, DBGS등) : 사용 중지
	};

	/// <summary>
	/// CALVITIA 패킷 2차 헤더
	/// </summary>
	public struct Pkt2ndHdr
	{
		/// <summary>
		/// Every field sits on its natural alignment: 2+2+2+2+4+4+4+2+2 = 24 bytes with no padding.
		/// </summary>
		public UInt16	usSvcID;						// 서비스ID					Packet Class
		public UInt16	usMsgID;						// 메시지ID					Packet Type
		public UInt16	usSerial;						// 시리얼번호
		public UInt16	usResult;						// 결과코드					ErrorNo
		public UInt32	uiCRC;							// 바디부분에 대한 CRC
		public UInt32	uiClientIPAddr;					// Client의 IP Address
		public UInt32	uiServerIPAddr;					// 중계서버의 IP Address
		public UInt16	usClientPort;					// Client의 접속Port
		public UInt16	usServerPort;					// 중계서버의 접속Port
	};

	/// <summary>
	/// CALVITIA 패킷 헤더 (1차 헤더, 2차 헤더)
	/// </summary>
	public struct PktHeader
	{
		/// <summary>
		/// The first header comes before the second, for 32 + 24 = 56 bytes in total.
		/// </summary>
		public Pkt1stHdr st1stPH;
		public Pkt2ndHdr st2ndPH;
	};

	//// REQ/RES 구조체

	/// <summary>
	/// [REQ] 스위치 서버 접속 요청
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Req_ConnectSwitchServer
	{
		/// <summary>
		/// Pack = 1 removes all padding, so the layout is exactly 8 + 1 + 7 = 16 bytes.
		/// </summary>
		public UInt64  ullGameID;								// 게임ID(고유번호)
		public byte    ucMarket;								// 스토어ID(구글, 아이폰등)
		/// <summary>
		/// Every ByValArray field must be allocated with its SizeConst elements, here 7, before
		/// marshaling; a shorter array makes Marshal.StructureToPtr throw.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public byte[]  ucReserved;
	};

	/// <summary>
	/// [RES] 스위치 서버 접속 응답
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Res_ConnectSwitchServer
	{
		/// <summary>
		/// Packed to 48 bytes: 8 + 24 + 8 + 4 + 4. The IP and port come as fixed byte fields, not
		/// as numbers.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
		public byte[] szServerIP;								// 채팅서버IP
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] szPort;									// 채팅서버Port
		public uint uiChlNo;									// 채팅채널
		public uint ucReserved;
	};

	/// <summary>
	/// [REQ] 채팅서버 접속 요청
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Req_ConnectChatServer
	{
		/// <summary>
		/// Packed to 64 bytes: 8 + 48 + 4 + 4. The encoded name must fit in 48 bytes.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public uint uiChlNo;									// 채팅채널
		public uint uiReserved;
	};

	/// <summary>
	/// [RES] 채팅서버 접속 응답
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Res_ConnectChatServer
	{
		public UInt64 ullGameID;								// 게임ID(고유번호)
		public uint uiChlNo;									// 채팅채널
		public uint ucReserved;
	};

	/// <summary>
	/// [REQ] 채팅채널 변경 요청
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Req_ChngChatChnl
	{
		/// <summary>
		/// Same 64-byte layout as Req_ConnectChatServer.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public uint uiChlNo;									// 채팅채널
		public uint uiReserved;
	};

	/// <summary>
	/// [RES] 채팅채널 변경 응답
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Res_ChngChatChnl
	{
		/// <summary>
		/// Same 48-byte layout as Res_ConnectSwitchServer.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
		public byte[] szServerIP;								// 채팅서버IP
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] szPort;									// 채팅서버Port
		public uint uiChlNo;									// 채팅채널
		public uint ucReserved;
	};


	/// <summary>
	/// [REQ] 채팅 메시지
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Req_Chat
	{
		/// <summary>
		/// Packed to 200 bytes: 8 + 128 + 48 + 8 + 4 + 4. The 128 limit counts encoded bytes, so
		/// multi-byte text fits fewer characters.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szMsg;									// 메시지
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public long tSendTime;									// 보낸시간
		public UInt32 uiChlNo;									// 채팅채널
		public UInt32 uiReserved;
	};

	/// <summary>
	/// [RES] 채팅 메시지
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Res_Chat
	{
		/// <summary>
		/// Same 200-byte layout as Req_Chat.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] szMsg;									// 메시지
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public long tSendTime;									// 보낸시간
		public UInt32 uiChlNo;									// 채팅채널
		public UInt32 uiReserved;
	};

	/// <summary>
	/// [REQ] 채팅 공지 메시지
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Req_ChatNotice
	{
		/// <summary>
		/// Packed to 584 bytes: 8 + 512 + 48 + 8 + 4 + 4.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
		public byte[] szMsg;									// 메시지
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public long tSendTime;									// 보낸시간
		public UInt32 uiChlNo;									// 채팅채널
		public UInt32 uiType;
	};

	/// <summary>
	/// [RES] 채팅 공지 메시지
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Res_ChatNotice
	{
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
		public byte[] szMsg;									// 메시지
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		/// <summary>
		/// Takes the 8 bytes that tSendTime holds in Req_ChatNotice, so both structs stay 584
		/// bytes.
		/// </summary>
		public long continueSec;								// 지속시간 (초)
		public UInt32 uiChlNo;									// 채팅채널
		public UInt32 uiType;									// 타입 (message 테이블 참조)
	};

	/// <summary>
	/// [REQ] 특정 항목에 대한 공지 요청
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Req_GetNotice
	{
		/// <summary>
		/// Packed to 72 bytes: 8 + 48 + 4 + 1 + 1 + 10.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public UInt32 uiItem_Idx;								// 요청하는 인덱스
		public byte fromType;									// 출처 타입 (0:이용권, 1:구매샵, 2:게임내)
		public byte itemType;									// 요청하는 라운지 타입 (0:미지정, 1:할인, 2:뽑기)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public byte[] ucExtra;									// 예비용
	};

	/// <summary>
	/// [RES] 특정 항목에 대한 공지 응답
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Res_GetNotice
	{
		/// <summary>
		/// Same 72-byte layout as Req_GetNotice.
		/// </summary>
		public UInt64 ullGameID;								// 게임ID(고유번호)
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
		public byte[] szCharName;								// 캐릭터 이름
		public UInt32 uiItem_Idx;								// 요청한 인덱스
		public byte fromType;									// 출처 타입
		public byte itemType;									// 라운지 타입
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public byte[] ucExtra;									// 예비용
	};
}
