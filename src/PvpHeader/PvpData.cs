/*
 * Packs decimal digits into a compact bit stream and reads them back. PvpSend writes each digit
 * 0–9 as the 2- or 4-bit code at that digit's position in binaryStr, shifting codes into curByte
 * and appending each full byte to byteList. The caller owns curByte and curCipher across calls and
 * must finish with AddLastByteToList. PvpRecv walks the byte array with byteP and inByteP, reads
 * bits from the most significant end of each byte, and matches them against the same codes.
 */
using System;
using UnityEngine;

namespace PvpHeader
{
    public class PvpSend
    {
        private readonly string[] binaryStr = { "00", "10", "0100", "0101", "0110", "0111", "1100", "1101", "1110", "1111" };
        private readonly byte[] binaryStrLen = { 2, 2, 4, 4, 4, 4, 4, 4, 4, 4 };
        private readonly byte[] binaryVal = { 0, 2, 4, 5, 6, 7, 12, 13, 14, 15 };
        private readonly int[] divisionVal = { 1, 10, 100, 1000, 10000, 100000, 1000000 };

        public PvpSend()
        {

        }

        public void EncryptData(int cipher, int num, ref System.Collections.Generic.List<byte> byteList, ref byte curByte, ref int curCipher)
        {
            // Negative numbers are sent as 0. Digits go out most significant first, and only the
            // lowest cipher digits are written: cipher 2 with num 345 sends 4, then 5.
            if (num < 0)
            {
                num = 0;
            }
            for (int i = cipher - 1; i >= 0; i--)
            {
                int val = (num / divisionVal[i]) % 10;

                AddToByteList(val, ref byteList, ref curByte, ref curCipher);
            }
        }

        private void AddToByteList(int val, ref System.Collections.Generic.List<byte> byteList, ref byte curByte, ref int curCipher)
        {
            // curCipher counts the bits already in curByte; a code that brings the count to 8 or
            // more completes the byte.
            int strLen = binaryStrLen[val];

            curCipher += strLen;
            if (curCipher >= 8)
            {
                // Worked case: with 6 bits used and a 4-bit code, curCipher becomes 10. The first
                // 2 bits fill this byte, and the other 2 start the next byte with curCipher 2.
                int overCipher = curCipher - 8;
                int inCipher = strLen - overCipher;
                // A code that fits exactly ends the byte with no remainder carried over.
                if (inCipher == strLen)
                {
                    curByte <<= inCipher;
                    curByte |= binaryVal[val];
                    byteList.Add(curByte);

                    curByte = 0;
                    curCipher = 0;
                }
                else
                {
                    curByte <<= inCipher;
                    curByte |= Convert.ToByte(binaryStr[val].Remove(inCipher), 2);
                    byteList.Add(curByte);

                    curByte = Convert.ToByte(binaryStr[val].Remove(0, inCipher), 2);
                    curCipher = overCipher;
                }
            }
            else
            {
                curByte <<= strLen;
                curByte |= binaryVal[val];
            }
        }

        /// <summary>
        /// Uses the same byte filling as AddToByteList, but for a single bit.
        /// </summary>
        public void AddBitToByteList(bool bit, ref System.Collections.Generic.List<byte> byteList, ref byte curByte, ref int curCipher)
        {
            curCipher += 1;
            if (curCipher >= 8)
            {
                curByte <<= 1;
                curByte |= (byte)(bit ? 1 : 0);
                byteList.Add(curByte);

                curByte = 0;
                curCipher = 0;
            }
            else
            {
                curByte <<= 1;
                curByte |= (byte)(bit ? 1 : 0);
            }
        }

        public void AddLastByteToList(ref System.Collections.Generic.List<byte> byteList, ref byte curByte, ref int curCipher)
        {
            // A partial byte is shifted so its bits sit at the top with zeros below; for example,
            // 3 used bits are moved up by 5.
            if (curCipher > 0)
            {
                int inCipher = 8 - curCipher;
                curByte <<= inCipher;
                byteList.Add(curByte);
            }
            // The state is reset even when nothing was pending, so the next stream starts on an
            // empty byte.
            curCipher = 0;
            curByte = 0;
        }

        public void SendToServer(byte[] bytes)
        {
            Singleton<PvpServerManager>.Instance.SendToServer(bytes);
        }
    }

    public class PvpRecv
    {
        /// <summary>
        /// These tables must match PvpSend's binaryStrLen and binaryVal entry for entry.
        /// </summary>
        private readonly byte[] binaryStrLen = { 2, 2, 4, 4, 4, 4, 4, 4, 4, 4 };
        private readonly byte[] compareVal = { 1, 2, 4, 8, 16, 32, 64, 128 };
        private readonly byte[] binaryVal = { 0, 2, 4, 5, 6, 7, 12, 13, 14, 15 };

        public PvpRecv()
        {

        }
        public byte GetNextBit(ref byte[] bytes, ref int byteP, ref int inByteP)
        {
            while(byteP < bytes.Length)
            {
                byte curByte = bytes[byteP];
                // inByteP counts the bits left in the current byte; at 0 the cursor moves to the
                // next byte with 8 bits. Returns 255 once the array is exhausted.
                while(inByteP > 0)
                {
                    inByteP--;
                    return (compareVal[inByteP] & curByte) > 0 ? (byte)1 : (byte)0;
                }

                byteP++;
                inByteP = 8;
            }

            return 255;
        }

        /// <summary>
        /// Shifts bits one at a time into curVal and advances protocolIdx through binaryVal until
        /// curVal equals a code read with the same bit count, then returns that code's index. For
        /// the bits 0, 1, 0, 1, curVal ends at 5 and matches binaryVal[3] at length 4, so 3 is
        /// returned.
        /// </summary>
        public int GetNextNumber(ref byte[] bytes, ref int byteP, ref int inByteP)
        {
            // return -100000 : bytes.Length에 도달혔을 때(패킷이 끝났을 때)
            // return -1 : 이상한 패킷을 받았을 때.
            int inByteCount = 0;
            int protocolIdx = 0;

            byte curVal = 0;
            while (byteP < bytes.Length)
            {
                byte curByte = bytes[byteP];
                while (inByteP > 0)
                {
                    inByteP--;
                    curVal <<= 1;
                    curVal |= (compareVal[inByteP] & curByte) > 0 ? (byte)1 : (byte)0;
                    inByteCount++;

                    // A partial value that equals a code at a different length, or is still below
                    // the next code, needs more bits; moving past all ten codes returns -1.
                    while (curVal >= binaryVal[protocolIdx])
                    {
                        if (curVal == binaryVal[protocolIdx])
                        {
                            if (inByteCount == binaryStrLen[protocolIdx])
                            {
                                return protocolIdx;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            protocolIdx++;

                            if (protocolIdx >= 10)
                            {
                                return -1;
                            }
                        }
                    }
                }

                byteP++;
                inByteP = 8;
            }
            return -100000;
        }
    }
}
