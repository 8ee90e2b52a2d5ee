/*
 * Frames a package as a four-byte header plus body: one type byte, then the body length in three
 * big-endian bytes. decode reverses this by reading the type and copying every byte after the
 * header, ignoring the stated length.
 */
using System;

namespace Pomelo.DotNetClient
{
    public class PackageProtocol
    {
        public const int HEADER_LENGTH = 4;

        public PackageProtocol() { }

        /// <summary>
        /// Header-only frame: the type byte with a zero length.
        /// </summary>
        public static byte[] encode(PackageType type)
        {
            return new byte[] { Convert.ToByte(type), 0x00, 0x00, 0x00 };
        }

        public static byte[] encode(PackageType type, byte[] body)
        {
            int length = HEADER_LENGTH;

            if (body != null)
                length += body.Length;

            int bodyLength = length - HEADER_LENGTH;

            byte[] buf = new byte[length];

            int index = 0;
            buf[index++] = Convert.ToByte(type);
            // Only the low 24 bits are written; a 300-byte body gives 0x00, 0x01, 0x2C.
            buf[index++] = Convert.ToByte((bodyLength >> 16) & 0xFF);
            buf[index++] = Convert.ToByte((bodyLength >> 8) & 0xFF);
            buf[index++] = Convert.ToByte(bodyLength & 0xFF);

            // A null body leaves length at HEADER_LENGTH, so this loop never reads body.
            for (; index < length; index++)
                buf[index] = body[index - HEADER_LENGTH];

            return buf;
        }

        public static Package decode(byte[] buf)
        {
            PackageType type = (PackageType)buf[0];

            byte[] body = new byte[buf.Length - HEADER_LENGTH];

            for (int i = 0; i < body.Length; i++)
                body[i] = buf[i + HEADER_LENGTH];

            return new Package(type, body);
        }
    }

}
