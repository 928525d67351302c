using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// 二维码条码 (功能 1 3 0 )
    /// |字节数|组件 | 编码(十六进制) | 内容
    /// +---+-----------+---------
    /// | 1 | GS        | 十进制 29  | 0x1D | 前缀标志
    /// | 1 | (         | 十进制 040 | 0x28
    /// | 2 | pl, pH    | 十进制 3~128| 0~255
    /// | 1 | cn        | 十进制 49  | 0x31
    /// | 1 | fn        | 十进制 67  | 0x43
    /// | 1 | n         | 十进制 49  | 1~8
    /// +---+-------------+---------
    /// | 1 | GS          | 十进制 29  | 0x1D | 前缀标志
    /// | 1 | (           | 十进制 040 | 0x28
    /// | 2 | pL, pH      | 十进制 3~   | 0~255
    /// | 1 | cn          | 十进制 49   | 0x31
    /// | 1 | fn          | 十进制 69   | 0x45
    /// | 1 | n           | 十进制 48   | 0x30 纠错等级: 0x30为L ; 0x31为M ; 0x32为Q; 0x33为H
    /// +------+---------
    /// | 1| GS            | 十进制 29 | 0x1D | 前缀标志
    /// | 1 | (            | 十进制 40 | 0x28
    /// | 2 | pL, pH       | 十进制 | 4~   0~254
    /// | 1 | cn           | 十进制 49 | 0x 
    /// | 1 | fn           | 十进制  | 0x50  
    /// |...........................
    /// | n | Data Message | 二维码数据
    /// +------+----------+--------
    /// | 1| GS            | 十进制 29 | 0x1D | 前缀标志
    /// | 1 | (            | 十进制 40 | 0x28
    /// | 2 | pl, ph       | 十进为 3 | 0 0
    /// | 1 | cn           | 十进制 49 | 0x 
    /// | 1 | fn           | 十进制  | 0x51 打印二维码条码
    /// | 1 | m            | 十进制  | 0x30
    /// +------+---------
    /// </summary>
    public class EscPosQrCode : EscPosCommand
    {
        /// <summary>
        /// 标签内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Builds only the GS ( k store-data block, function 80. The size, error-level and print
        /// blocks are not sent here.
        /// </summary>
        public override byte[] GetBytes()
        {
            var cmd = new List<byte>();
            var data = System.Text.Encoding.UTF8.GetBytes(this.Content);
            // The length counts the data plus the three bytes cn, fn and m. For example, 20 UTF-8
            // bytes give 23, sent as pL 23 and pH 0.
            var length = data.Length + 3;
            cmd.AddRange(new byte[] { 0x1D, 0x28, 0x6B, (byte)(length % 256), (byte)(length / 256), 0x31, 0x50, 0x30 });
            cmd.AddRange(data);
            return cmd.ToArray();
        }

        public EscPosQrCode(string content)
        {
            // The limit counts characters, not bytes, so multibyte UTF-8 text can go over 128
            // bytes. A null content throws.
            if (content.Length > 128) throw new ArgumentOutOfRangeException("content", "数据超长, 最长128字节");
            this.Content = content;
        }
    }
}
