/*
 * Round-trips one unsigned integer through the protobuf encoder and decoder and logs it, then runs
 * the codec, protobuf and transport tests in that order.
 */
using System.Net.Sockets;
using System.Text;
using Pomelo;
using Pomelo.DotNetClient;
using Pomelo.Protobuf.Test;
using UnityEngine;
using Prime31;

namespace Pomelo.DotNetClient.Test
{
    public class Test
    {
        public Test() { }

        public static void Main()
        {
            byte[] buf = Pomelo.Protobuf.Encoder.encodeUInt32(112321);
            Debug.Log(Pomelo.Protobuf.Decoder.decodeUInt32(buf));

            CodecTest.Run();
            ProtobufTest.Run();
            TransportTest.Run();
        }
    }
}
