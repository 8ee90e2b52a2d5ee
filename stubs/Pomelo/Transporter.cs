// Stand-in for the Pomelo .NET client's transport (Transporter): reads the socket with
// BeginReceive into a StateObject buffer, cuts the stream into packages (four-byte header: type
// and three-byte big-endian body length, see PackageProtocol) and hands each whole package to
// the processor. Used by the client and by the chat server stand-in.
using System;
using System.Net.Sockets;

namespace Pomelo.DotNetClient
{
	public class Transporter
	{
		readonly Socket _socket;
		readonly Action<byte[]> _processer;
		readonly StateObject _stateObject = new StateObject(new byte[StateObject.BufferSize]);
		readonly byte[] _headBuffer = new byte[PackageProtocol.HEADER_LENGTH];
		readonly object _sendLock = new object();
		TransportState _transportState = TransportState.readHead;
		byte[] _package;
		int _offset;

		internal Action onDisconnect;
		internal DateTime lastReceiveTime = DateTime.UtcNow;

		public Transporter(Socket socket, Action<byte[]> processer)
		{
			_socket = socket;
			_processer = processer;
		}

		public void start()
		{
			receive();
		}

		/// <summary>
		/// Sends synchronously under a lock in this stub, blocking the caller, where the Pomelo
		/// client sends with BeginSend and returns at once.
		/// </summary>
		public void send(byte[] buffer)
		{
			if (_transportState == TransportState.closed)
				return;
			try
			{
				lock (_sendLock)
					_socket.Send(buffer);
			}
			catch (Exception)
			{
				disconnected();
			}
		}

		void receive()
		{
			try
			{
				_socket.BeginReceive(_stateObject.buffer, 0, _stateObject.buffer.Length, SocketFlags.None, endReceive, _stateObject);
			}
			catch (Exception)
			{
				disconnected();
			}
		}

		void endReceive(IAsyncResult result)
		{
			if (_transportState == TransportState.closed)
				return;
			int length;
			try
			{
				length = _socket.EndReceive(result);
			}
			catch (Exception)
			{
				disconnected();
				return;
			}
			if (length <= 0)
			{
				disconnected();
				return;
			}
			lastReceiveTime = DateTime.UtcNow;
			processBytes(((StateObject)result.AsyncState).buffer, length);
			if (_transportState != TransportState.closed)
				receive();
		}

		internal void processBytes(byte[] bytes, int limit)
		{
			int index = 0;
			while (index < limit && _transportState != TransportState.closed)
			{
				if (_transportState == TransportState.readHead)
				{
					int n = Math.Min(PackageProtocol.HEADER_LENGTH - _offset, limit - index);
					Buffer.BlockCopy(bytes, index, _headBuffer, _offset, n);
					index += n;
					_offset += n;
					if (_offset < PackageProtocol.HEADER_LENGTH)
						break;
					int bodyLength = (_headBuffer[1] << 16) | (_headBuffer[2] << 8) | _headBuffer[3];
					_package = new byte[PackageProtocol.HEADER_LENGTH + bodyLength];
					Buffer.BlockCopy(_headBuffer, 0, _package, 0, PackageProtocol.HEADER_LENGTH);
					_transportState = TransportState.readBody;
				}
				else
				{
					int n = Math.Min(_package.Length - _offset, limit - index);
					Buffer.BlockCopy(bytes, index, _package, _offset, n);
					index += n;
					_offset += n;
				}
				if (_transportState == TransportState.readBody && _offset == _package.Length)
				{
					_transportState = TransportState.readHead;
					_offset = 0;
					_processer(_package);
				}
			}
		}

		void disconnected()
		{
			if (_transportState == TransportState.closed)
				return;
			if (onDisconnect != null)
				onDisconnect();
			close();
		}

		public void close()
		{
			if (_transportState == TransportState.closed)
				return;
			_transportState = TransportState.closed;
			try
			{
				_socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			_socket.Close();
		}
	}
}
