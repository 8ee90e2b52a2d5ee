// Stand-in for the Pomelo .NET client's self-checks (Pomelo.Protobuf.Test CodecTest, ProtobufTest,
// TransportTest) that src/Pomelo/DotNetClient/Test/Test.cs runs: each round-trips data through the
// stand-in's varint codec, message codec or package framing and logs whether it came back equal.
using Pomelo.DotNetClient;
using Prime31;
using UnityEngine;

namespace Pomelo.Protobuf.Test
{
	public class CodecTest
	{
		public static void Run()
		{
			bool ok = true;
			foreach (uint n in new uint[] { 0, 1, 127, 128, 300, 16384, uint.MaxValue })
				ok &= Decoder.decodeUInt32(Encoder.encodeUInt32(n)) == n;
			Debug.Log("CodecTest " + (ok ? "passed" : "failed"));
		}
	}

	public class ProtobufTest
	{
		public static void Run()
		{
			var data = new JsonObject { { "rid", 1 }, { "content", "0|1|2|hello" } };
			Message msg = MessageProtocol.decode(MessageProtocol.encode(new Message(MessageType.MSG_REQUEST, 300, "chat.chatHandler.send", data)));
			bool ok = msg.type == MessageType.MSG_REQUEST && msg.id == 300 && msg.route == "chat.chatHandler.send"
				&& Json.encode(msg.data) == Json.encode(data);
			Debug.Log("ProtobufTest " + (ok ? "passed" : "failed"));
		}
	}

	public class TransportTest
	{
		public static void Run()
		{
			var received = new System.Collections.Generic.List<Package>();
			var transporter = new Transporter(null, bytes => received.Add(PackageProtocol.decode(bytes)));
			byte[] first = PackageProtocol.encode(PackageType.PKG_DATA, new byte[300]);
			byte[] second = PackageProtocol.encode(PackageType.PKG_HEARTBEAT);
			// Fed one byte at a time, as a slow socket could deliver them.
			foreach (byte[] pkg in new[] { first, second })
				foreach (byte b in pkg)
					transporter.processBytes(new[] { b }, 1);
			bool ok = received.Count == 2 && received[0].type == PackageType.PKG_DATA && received[0].length == 300
				&& received[1].type == PackageType.PKG_HEARTBEAT && received[1].length == 0;
			Debug.Log("TransportTest " + (ok ? "passed" : "failed"));
		}
	}
}
