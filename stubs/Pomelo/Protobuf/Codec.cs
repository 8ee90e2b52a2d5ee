// Stand-in for the Pomelo .NET client's protobuf varint codec (Pomelo.Protobuf.Encoder/Decoder):
// an unsigned number as base-128 groups, lowest seven bits first, the high bit set on every byte
// but the last. The message codec writes request ids with it.
namespace Pomelo.Protobuf
{
	public class Encoder
	{
		public static byte[] encodeUInt32(uint n)
		{
			var bytes = new System.Collections.Generic.List<byte>();
			do
			{
				byte b = (byte)(n & 0x7F);
				n >>= 7;
				if (n != 0)
					b |= 0x80;
				bytes.Add(b);
			} while (n != 0);
			return bytes.ToArray();
		}
	}

	public class Decoder
	{
		public static uint decodeUInt32(byte[] bytes)
		{
			uint n = 0;
			for (int i = 0; i < bytes.Length; i++)
			{
				n |= (uint)(bytes[i] & 0x7F) << (7 * i);
				if ((bytes[i] & 0x80) == 0)
					break;
			}
			return n;
		}
	}
}
