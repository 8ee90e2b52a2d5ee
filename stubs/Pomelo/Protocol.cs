// Stand-in for the Pomelo .NET client's protocol (Protocol, HeartBeatService): sends the handshake
// {"sys":{...},"user":{...}}, answers the server's handshake reply (code 200, sys.heartbeat in
// seconds) with a handshake ack, then sends a heartbeat every interval and drops the connection
// when nothing has arrived for two intervals; data packages go to the message codec, a kick ends
// the connection.
using System;
using System.Net.Sockets;
using System.Text;
using Prime31;

namespace Pomelo.DotNetClient
{
	public class Protocol
	{
		readonly PomeloClient _pc;
		readonly Transporter _transporter;
		ProtocolState _state = ProtocolState.start;
		Action<JsonObject> _handshakeCallback;
		System.Threading.Timer _heartBeatTimer;

		public Protocol(PomeloClient pc, Socket socket)
		{
			_pc = pc;
			_transporter = new Transporter(socket, processMessage);
			_transporter.onDisconnect = pc.disconnect;
		}

		internal void start(JsonObject user, Action<JsonObject> callback)
		{
			_handshakeCallback = callback;
			_state = ProtocolState.handshaking;
			_transporter.start();
			var msg = new JsonObject();
			msg["sys"] = new JsonObject { { "type", "dotnet" } };
			msg["user"] = user ?? new JsonObject();
			_transporter.send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes(Json.encode(msg))));
		}

		internal void send(Message msg)
		{
			if (_state != ProtocolState.working)
				return;
			_transporter.send(PackageProtocol.encode(PackageType.PKG_DATA, MessageProtocol.encode(msg)));
		}

		void processMessage(byte[] bytes)
		{
			Package pkg = PackageProtocol.decode(bytes);
			switch (pkg.type)
			{
				case PackageType.PKG_HANDSHAKE:
					if (_state != ProtocolState.handshaking)
						return;
					var reply = Json.decode(Encoding.UTF8.GetString(pkg.body)) as JsonObject;
					if (reply == null || Convert.ToInt32(reply["code"]) != 200)
					{
						_pc.disconnect();
						return;
					}
					_transporter.send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE_ACK));
					_state = ProtocolState.working;
					object sys;
					// Only sys.heartbeat is read here; Pomelo's client also takes the route
					// dictionary and protobuf schemas from sys to set up its message codec.
					if (reply.TryGetValue("sys", out sys) && sys is JsonObject && ((JsonObject)sys).ContainsKey("heartbeat"))
					{
						int interval = Convert.ToInt32(((JsonObject)sys)["heartbeat"]) * 1000;
						if (interval > 0)
							_heartBeatTimer = new System.Threading.Timer(heartBeat, interval, interval, interval);
					}
					if (_handshakeCallback != null)
						EventManager.invoke(_handshakeCallback, reply);
					break;
				case PackageType.PKG_DATA:
					_pc.processMessage(MessageProtocol.decode(pkg.body));
					break;
				case PackageType.PKG_KICK:
					_pc.disconnect();
					break;
			}
		}

		void heartBeat(object interval)
		{
			if ((DateTime.UtcNow - _transporter.lastReceiveTime).TotalMilliseconds > 2 * (int)interval)
				_pc.disconnect();
			else
				_transporter.send(PackageProtocol.encode(PackageType.PKG_HEARTBEAT));
		}

		internal void close()
		{
			_state = ProtocolState.closed;
			if (_heartBeatTimer != null)
				_heartBeatTimer.Dispose();
			_transporter.close();
		}
	}
}
