/*
 * Defines package kinds and a Package holding a type and body bytes, the unit PackageProtocol
 * frames and unframes.
 */
namespace Pomelo.DotNetClient
{
    public enum PackageType
    {
        None = 0x00,
        PKG_HANDSHAKE = 0x01,
        PKG_HANDSHAKE_ACK = 0x02,
        PKG_HEARTBEAT = 0x03,
        PKG_DATA = 0x04,
        PKG_KICK = 0x05,
    }

    public class Package
    {
        public PackageType type;
        public int length;
        public byte[] body;

        public Package(PackageType type, byte[] body)
        {
            this.type = type;
            // Length comes from body, so a null body throws here.
            this.length = body.Length;
            this.body = body;
        }
    }

}
