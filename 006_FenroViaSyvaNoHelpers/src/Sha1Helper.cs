/*
 * Computes a SHA-1 digest of a byte array, as 20 bytes or as 40 uppercase hex digits.
 * getDigestOfBytes resets the running state from abcde, pads the input to whole 64-byte blocks,
 * and for each block loads sixteen big-endian words into tmpData and lets encrypt fold them into
 * digestInt. digestInt and tmpData are instance fields shared by every call, so one instance must
 * finish a digest before starting another.
 */
using System;

namespace FenroVia.SyvaNo.Helpers
{
    public class Sha1Helper
    {
        /// <summary>
        /// Starting values, copied into digestInt at each call so an instance can be reused for
        /// later inputs.
        /// </summary>
        private uint[] abcde = { 0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476, 0xc3d2e1f0 };
        private uint[] digestInt = new uint[5];
        /// <summary>
        /// Message schedule: words 0..15 come from the block, and encrypt derives words 16..79.
        /// </summary>
        private uint[] tmpData = new uint[80];

        private int process_input_bytes(byte[] bytedata)
        {
            int i, j;
            for (i = 0; i < abcde.Length; i++)
            {
                digestInt[i] = abcde[i];
            }

            byte[] newbyte = byteArrayFormatData(bytedata);

            for (i = 0; i < newbyte.Length / 64; i++)
            {
                for (j = 0; j < 16; j++)
                {
                    tmpData[j] = (uint)byteArrayToInt(newbyte, i * 64 + j * 4);
                }
                encrypt();
            }
            return 20;
        }

        private byte[] byteArrayFormatData(byte[] bytedata)
        {
            int zeros = 0;
            int size = 0;

            int n = bytedata.Length;
            int m = n % 64;
            // Padding adds 0x80, zeros and an 8-byte bit length so the total is a multiple of 64:
            // for 3 bytes m is 3, zeros is 52 and size is 64; for 56 bytes the length field no
            // longer fits, so a whole extra block follows and size is 128.
            if (m < 56)
            {
                zeros = 55 - m;
                size = n - m + 64;
            }
            else if (m == 56)
            {
                zeros = 63;
                size = n + 8 + 64;
            }
            else
            {
                zeros = 63 - m + 56;
                size = n + 64 - m + 64;
            }
            byte[] newbyte = new byte[size];
            int i = 0;
            for (; i < bytedata.Length; i++)
            {
                newbyte[i] = bytedata[i];
            }
            int q = n;
            newbyte[q++] = 0x80;
            for (i = 0; i < zeros; i++)
            {
                newbyte[q++] = 0;
            }
            // Length in bits is computed as long so inputs of 256 MB or more don't overflow int.
            long n2 = n * 8L;
            byte b1 = (byte)(n2 & 0xff);
            byte b2 = (byte)((n2 >> 8) & 0xff);
            byte b3 = (byte)((n2 >> 16) & 0xff);
            byte b4 = (byte)((n2 >> 24) & 0xff);
            byte b5 = (byte)((n2 >> 32) & 0xff);
            byte b6 = (byte)((n2 >> 40) & 0xff);
            byte b7 = (byte)((n2 >> 48) & 0xff);
            byte b8 = (byte)(n2 >> 56);
            // Written most significant byte first, as the big-endian length field closing the last
            // block.
            newbyte[q++] = b8;
            newbyte[q++] = b7;
            newbyte[q++] = b6;
            newbyte[q++] = b5;
            newbyte[q++] = b4;
            newbyte[q++] = b3;
            newbyte[q++] = b2;
            newbyte[q++] = b1;
            return newbyte;
        }

        /// <summary>
        /// f1 picks bits of y or z by x, f2 is parity and f3 is majority; f4 rotates x left by y
        /// bits.
        /// </summary>
        private uint f1(uint x, uint y, uint z)
        {
            return ((x & y) | ((~x) & z));
        }
        private uint f2(uint x, uint y, uint z)
        {
            return (x ^ y ^ z);
        }
        private uint f3(uint x, uint y, uint z)
        {
            return ((x & y) | (x & z) | (y & z));
        }
        private int f4(int x, int y)
        {
            // The unsigned shift keeps sign bits out of the right part, so the result is a true
            // rotation.
            return ((x) << y | (int)((uint)(x) >> (32 - y)));
        }


