/*
 * Drives a six-position numeric display using byte frames. When isCusDisplay is true, each display
 * call queues an action that turns a numeric string into six data bytes. ConvertDPDByte builds
 * those bytes. WriteByte wraps them in the header, the function bytes and an XOR checksum from
 * CheckXorByte, then writes an 11-byte frame. When isCusDisplay is false, every method returns
 * without queuing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PosTouch.CustomerDisplay
{
    /// <summary>
    /// 主机20IA DPD VFD模块
    /// </summary>
    class DPD : CDBase
    {
        /// <summary>
        /// Fixed two-byte start of every frame, kept outside the checksum range.
        /// </summary>
        private static byte[] strlx_headerByte = new byte[] { 0x1F, 0x64 };
        private static byte[] strlx_funcByte = new byte[2];
        /// <summary>
        /// 空白待机
        /// </summary>
        internal override void Clear()
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                // The wait runs inside the queued action, so the all-0xFF frame goes out four
                // seconds after the action starts, not when Clear is called.
                Thread.Sleep(4000);
                // All six positions are 0xFF, the same filler that ConvertDPDByte leaves in unused
                // positions.
                byte[] pirceBytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                WriteByte(pirceBytes);
            }, CustomerDisplayPriority.Normal, true);
        }
        internal override void Price(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                byte[] pirceBytes = ConvertDPDByte(value);
                WriteByte(pirceBytes);
               
            }, priority);
        }
        internal override void Price(string value, string totalAmount, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            // totalAmount is ignored, and only the unit price is sent.
            Price(value, priority);
        }
        internal override void TotalAmount(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                byte[] pirceBytes = ConvertDPDByte(value);
                WriteByte(pirceBytes);

            }, priority);
        }
        internal override void TotalAmount(string currPrice, string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            // currPrice is ignored, and only the total is sent.
            TotalAmount(value, priority);
        }
        internal override void Change(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                byte[] pirceBytes = ConvertDPDByte(value);
                WriteByte(pirceBytes);

            }, priority);
        }
        /// <summary>
        /// 价格转换为DPD数据格式
        /// （不足六位，整数部分前面补空）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private byte[] ConvertDPDByte(string value)
        {
            int count = 5;
            byte[] pirceBytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            char[] chars = value.ToCharArray();
            bool flag = false;
            // Walks from the last character so the digits are right-aligned. For example, "12.50"
            // gives FF FF 01 82 05 00: '0' goes to [5], '5' to [4], '.' sets flag, '2' becomes
            // 0x82 in [3], and '1' goes to [2].
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                if (chars[i] == '.')
                {
                    flag = true;
                }
                else
                {
                    // Parsed as base 16, so 'A' to 'F' are taken as 10 to 15, and any other
                    // character throws FormatException inside the queued action.
                    int col = Convert.ToInt32(chars[i].ToString(), 16);
                    if (flag)
                    {
                        // A decimal point is encoded by setting the high bit on the digit to its
                        // left, not by using a position of its own.
                        int f = 0x80;
                        col = col + f;
                    }
                    // Once six digits are placed, digits further left are dropped, so "1234567"
                    // gives 2 3 4 5 6 7.
                    if (count > -1)
                    {
                        pirceBytes[count] = (byte)col;
                        count--;
                        // Reset only when a digit is stored, so a point marks exactly one digit.
                        flag = false;
                    }
                }
            }
            return pirceBytes;
        }

        /// <summary>
        /// 写入数据（头部+功能码+数据+异或校验）
        /// </summary>
        /// <param name="pirceBytes"></param>
        private void WriteByte(byte[] pirceBytes)
        {
            List<byte> dataBytes = new List<byte>();
            dataBytes.AddRange(strlx_funcByte);
            dataBytes.AddRange(pirceBytes);
            //计算异或值
            byte xorByte = CheckXorByte(dataBytes.ToArray());
            List<byte> dataBytesFormat = new List<byte>();
            dataBytesFormat.AddRange(strlx_headerByte);
            dataBytesFormat.AddRange(strlx_funcByte);
            dataBytesFormat.AddRange(pirceBytes);           
            dataBytesFormat.Add(xorByte);
            // Length 11 is the header (2), function bytes (2), data (6) and checksum (1). It holds
            // only while pirceBytes has six bytes, as ConvertDPDByte and Clear supply.
            display.Write(dataBytesFormat.ToArray(), 0, 11);
        }
        /// <summary>
        /// 获取异/或值
        /// </summary>
        /// <param name="dataBytes"></param>
        /// <returns></returns>
        private byte CheckXorByte(byte[] dataBytes)
        {
            // Starting at 0 means an empty array yields 0. For example, bytes 01 82 give 0x83.
            byte ret = 0;
            for (int i = 0, j = dataBytes.Length; i < j; i++)
            {
               ret ^= dataBytes[i];
            }
            return ret;
        }
    }
}
