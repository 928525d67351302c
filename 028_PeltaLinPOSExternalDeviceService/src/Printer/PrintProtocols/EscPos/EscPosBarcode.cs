/*
 * Builds the ESC/POS GS k barcode command for one barcode. The constructor checks the content
 * against per-type rules in IsContentValid and throws ArgumentException before anything is stored.
 * GetBytes then writes GS k, the type byte, the content as ASCII and a terminating NUL. Type and
 * Content keep public setters, so values assigned later are not checked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// HRI打印位置
    ///    |      n1    | HRI打印位置  |
    /// +--+------------+-------------+
    /// |\ |gs H n1      |打印机缺省值   |
    /// |  |      0      |不打印 HRI    |
    /// |  |      1      |在条码上方打印  |
    /// |  |      2      |在条码下方打印  |
    /// |  |      3      |在条码上下打印  |
    /// +--+------------+------------+
    /// --------------------------------------------------------
    /// text 
    /// |字节数|组件 | 编码(十六进制) | 内容
    /// +---+-----------+---------
    /// | 1 | GS          | 十进制 29     | 0x1D | 前缀标志
    /// | 1 | k           | 十进制 107    | 0x6b
    /// | 1 | Type        | 十进制 65-90  | 65-90
    /// +---+-------------+-------------+----------
    /// |m  | data        |          十进制，+    |
    /// | 1 | NUL         |          十进制,+     |
    /// +---+-------------+-------------+----------
    /// </summary>
    public class EscPosBarcode: EscPosCommand
    {
        public BarcodeType Type { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Returns true only when every character suits the type and, for UPC and EAN, the length
        /// matches as well. An empty string passes the types with no length rule, because All is
        /// true for no items. A null content throws here instead of returning false.
        /// </summary>
        private bool IsContentValid(BarcodeType type, string content)
        {
            switch (type)
            {
                case BarcodeType.UPC_A:
                case BarcodeType.UPC_E:
                    // UPC-A and UPC-E both accept 11 or 12 digits and nothing else.
                    return (content.Length == 11 || content.Length == 12) && content.All(i => i >= '0' && i <= '9');
                case BarcodeType.EAN13:
                    return (content.Length == 12 || content.Length == 13) && content.All(i => i >= '0' && i <= '9');
                case BarcodeType.EAN8:
                    return (content.Length == 7 || content.Length == 8) && content.All(i => i >= '0' && i <= '9');
                case BarcodeType.CODE39:
                    // The range '-' to '9' covers '-', '.', '/' and the digits.
                    return content.All(i => (i >= '-' && i <= '9')
                                                || (i >= 'A' && i <= 'Z')
                                                || (i == ' ' || i == '$' || i == '%' || i == '+'));
                case BarcodeType.I25:
                    // Needs an even number of digits: "1234" passes and "123" fails.
                    return content.Length % 2 == 0 && content.All(i => i >= '0' && i <= '9');
                case BarcodeType.CODEBAR:
                    // The range '-' to ':' covers '-', '.', '/', the digits and ':'. It is joined
                    // by 'A' to 'D', '$' and '+'.
                    return content.All(i => ((i >= '-' && i <= ':')
                                                || (i >= 'A' && i <= 'D')
                                                || (i == '$'))
                                                || i == '+');
                case BarcodeType.CODE93:
                case BarcodeType.CODE128:
                    // Accepts any char code from 0 to 127, the whole ASCII range.
                    return content.All(i => (i >= char.MinValue && i <= 127));

                case BarcodeType.CODE11:
                case BarcodeType.MSI:
                    return content.All(i => (i >= '0' && i <= '9'));

                // Any other BarcodeType is rejected, so the constructor throws for it.
                default:
                    return false;
            }
        }

        public override byte[] GetBytes()
        {
            var cmd = new List<byte>();
            // The enum's numeric value is cast straight to the type byte, so BarcodeType numbers
            // are what the printer receives.
            cmd.AddRange(new byte[] { 0x1D, 0x6B, (byte)this.Type });
            // Every check above keeps accepted content within ASCII, so each char becomes exactly
            // one byte.
            cmd.AddRange(Encoding.ASCII.GetBytes(this.Content));
            cmd.Add(0x00);
            return cmd.ToArray();
        }

        public EscPosBarcode(BarcodeType type, string content)
        {
            // The check runs before assignment, so a rejected content never reaches the
            // properties.
            if (!this.IsContentValid(type, content)) throw new ArgumentException("条码内容不符合选择类型的规定");

            this.Type = type;
            this.Content = content;
        }
    }
}