        private void encrypt()
        {
            int i;
            // Each word derives from four earlier ones rotated left by one, which needs words
            // 0..15 already loaded.
            for (i = 16; i <= 79; i++)
            {
                tmpData[i] = (uint)f4((int)(tmpData[i - 3] ^ tmpData[i - 8] ^ tmpData[i - 14] ^ tmpData[i - 16]), 1);
            }

            uint[] w = new uint[5];
            for (i = 0; i < w.Length; i++)
            {
                w[i] = digestInt[i];
            }
            // Four stages of 20 rounds each use their own function and constant; each round shifts
            // the five working words along and puts the new sum in w[0].
            for (i = 0; i <= 19; i++)
            {
                uint tmp = (uint)f4((int)w[0], 5) + f1(w[1], w[2], w[3]) + w[4] + tmpData[i] + 0x5a827999;
                w[4] = w[3];
                w[3] = w[2];
                w[2] = (uint)f4((int)w[1], 30);
                w[1] = w[0];
                w[0] = tmp;
            }
            for (i = 20; i <= 39; i++)
            {
                uint tmp = (uint)f4((int)w[0], 5) + f2(w[1], w[2], w[3]) + w[4] + tmpData[i] + 0x6ed9eba1;
                w[4] = w[3];
                w[3] = w[2];
                w[2] = (uint)f4((int)w[1], 30);
                w[1] = w[0];
                w[0] = tmp;
            }
            for (i = 40; i <= 59; i++)
            {
                uint tmp = (uint)f4((int)w[0], 5) + f3(w[1], w[2], w[3]) + w[4] + tmpData[i] + 0x8f1bbcdc;
                w[4] = w[3];
                w[3] = w[2];
                w[2] = (uint)f4((int)w[1], 30);
                w[1] = w[0];
                w[0] = tmp;
            }
            for (i = 60; i <= 79; i++)
            {
                // The last stage uses the parity function f2 again, as the second stage did.
                uint tmp = (uint)f4((int)w[0], 5) + f2(w[1], w[2], w[3]) + w[4] + tmpData[i] + 0xca62c1d6;
                w[4] = w[3];
                w[3] = w[2];
                w[2] = (uint)f4((int)w[1], 30);
                w[1] = w[0];
                w[0] = tmp;
            }
            for (i = 0; i < w.Length; i++)
            {
                // Adding into digestInt chains the blocks, so each block starts from the previous
                // block's result; unsigned addition wraps modulo 2^32.
                digestInt[i] = digestInt[i] + w[i];
            }
            for (i = 0; i < tmpData.Length; i++)
            {
                // Cleared so no block data stays in the shared buffer between blocks or calls.
                tmpData[i] = 0;
            }
        }

        private int byteArrayToInt(byte[] bytedata, int i)
        {
            // Reads four bytes big-endian: bytes 01 02 03 04 give 0x01020304.
            return (((bytedata[i] & 0xff) << 24) |
                    ((bytedata[i + 1] & 0xff) << 16) |
                    ((bytedata[i + 2] & 0xff) << 8) |
                    (bytedata[i + 3] & 0xff));
        }

        private void intToByteArray(uint intValue, byte[] byteData, int i)
        {
            byteData[i] = (byte)(intValue >> 24);
            byteData[i + 1] = (byte)(intValue >> 16);
            byteData[i + 2] = (byte)(intValue >> 8);
            byteData[i + 3] = (byte)(intValue);
        }

        // 将一个字节转化成16进制形式的字符串     
        private static String byteToHexString(byte ib)
        {
            char[] Digit = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
            char[] ob = new char[2];
            // High nibble first, so 0x3C gives "3C".
            ob[0] = Digit[(ib >> 4) & 0xF];
            ob[1] = Digit[ib & 0xF];
            String s = new String(ob);
            return s;
        }

        // 将字节数组转换为16进制字符串的形式  
        private static String byteArrayToHexString(byte[] bytearray)
        {
            String strDigest = "";
            for (int i = 0; i < bytearray.Length; i++)
            {
                strDigest += byteToHexString(bytearray[i]);
            }
            return strDigest;
        }

        public byte[] getDigestOfBytes(byte[] byteData)
        {
            process_input_bytes(byteData);
            byte[] digestByte = new byte[20];
            for (int i = 0; i < digestInt.Length; i++)
            {
                intToByteArray(digestInt[i], digestByte, i * 4);
            }
            return digestByte;
        }

        public String getDigestOfString(byte[] byteData)
        {
            return byteArrayToHexString(getDigestOfBytes(byteData));
        }
    }
}
