using System.Net.Sockets;

namespace Pomelo.DotNetClient
{
	internal class StateObject
	{
		// Size of receive buffer.  
		public const int BufferSize = 1024;
		// Receive buffer.  
		internal byte[] buffer = new byte[BufferSize];

		/// <summary>
		/// Keeps the caller's array, not a copy, so the buffer size is whatever the caller passed.
		/// </summary>
		public StateObject(byte[] datas)
		{
			this.buffer =datas;
		}
	}
}
