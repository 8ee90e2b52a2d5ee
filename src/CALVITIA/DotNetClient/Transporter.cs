/*
 * Reads length-framed packets from a socket and sends raw bytes to it. StartReceive begins a loop:
 * each completed receive fills a 1024-byte buffer, ProcessBytes consumes it, and only then is the
 * next receive issued. Parsing is a two-state machine. ReadHead gathers the 56-byte head across
 * reads and takes the total length from bytes 24 and 25. ReadBody then fills a buffer of that
 * length and hands it to the message processor. Socket errors, a zero-byte read or a length below
 * 56 all run onDisconnect, which marks the transporter closed.
 */
using System;
using System.Net.Sockets;

namespace CALVITIA.DotNetClient
{
	internal class StateObject
	{
		public const int BufferSize = 1024;
		internal byte[] buffer = new byte[BufferSize];

		public StateObject()
		{
			buffer = new byte[BufferSize];
		}
	}

	public class CALVITIATransporter
	{
		public const int HeadLength = 56;

		private CALVITIAClient _client;
		private Socket _socket;
		private Action<byte[]> _messageProcesser;
        private byte[] _headBuffer = new byte[HeadLength];
        private byte[] _pkgLengthBuffer;
        private StateObject stateObject;

        private CALVITIATransportState _transportState;
        private byte[] _allBuffer;
        /// <summary>
        /// Counts the bytes of the current packet gathered so far, head included. It is reset to 0
        /// after each full packet.
        /// </summary>
        private Int32 _bufferOffset;
        private UInt16 _pkgLength;
        /// <summary>
        /// Delegate run on every disconnect. The constructor adds OnDisconnect, and
        /// CALVITIAProtocol adds its own handler.
        /// </summary>
        internal Action onDisconnect;

        public static event Action<string> OnSocketClosedEvent;

        #region Public functions

        public CALVITIATransporter(CALVITIAClient client, Socket socket, Action<byte[]> processer)
		{
			_client = client;
			_socket = socket;
			_messageProcesser = processer;

			_transportState = CALVITIATransportState.readHead;
			onDisconnect += OnDisconnect;
			_pkgLengthBuffer = new byte[2];
		}

		public void StartReceive()
		{
			stateObject = new StateObject();
			LetsReceive();
		}

		/// <summary>
		/// Errors from BeginSend only raise OnSocketClosedEvent. Unlike errors in sendCallback,
		/// they do not run onDisconnect.
		/// </summary>
		public void LetsSend(byte[] buffer)
		{
            try
            {
                if (_transportState != CALVITIATransportState.closed)
                    _socket.BeginSend(buffer, 0, buffer.Length, 0, new AsyncCallback(this.sendCallback), _socket);
            }
            catch (Exception e)
            {
                if (OnSocketClosedEvent != null)
                {
                    OnSocketClosedEvent(e.Message);
                }
            }
		}
		
		private void sendCallback(IAsyncResult asyncSend)
		{
			if (_transportState == CALVITIATransportState.closed) return;

			try
			{
				_socket.EndSend(asyncSend);
			}
			catch (Exception e)
			{
				if (OnSocketClosedEvent != null)
				{
					OnSocketClosedEvent(e.Message);
				}

				if (onDisconnect != null)
					onDisconnect();
			}
		}

		public void LetsReceive()
		{
			_socket.BeginReceive(stateObject.buffer, 0, stateObject.buffer.Length, 0, new AsyncCallback(this.SuccessReceive), stateObject);
		}

