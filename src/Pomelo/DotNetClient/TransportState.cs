namespace Pomelo.DotNetClient
{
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
