using System;
using System.Net;

namespace CALVITIA.DotNetClient
{    
    /// <summary>
    /// UTF8로 전달되는 사내 메시지 System의 확장함수 모음
    /// </summary>
    public class CALVITIAUtil
    {
        /// <summary>
        /// 데이터를 전송하기 위해 ,Little endian에 알맞은 형태로 변환하는 함수
        /// </summary>
        /// <param name="obj"> short형 변수 </param>
        /// <returns> Endian이 바뀐 형태 </returns>
        public static short EncodeEndian(short obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return obj;

            return IPAddress.NetworkToHostOrder(obj);
        }

        /// <summary>
        /// 데이터를 전송하기 위해, Little endian에 알맞은 형태로 변환하는 함수
        /// </summary>
        /// <param name="obj"> int형 변수 </param>
        /// <returns> Endian이 바뀐 형태 </returns>
        public static int EncodeEndian(int obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return obj;

            return IPAddress.NetworkToHostOrder(obj);
        }

        /// <summary>
        /// 데이터를 전송하기 위해,Little endian에 알맞은 형태로 변환하는 함수
        /// </summary>
        /// <param name="obj"> long 변수</param>
        /// <returns> Endian 변환된 형태</returns>
        public static long EncodeEndian(long obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return obj;

            return IPAddress.NetworkToHostOrder(obj);
        }

        /// <summary>
        /// 데이터를 전송하기 위해, Little endian에 알맞은 형태로 변환하는 함수
        /// </summary>
        /// <param name="obj"> ushort형 변수 </param>
        /// <returns> Endian이 바뀐 형태 </returns>
        public static ushort EncodeEndian(ushort obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return obj;
                        
            var bytes = BitConverter.GetBytes(obj);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

        /// <summary>
        /// 데이터를 전송하기 위해, Little endian에 알맞은 형태로 변환하는 함수
        /// </summary>
        /// <param name="obj"> uint형 변수 </param>
        /// <returns> Endian이 바뀐 형태 </returns>
        public static uint EncodeEndian(uint obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return obj;

            var bytes = BitConverter.GetBytes(obj);
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// 데이터를 전송하기 위해,Little endian에 알맞은 형태로 변환하는 함수
        /// </summary>
        /// <param name="obj"> ulong 변수</param>
        /// <returns> Endian 변환된 형태</returns>
        public static ulong EncodeEndian(ulong obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return obj;

            var bytes = BitConverter.GetBytes(obj);
            Array.Reverse(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }

        /// <summary>
        /// string을 Endian 변환해서 UTF-8 형식으로 바꾸어줌
        /// </summary>
        /// <param name="str">encoding하려는 string</param>
        /// <param name="destLen">사내 프로토콜에서 string char의 한계 개수</param>
        public static byte[] EncodeEndianToBytes(string str, int destLen)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            byte[] ret = new byte[destLen];

            var srcLen = bytes.Length;
            if (BitConverter.IsLittleEndian)
            {
                // The UTF-8 form is cut to destLen when it is longer.
                Array.Copy(bytes, ret, Math.Min(srcLen, destLen));
                return ret;
            } 

			for (int i = 0; i < srcLen; i += 2)
			{
				byte temp = bytes[i];
				bytes[i] = bytes[i + 1];
				bytes[i + 1] = temp;
			}


			Array.Copy(bytes, ret, destLen);
			return ret;
        }
        
        /// <summary>
        ///  데이터를 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        /// <param name="obj"> ushort형 변수 </param>
        public static void DecodeEndian(ref ushort obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return;
            
            var bytes = BitConverter.GetBytes(obj);
            Array.Reverse(bytes);
            obj = BitConverter.ToUInt16(bytes, 0);            
        }
        
        /// <summary>
        ///  데이터를 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        /// <param name="obj"> uint형 변수 </param>
        public static void DecodeEndian(ref uint obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return;

            var bytes = BitConverter.GetBytes(obj);
            Array.Reverse(bytes);
            obj = BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        ///  데이터를 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        /// <param name="obj"> ulong 변수</param>
        public static void DecodeEndian(ref ulong obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return;

            var bytes = BitConverter.GetBytes(obj);
            Array.Reverse(bytes);
            obj = BitConverter.ToUInt64(bytes, 0);
        }

        /// <summary>
        /// 데이터를 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        /// <param name="obj"> short 변수 </param>
        public static void DecodeEndian(ref short obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return;

            obj = IPAddress.HostToNetworkOrder(obj);
        }

        /// <summary>
        /// 데이터를 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        /// <param name="obj"> int 변수</param>
        public static void DecodeEndian(ref int obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return;
             
            obj = IPAddress.HostToNetworkOrder(obj);
        }

        /// <summary>
        ///  데이터를 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        /// <param name="obj"> long 변수</param>
        public static void DecodeEndian(ref long obj)
        {
            if (BitConverter.IsLittleEndian == true)
                return;

            obj = IPAddress.HostToNetworkOrder(obj);
        }

        /// <summary>
        /// 정보 전송 받고,Little endian,Big endian 버전에 맞게 복원하기 위한 함수
        /// </summary>
        public static void DecodeEndian(ref byte[] bytes)
        {
            var len = bytes.Length;
            byte[] result;
            // 그냥 byte 하나질 때
            if (BitConverter.IsLittleEndian == true)
            {
                // On little-endian hosts the array is cut just before its first zero byte: bytes
                // 65, 66, 0, 67 become 65, 66.
                for (int i = 0; i < len; ++i)
                {
                    // byte is unsigned, so <= 0 matches only zero.
                    if (bytes[i] <= 0)
                    {
                        result = new byte[i];
                        Array.Copy(bytes, result, i);
                        bytes = result;
                        return;
                    }
                }
                return;
            }

			for (int i = 0; i < len; i += 2)
			{
				byte temp = bytes[i];
				bytes[i] = bytes[i + 1];
                if (bytes[i] <= 0)
				{
					result = new byte[i];
					Array.Copy(bytes, result, i);
					bytes = result;
					return;
				}
                bytes[i + 1] = temp;
				if (bytes[i + 1] <= 0)
				{
					result = new byte[i + 1];
					Array.Copy(bytes, result, i + 1);
					bytes = result;
					return;
				}
			}
		}
    }
}