		private void SuccessReceive(IAsyncResult asyncReceivee)
		{
			try
			{
                if (_transportState == CALVITIATransportState.closed) return;

				var so = (StateObject)asyncReceivee.AsyncState;
				var _bufLen = _socket.EndReceive(asyncReceivee);

				if (_bufLen <= 0)
				{
					if (onDisconnect != null)
						onDisconnect();
					return;
				}

                UnityEngine.Debug.Log("SuccessReceive! Len = " + _bufLen);
				ProcessBytes(so.buffer, 0, _bufLen);

                // Re-arms the receive only after parsing, and only if neither the parse nor a
                // handler has closed the transport.
                if (_transportState != CALVITIATransportState.closed)
                    LetsReceive();
            }
			catch (Exception e)
			{
				UnityEngine.Debug.Log("Error = " + e);

				if (OnSocketClosedEvent != null)
				{
					OnSocketClosedEvent(e.Message);
				}

				if (onDisconnect != null)
					onDisconnect();
			}
		}

        #endregion


        #region Private/Protected functions

        internal void ProcessBytes(byte[] buffer, int offset, int bufLen)
        {
            if (_transportState == CALVITIATransportState.readHead)
            {
                ReadHead(buffer, offset, bufLen);
            }
            else if (_transportState == CALVITIATransportState.readBody)
            {
                ReadBody(buffer, offset, bufLen);
            }
        }

        private bool ReadHead(byte[] buffer, int offset, int bufLen)
        {
            int unprocessed = bufLen - offset;
            int need = HeadLength - _bufferOffset;

            // Example: a head that arrives as 20 bytes and then 100 bytes. The first call stores
            // 20 (_bufferOffset 20). The next call needs 36, completes the head, leaves
            // _bufferOffset at 56 and passes the remaining 64 bytes on to ReadBody.
            if (unprocessed >= need)
            {
                Buffer.BlockCopy(buffer, offset, _headBuffer, _bufferOffset, need);
                _pkgLengthBuffer[0] = _headBuffer[24];
                _pkgLengthBuffer[1] = _headBuffer[25];
                // The length is read with BitConverter in machine order, with no byte-order
                // conversion.
                _pkgLength = BitConverter.ToUInt16(_pkgLengthBuffer, 0);
                // A total shorter than the head cannot frame a packet, so the connection is
                // closed.
                if (_pkgLength < HeadLength)
                {
                    if (onDisconnect != null)
                        onDisconnect();
                    return false;
                }
                // A new array for every packet means the one handed to the processor is never
                // overwritten by later data.
                _allBuffer = new byte[_pkgLength];
                Buffer.BlockCopy(_headBuffer, 0, _allBuffer, 0, HeadLength);

                offset += need;
                _bufferOffset += need;
                _transportState = CALVITIATransportState.readBody;
                if (offset < bufLen) ProcessBytes(buffer, offset, bufLen);

                return true;
            }
            else
            {
                Buffer.BlockCopy(buffer, offset, _headBuffer, _bufferOffset, unprocessed);
                _bufferOffset += unprocessed;
            }

            return false;
        }

        private void ReadBody(byte[] buffer, int offset, int bufLen)
        {
            // Example: a total of 60 with _bufferOffset at 56 needs 4 more bytes. If the read
            // holds them, they complete the packet, and any bytes after them start the next head.
            int need = _pkgLength - _bufferOffset;

            if (offset + need <= bufLen)
            {
                Buffer.BlockCopy(buffer, offset, _allBuffer, _bufferOffset, need);
                offset += need;

                _messageProcesser(_allBuffer);

                _bufferOffset = 0;
                _pkgLength = 0;
                if (_transportState != CALVITIATransportState.closed) _transportState = CALVITIATransportState.readHead;
                if (offset < bufLen) ProcessBytes(buffer, offset, bufLen);
            }
            else
            {
                Buffer.BlockCopy(buffer, offset, _allBuffer, _bufferOffset, bufLen - offset);
                _bufferOffset += (bufLen - offset);
                _transportState = CALVITIATransportState.readBody;
            }
        }

		/// <summary>
		/// The state is set to closed first, so callbacks still pending return early. The socket is
		/// closed only if it still reports Connected.
		/// </summary>
		public void OnDisconnect()
		{
			UnityEngine.Debug.Log("Transport disconnect");
			_transportState = CALVITIATransportState.closed;
			
			if (_socket != null && _socket.Connected == true)
				_socket.Close();
		}

		#endregion
	}
}
