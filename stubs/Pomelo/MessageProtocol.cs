// Stand-in for the Pomelo .NET client's message codec (MessageProtocol): the body of a data
// package is a flag byte (message type << 1; no route compression, the stand-in server sends no
// route dictionary), the id as a varint for requests and responses, the route as one length byte
// and UTF-8 text for requests, notifies and pushes, then the data as UTF-8 JSON.
using System;
using System.Collections.Generic;
using System.Text;
using Prime31;

namespace Pomelo.DotNetClient
{
	public class MessageProtocol
	{
		public static byte[] encode(Message msg)
		{
			var buf = new List<byte>();
			buf.Add((byte)((int)msg.type << 1));
			if (msg.type == MessageType.MSG_REQUEST || msg.type == MessageType.MSG_RESPONSE)
				buf.AddRange(Pomelo.Protobuf.Encoder.encodeUInt32(msg.id));
			if (msg.type != MessageType.MSG_RESPONSE)
			{
				byte[] route = Encoding.UTF8.GetBytes(msg.route);
				buf.Add((byte)route.Length);
				buf.AddRange(route);
			}
			buf.AddRange(Encoding.UTF8.GetBytes(Json.encode(msg.data ?? new JsonObject())));
			return buf.ToArray();
		}

		public static Message decode(byte[] bytes)
		{
			MessageType type = (MessageType)((bytes[0] >> 1) & 0x07);
			int offset = 1;
			uint id = 0;
			string route = null;
			if (type == MessageType.MSG_REQUEST || type == MessageType.MSG_RESPONSE)
			{
				int start = offset;
				while ((bytes[offset] & 0x80) != 0)
					offset++;
				offset++;
				id = Pomelo.Protobuf.Decoder.decodeUInt32(bytes[start..offset]);
			}
			if (type != MessageType.MSG_RESPONSE)
			{
				int length = bytes[offset++];
				route = Encoding.UTF8.GetString(bytes, offset, length);
				offset += length;
			}
			var data = Json.decode(Encoding.UTF8.GetString(bytes, offset, bytes.Length - offset)) as JsonObject;
			return new Message(type, id, route, data ?? new JsonObject());
		}
	}
}
