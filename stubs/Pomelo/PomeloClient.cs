// Stand-in for the Pomelo .NET client (Pomelo.DotNetClient.PomeloClient): the members the game
// calls. The constructor opens the TCP connection and reports through ok whether it did (a client
// that did not connect sends nothing, as its protocol never shook hands); connect
// shakes hands; request sends a route with a JSON body and calls back with the response; on
// registers handlers for pushed routes and for "disconnect", which fires once, from disconnect()
// itself or when the connection drops. Callbacks run on the socket's thread.
using System;
using System.Net.Sockets;
using System.Threading;
using Prime31;

namespace Pomelo.DotNetClient
{
	public class PomeloClient
	{
		readonly EventManager _eventManager = new EventManager();
		readonly Protocol _protocol;
		int _reqId;
		int _disconnected;

		public PomeloClient(string host, int port, ref bool ok)
		{
			var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			_protocol = new Protocol(this, socket);
			try
			{
				socket.Connect(host, port);
				ok = true;
			}
			catch (Exception)
			{
				// No host set, an unknown name or a refused port: the caller retries later.
				socket.Dispose();
				ok = false;
			}
		}

		public void connect(JsonObject user, Action<JsonObject> handshakeCallback)
		{
			_protocol.start(user, handshakeCallback);
		}

		public void on(string eventName, Action<JsonObject> action)
		{
			_eventManager.AddOnEvent(eventName, action);
		}

		public void request(string route, JsonObject msg, Action<JsonObject> action)
		{
			uint id = (uint)Interlocked.Increment(ref _reqId);
			_eventManager.AddCallBack(id, action);
			_protocol.send(new Message(MessageType.MSG_REQUEST, id, route, msg));
		}

		internal void processMessage(Message msg)
		{
			if (msg.type == MessageType.MSG_RESPONSE)
				_eventManager.InvokeCallBack(msg.id, msg.data);
			else if (msg.type == MessageType.MSG_PUSH)
				_eventManager.InvokeOnEvent(msg.route, msg.data);
		}

		public void disconnect()
		{
			if (Interlocked.Exchange(ref _disconnected, 1) == 1 || _protocol == null)
				return;
			_protocol.close();
			_eventManager.InvokeOnEvent("disconnect", null);
		}
	}
}
