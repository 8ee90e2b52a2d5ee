namespace Pomelo.DotNetClient
{
	public enum PackageType{
		None = 0x00,
		PKG_HANDSHAKE = 0x01,
		PKG_HANDSHAKE_ACK = 0x02,
		PKG_HEARTBEAT = 0x03,
		PKG_DATA = 0x04,
		PKG_KICK = 0x05
	};

	public enum MessageType{
		MSG_REQUEST = 0x00,
		MSG_NOTIFY = 0x01,
		MSG_RESPONSE = 0x02,
		MSG_PUSH = 0x03
	};

	public enum TransportState{
		/// <summary>
		/// Same numbers as CALVITIATransportState, but the two are separate types and need a cast to
		/// convert.
		/// </summary>
		readHead  				= 1,
		readBody 				= 2,
		closed					= 3
	}

	public enum ProtocolState{
		start = 1,
		handshaking = 2,
		working = 3,
		closed = 4
	}
}
