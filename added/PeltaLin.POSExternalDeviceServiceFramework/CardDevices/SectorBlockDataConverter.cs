/*
 * Converts between the raw bytes of a card sector block and the card-number text, with one branch
 * per SectorBlockDataType in each direction. ToString decodes a block that was read. GetBytes
 * encodes a number into a block of fixed length, padded with a fill byte, so a block written by
 * GetBytes decodes back to the same number under the same type and terminator. ToHex and FromHex
 * serve the two hex formats.
 */
using System;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 卡片扇区块数据与卡号字符串之间的转换
    /// </summary>
    public static class SectorBlockDataConverter
    {
        /// <summary>
        /// Without a terminator, the SpecifyTerminator format keeps the whole text and only drops
        /// trailing NULs.
        /// </summary>
        public static string ToString(SectorBlockDataType dataType, byte[] data)
        {
            return ToString(dataType, data, null);
        }

        /// <summary>
        /// 按数据格式把块数据转为卡号；指定结束符格式下截取到结束符之前
        /// </summary>
        public static string ToString(SectorBlockDataType dataType, byte[] data, string terminator)
        {
            // This check comes before the format switch, so a null or empty block gives an empty
            // string even for a format that would otherwise throw.
            if (data == null || data.Length == 0)
                return string.Empty;

            switch (dataType)
            {
                case SectorBlockDataType.ASCII:
                    // Trailing NUL and space padding is removed, which matches the zero fill
                    // GetBytes writes.
                    return Encoding.ASCII.GetString(data).TrimEnd('\0', ' ');
                case SectorBlockDataType.Hex:
                    return ToHex(data);
                case SectorBlockDataType.HexTrimF:
                    // Trailing F nibbles are padding: bytes 12 34 5F FF give "12345FFF", which
                    // trims to "12345".
                    return ToHex(data).TrimEnd('F');
                case SectorBlockDataType.Base64:
                    return Convert.ToBase64String(data);
                case SectorBlockDataType.SpecifyTerminator:
                    string text = Encoding.ASCII.GetString(data);
                    if (!string.IsNullOrEmpty(terminator))
                    {
                        // Only the first occurrence counts, and it is matched ordinally. If the
                        // terminator is absent, the whole block is kept.
                        int index = text.IndexOf(terminator, StringComparison.Ordinal);
                        if (index >= 0)
                            text = text.Substring(0, index);
                    }
                    return text.TrimEnd('\0');
                case SectorBlockDataType.UInt32:
                    if (data.Length < 4)
                        return string.Empty;
                    // Only the first four bytes are read, in BitConverter's machine byte order; a
                    // shorter block gives an empty string.
                    return BitConverter.ToUInt32(data, 0).ToString();
                default:
                    // An unknown format throws here, whereas GetBytes returns null for it.
                    throw new NotSupportedException("不支持的卡号数据格式：" + dataType);
            }
        }

        /// <summary>
        /// 按设置的数据格式把卡号转为长度为 length 的块数据；无法转换或超长时返回 null
        /// </summary>
        public static byte[] GetBytes(CardDeviceSetting setting, string number, int length)
        {
            if (setting == null || string.IsNullOrEmpty(number))
                return null;

            byte[] bytes;
            byte fill = 0;
            switch (setting.DataType)
            {
                case SectorBlockDataType.ASCII:
                case SectorBlockDataType.SpecifyTerminator:
                    // The terminator is appended before encoding, so it is stored in the block and
                    // counts against the length.
                    if (setting.DataType == SectorBlockDataType.SpecifyTerminator && !string.IsNullOrEmpty(setting.SpecifyTerminator))
                        number += setting.SpecifyTerminator;
                    // Characters above 127 are refused, because ASCII encoding would otherwise
                    // replace them with '?' without any error.
                    if (number.Any(c => c > 127))
                        return null;
                    bytes = Encoding.ASCII.GetBytes(number);
                    break;
                case SectorBlockDataType.Hex:
                case SectorBlockDataType.HexTrimF:
                    bytes = FromHex(number, setting.DataType == SectorBlockDataType.HexTrimF);
                    // HexTrimF blocks are filled with 0xFF so the trailing F nibbles trim away
                    // again on read. For example, "12345" becomes 12 34 5F, followed by FF up to
                    // the block length.
                    if (setting.DataType == SectorBlockDataType.HexTrimF)
                        fill = 0xFF;
                    break;
                case SectorBlockDataType.Base64:
                    try
                    {
                        bytes = Convert.FromBase64String(number);
                    }
                    catch (FormatException)
                    {
                        return null;
                    }
                    break;
                case SectorBlockDataType.UInt32:
                    uint value;
                    // TryParse rejects negative numbers, non-digits and values above
                    // uint.MaxValue.
                    if (!uint.TryParse(number, out value))
                        return null;
                    bytes = BitConverter.GetBytes(value);
                    break;
                default:
                    return null;
            }

            // A number too long for the block gives null rather than being truncated. A number
            // that fits is copied to the start and the rest keeps the fill byte: 3 bytes in a
            // length of 16 leave 13 fill bytes.
            if (bytes == null || bytes.Length > length)
                return null;

            byte[] block = Enumerable.Repeat(fill, length).ToArray();
            Array.Copy(bytes, block, bytes.Length);
            return block;
        }

        private static string ToHex(byte[] data)
        {
            return string.Concat(data.Select(b => b.ToString("X2")));
        }

        private static byte[] FromHex(string hex, bool padWithF)
        {
            // An odd length is an error for plain Hex; for HexTrimF the missing nibble becomes F.
            if (hex.Length % 2 != 0)
            {
                if (!padWithF)
                    return null;
                hex += "F";
            }
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Any pair that is not hex makes the whole conversion return null.
                if (!byte.TryParse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i]))
                    return null;
            }
            return bytes;
        }
    }
}
