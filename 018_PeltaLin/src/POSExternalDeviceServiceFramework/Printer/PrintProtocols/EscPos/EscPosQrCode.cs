/*
 * Builds GS ( k with cn 0x31, fn 0x50 and m 0x30, which stores UTF-8 content in the QR symbol
 * area. The length counts the content plus those three bytes; for example, "ABC" gives 6 and 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosQrCode : EscPosCommand
    {
        public string Content
        {
            get;
            set;
        }

        public override byte[] GetBytes()
        {
            List<byte> buffer = new List<byte>();
            byte[] contentBytes = Encoding.UTF8.GetBytes(this.Content);
            int dataLength = contentBytes.Length + 3;

            buffer.AddRange(new byte[] { GS, 0x28, 0x6B, (byte)(dataLength % 256), (byte)(dataLength / 256), 0x31, 0x50, 0x30 });

            //设置内容：GS ( k <Function 180>       
            buffer.AddRange(contentBytes);

            return buffer.ToArray();
        }

        public EscPosQrCode(string content)
        {
            // Content longer than 128 characters throws before any bytes are built.
            if (content.Length > 128)
            {
                throw new ArgumentOutOfRangeException("content", "数据超长, 最长128字节");
            }

            this.Content = content;
        }
    }
}
