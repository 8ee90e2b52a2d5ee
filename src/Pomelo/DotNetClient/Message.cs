/*
 * Defines the Pomelo message kinds and a message record carrying a type, numeric id, route string
 * and JsonObject payload, set by a plain constructor.
 */
using Prime31;
using UnityEngine;

namespace Pomelo.DotNetClient
{
    /// <summary>
    /// Explicit values fix each kind's numeric code.
    /// </summary>
    public enum MessageType
    {
        MSG_REQUEST = 0x00,
        MSG_NOTIFY = 0x01,
        MSG_RESPONSE = 0x02,
        MSG_PUSH = 0x03
    }
    public class Message
    {
        public MessageType type;
        public string route;
        public uint id;
        public JsonObject data;

        public Message(MessageType type, uint id, string route, JsonObject data)
        {
            this.type = type;
            this.id = id;
            this.route = route;
            this.data = data;
        }
    }
}
