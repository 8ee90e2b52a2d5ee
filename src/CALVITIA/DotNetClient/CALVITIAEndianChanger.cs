/*
 * Turns received bytes into protocol structures. Each method copies a slice of data, starting at
 * startIdx and as long as the target struct's marshaled size, into unmanaged memory. It marshals
 * that memory into the struct, frees it, and then passes each listed field by ref to
 * CALVITIAUtil.DecodeEndian before returning the struct. ByteTo_PktHeader reads the 56-byte head
 * that opens every packet. The other methods read a response body, which callers find at offset 56
 * after that head. data must hold at least startIdx plus the struct size, or Marshal.Copy throws.
 */
using System;
using System.Runtime.InteropServices;

namespace CALVITIA.DotNetClient
{
    public class CALVITIAEndianChanger
    {
        #region Public functions

        /// <summary>
        /// Decodes the packet head at startIdx. Only the fields listed below go through
        /// DecodeEndian. Single-byte fields, such as the encryption flags, hash value and system
        /// number, keep their marshaled value because one byte has no byte order.
        /// </summary>
        public static PktHeader ByteTo_PktHeader(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(PktHeader));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            // PtrToStructure builds a managed value from the unmanaged bytes, which is why the
            // buffer can be freed on the next line.
            object retobj = Marshal.PtrToStructure(buffer, typeof(PktHeader));
            Marshal.FreeHGlobal(buffer);
            PktHeader header = (PktHeader)retobj;

            // The first-part fields (magic number, time, session id, total length and version) are
            // each rewritten in place through ref.
            CALVITIAUtil.DecodeEndian(ref header.st1stPH.llMagicNumber);
            CALVITIAUtil.DecodeEndian(ref header.st1stPH.tCurTime);
            CALVITIAUtil.DecodeEndian(ref header.st1stPH.llSessID);
            CALVITIAUtil.DecodeEndian(ref header.st1stPH.usTotLen);
            CALVITIAUtil.DecodeEndian(ref header.st1stPH.usPktVer);

            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.usSvcID);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.usMsgID);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.usSerial);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.usResult);

            // CRC, addresses and ports are handled the same way, so callers see them as
            // DecodeEndian leaves them, not as they arrived.
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.uiCRC);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.uiClientIPAddr);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.uiServerIPAddr);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.usClientPort);
            CALVITIAUtil.DecodeEndian(ref header.st2ndPH.usServerPort);

            return header;
        }

        /// <summary>
        /// Decodes the switch-server connect response. Besides the game id and channel number, the
        /// server address and port fields also go to DecodeEndian, so the overload for their type
        /// decides how they change.
        /// </summary>
        public static Res_ConnectSwitchServer ByteTo_Res_ConnectSwitchServer(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(Res_ConnectSwitchServer));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            object retobj = Marshal.PtrToStructure(buffer, typeof(Res_ConnectSwitchServer));
            Marshal.FreeHGlobal(buffer);
            Res_ConnectSwitchServer returnValue = (Res_ConnectSwitchServer)retobj;

            CALVITIAUtil.DecodeEndian(ref returnValue.ullGameID);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiChlNo);
            CALVITIAUtil.DecodeEndian(ref returnValue.szServerIP);
            CALVITIAUtil.DecodeEndian(ref returnValue.szPort);

            return returnValue;
        }

        /// <summary>
        /// Only ullGameID and uiChlNo are decoded for the chat-server connect response. Any other
        /// fields keep their marshaled bytes.
        /// </summary>
        public static Res_ConnectChatServer ByteTo_Res_ConnectChatServer(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(Res_ConnectChatServer));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            object retobj = Marshal.PtrToStructure(buffer, typeof(Res_ConnectChatServer));
            Marshal.FreeHGlobal(buffer);
            Res_ConnectChatServer returnValue = (Res_ConnectChatServer)retobj;

            CALVITIAUtil.DecodeEndian(ref returnValue.ullGameID);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiChlNo);

            return returnValue;
        }

        /// <summary>
        /// Decodes the channel-change reply. CALVITIAProtocol.ReqChangeChatChnl calls this at
        /// offset 56 and feeds the decoded uiChlNo into a new chat-server connect request.
        /// </summary>
        public static Res_ChngChatChnl ByteTo_Res_ChngChatChnl(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(Res_ChngChatChnl));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            object retobj = Marshal.PtrToStructure(buffer, typeof(Res_ChngChatChnl));
            Marshal.FreeHGlobal(buffer);
            Res_ChngChatChnl returnValue = (Res_ChngChatChnl)retobj;

            CALVITIAUtil.DecodeEndian(ref returnValue.ullGameID);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiChlNo);
            CALVITIAUtil.DecodeEndian(ref returnValue.szServerIP);
            CALVITIAUtil.DecodeEndian(ref returnValue.szPort);

            return returnValue;
        }

        /// <summary>
        /// Decodes an item notice reply: the game id, character name, item index and extra byte
        /// field all pass through DecodeEndian.
        /// </summary>
        public static Res_GetNotice ByteTo_Res_GetNotice(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(Res_GetNotice));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            object retobj = Marshal.PtrToStructure(buffer, typeof(Res_GetNotice));
            Marshal.FreeHGlobal(buffer);
            Res_GetNotice returnValue = (Res_GetNotice)retobj;

            CALVITIAUtil.DecodeEndian(ref returnValue.ullGameID);
            CALVITIAUtil.DecodeEndian(ref returnValue.szCharName);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiItem_Idx);
            CALVITIAUtil.DecodeEndian(ref returnValue.ucExtra);

            return returnValue;
        }

        /// <summary>
        /// Decodes a chat notice reply: continueSec, uiType and uiChlNo are decoded along with the
        /// id, name and message text.
        /// </summary>
        public static Res_ChatNotice ByteTo_Res_ChatNotice(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(Res_ChatNotice));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            object retobj = Marshal.PtrToStructure(buffer, typeof(Res_ChatNotice));
            Marshal.FreeHGlobal(buffer);
            Res_ChatNotice returnValue = (Res_ChatNotice)retobj;

            CALVITIAUtil.DecodeEndian(ref returnValue.ullGameID);
            CALVITIAUtil.DecodeEndian(ref returnValue.szCharName);
            CALVITIAUtil.DecodeEndian(ref returnValue.continueSec);
            CALVITIAUtil.DecodeEndian(ref returnValue.szMsg);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiType);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiChlNo);

            return returnValue;
        }

        /// <summary>
        /// Decodes an ordinary chat reply, with id, name, message and channel all passed through
        /// DecodeEndian.
        /// </summary>
        public static Res_Chat ByteTo_Res_Chat(byte[] data, int startIdx)
        {
            int typeSize = Marshal.SizeOf(typeof(Res_Chat));
            IntPtr buffer = Marshal.AllocHGlobal(typeSize);
            Marshal.Copy(data, startIdx, buffer, typeSize);
            object retobj = Marshal.PtrToStructure(buffer, typeof(Res_Chat));
            Marshal.FreeHGlobal(buffer);
            Res_Chat returnValue = (Res_Chat)retobj;

            CALVITIAUtil.DecodeEndian(ref returnValue.ullGameID);
            CALVITIAUtil.DecodeEndian(ref returnValue.szCharName);
            CALVITIAUtil.DecodeEndian(ref returnValue.szMsg);
            CALVITIAUtil.DecodeEndian(ref returnValue.uiChlNo);

            return returnValue;
        }


        #endregion
    }
}
