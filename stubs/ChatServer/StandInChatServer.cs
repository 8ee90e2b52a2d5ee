// Stand-in for the game's chat server (a Pomelo server with gate, connector and chat handlers),
// in-process on 127.0.0.1, speaking the Pomelo wire format of src/Pomelo and stubs/Pomelo.
// Routes: gate.gateHandler.queryEntry {uid} -> {code:200, host, port of the connector};
// connector.entryHandler.enter {username, rid} puts the session in room rid and answers
// {users:[names in the room]}, then pushes onAdd {user} to the others (the client decides
// whether the room is too full); chat.chatHandler.send {content, from, target} answers
// {msg, from, target} to the sender and pushes it as onChat to the room's other members (target
// "*" or none), or to the member named by target; a closed session pushes onLeave {user}.
// Usage: var s = new ChatServer.StandInChatServer(gatePort, connectorPort); s.Start(); ... s.Stop();
// a port of 0 takes a free port, read back from GatePort/ConnectorPort after Start.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Prime31;
using Pomelo.DotNetClient;

namespace ChatServer
{
	public class StandInChatServer
	{
		const int HEARTBEAT_SECONDS = 3;
		const string HOST = "127.0.0.1";

		class Session
		{
			public Transporter transporter;
			public string name;
			public int rid = -1;
		}

		readonly TcpListener _gate;
		readonly TcpListener _connector;
		readonly List<Session> _sessions = new List<Session>();

		public StandInChatServer(int gatePort, int connectorPort)
		{
			_gate = new TcpListener(IPAddress.Loopback, gatePort);
			_connector = new TcpListener(IPAddress.Loopback, connectorPort);
		}

		public int GatePort { get { return ((IPEndPoint)_gate.LocalEndpoint).Port; } }
		public int ConnectorPort { get { return ((IPEndPoint)_connector.LocalEndpoint).Port; } }

		public void Start()
		{
			_gate.Start();
			_connector.Start();
			accept(_gate);
			accept(_connector);
		}

		public void Stop()
		{
			_gate.Stop();
			_connector.Stop();
			Session[] sessions;
			lock (_sessions)
			{
				sessions = _sessions.ToArray();
				_sessions.Clear();
			}
			foreach (var session in sessions)
				session.transporter.close();
		}

		void accept(TcpListener listener)
		{
			listener.BeginAcceptSocket(result =>
			{
				Socket socket;
				try
				{
					socket = listener.EndAcceptSocket(result);
				}
				catch (Exception)
				{
					return; // stopped
				}
				var session = new Session();
				session.transporter = new Transporter(socket, bytes => process(session, bytes));
				session.transporter.onDisconnect = () => leave(session);
				lock (_sessions)
					_sessions.Add(session);
				session.transporter.start();
				accept(listener);
			}, null);
		}

		void process(Session session, byte[] bytes)
		{
			Package pkg = PackageProtocol.decode(bytes);
			switch (pkg.type)
			{
				case PackageType.PKG_HANDSHAKE:
					var reply = new JsonObject { { "code", 200 }, { "sys", new JsonObject { { "heartbeat", HEARTBEAT_SECONDS } } } };
					session.transporter.send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes(Json.encode(reply))));
					break;
				case PackageType.PKG_HEARTBEAT:
					session.transporter.send(PackageProtocol.encode(PackageType.PKG_HEARTBEAT));
					break;
				case PackageType.PKG_DATA:
					Message msg = MessageProtocol.decode(pkg.body);
					if (msg.type != MessageType.MSG_REQUEST)
						break;
					try
					{
						handle(session, msg);
					}
					catch (Exception)
					{
						respond(session, msg, new JsonObject { { "code", 500 } });
					}
					break;
			}
		}

		void handle(Session session, Message msg)
		{
			JsonObject body = msg.data;
			object value;
			switch (msg.route)
			{
				case "gate.gateHandler.queryEntry":
					if (body.TryGetValue("uid", out value) && value != null)
						respond(session, msg, new JsonObject { { "code", 200 }, { "host", HOST }, { "port", ConnectorPort } });
					else
						respond(session, msg, new JsonObject { { "code", 500 } });
					break;
				case "connector.entryHandler.enter":
					var users = new JsonArray();
					lock (_sessions)
					{
						session.name = Convert.ToString(body["username"]);
						session.rid = Convert.ToInt32(body["rid"]);
						foreach (var s in _sessions)
							if (s.rid == session.rid)
								users.Add(s.name);
					}
					// The newcomer gets its answer before the others learn of it, so its handlers
					// are registered before their replies arrive.
					respond(session, msg, new JsonObject { { "users", users } });
					push(session, null, "onAdd", new JsonObject { { "user", session.name } });
					break;
				case "chat.chatHandler.send":
					string target = body.TryGetValue("target", out value) && value != null ? value.ToString() : "*";
					var chat = new JsonObject { { "msg", body["content"] }, { "from", body["from"] }, { "target", target } };
					respond(session, msg, chat);
					push(session, target == "*" ? null : target, "onChat", chat);
					break;
				default:
					respond(session, msg, new JsonObject { { "code", 500 } });
					break;
			}
		}

		static void respond(Session session, Message request, JsonObject data)
		{
			send(session, new Message(MessageType.MSG_RESPONSE, request.id, null, data));
		}

		// Pushes to the other members of the sender's room, or only to those named target.
		void push(Session from, string target, string route, JsonObject data)
		{
			var receivers = new List<Session>();
			lock (_sessions)
			{
				if (from.rid < 0)
					return;
				foreach (var s in _sessions)
					if (s != from && s.rid == from.rid && (target == null || s.name == target))
						receivers.Add(s);
			}
			var message = new Message(MessageType.MSG_PUSH, 0, route, data);
			foreach (var s in receivers)
				send(s, message);
		}

		static void send(Session session, Message msg)
		{
			session.transporter.send(PackageProtocol.encode(PackageType.PKG_DATA, MessageProtocol.encode(msg)));
		}

		void leave(Session session)
		{
			lock (_sessions)
			{
				if (!_sessions.Remove(session))
					return;
			}
			push(session, null, "onLeave", new JsonObject { { "user", session.name } });
		}
	}
}
