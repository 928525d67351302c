/*
 * Builds an ESC/POS barcode print command. The constructor checks the content against the rules of
 * the chosen symbology and throws if it fails, so every instance holds content that passed the
 * check. GetBytes then emits GS k, the type byte, the ASCII content and a NUL terminator.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosBarcode : EscPosCommand
    {
        public BarcodeType Type { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Checks length and character set per symbology; 48..57 are the ASCII digits '0'..'9'. For
        /// the listed types a null content throws a NullReferenceException instead of returning
        /// false.
        /// </summary>
        private bool IsContentValid(BarcodeType type, string content)
        {
            switch (type)
            {
                case BarcodeType.UPC_A:
                case BarcodeType.UPC_E:
                    // Two lengths are accepted, 11 or 12 digits, so a code with or without its
                    // last digit passes; 10 or 13 digits fail.
                    if (content.Length == 11 || content.Length == 12)
                    {
                        return content.All(i => i >= 48 && i <= 57);
                    }
                    else
                    {
                        return false;
                    }
                case BarcodeType.EAN13:
                    if (content.Length == 12 || content.Length == 13)
                    {
                        return content.All(i => i >= 48 && i <= 57);
                    }
                    else
                    {
                        return false;
                    }
                case BarcodeType.EAN8:
                    if (content.Length == 7 || content.Length == 8)
                    {
                        return content.All(i => i >= 48 && i <= 57);
                    }
                    else
                    {
                        return false;
                    }
                case BarcodeType.CODE39:
                    // Allowed: '-' '.' '/' and digits (0x2D..0x39), upper-case A..Z, and space,
                    // '$', '%', '+'; lower case fails.
                    return content.All(i =>
                        (i >= 0x2D && i <= 0x39) ||
                        (i >= 0x41 && i <= 0x5A) ||
                        (i == 0x20 || i == 0x24 || i == 0x25 || i == 0x2B));
                case BarcodeType.I25:
                    // Digits must come in pairs, so the length must be even. An empty string has
                    // length 0 and passes here, as it does in every check that uses All alone.
                    if (content.Length % 2 == 0)
                    {
                        return content.All(i => i >= 48 && i <= 57);
                    }
                    else
                    {
                        return false;
                    }
                case BarcodeType.CODEBAR:
                    // Allowed: '-' '.' '/' digits ':' (0x2D..0x3A), A..D, '$' and '+'.
                    return content.All(i =>
                        (i >= 0x2D && i <= 0x3A) ||
                        (i >= 0x41 && i <= 0x44) ||
                        (i == 0x24 || i == 0x2B));
                case BarcodeType.CODE93:
                case BarcodeType.CODE128:
                    return content.All(i => i >= 0x00 && i <= 0x7F);
                case BarcodeType.CODE11:
                case BarcodeType.MSI:
                    return content.All(i => i >= 48 && i <= 57);
                default:
                    return false;
            }
        }

        public override byte[] GetBytes()
        {
            List<byte> byteList = new List<byte>();
            // The enum value is cast straight to the type byte, so the BarcodeType numbering must
            // match the printer's barcode system codes.
            byteList.AddRange(new byte[] { 0x1D, 0x6B, (byte)this.Type });
            byteList.AddRange(Encoding.ASCII.GetBytes(this.Content));
            byteList.Add(0x00);
            return byteList.ToArray();
        }

        public EscPosBarcode(BarcodeType type, string content)
        {
            if (!IsContentValid(type,content))
            {
                throw new ArgumentException("条码内容不符合选择类型的规定");
            }
            this.Type = type;
            this.Content = content;            
        }
    }
}
