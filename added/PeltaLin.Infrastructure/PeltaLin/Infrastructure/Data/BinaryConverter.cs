using System;
using System.Text;

namespace PeltaLin.Infrastructure.Data
{
    public static class BinaryConverter
    {
        /// <summary>
        /// Parses hex digits, two per byte ("FFFFFFFFFFFF" gives six 0xFF bytes); spaces and dashes
        /// between bytes are skipped. Throws FormatException on an odd digit count or a non-hex
        /// character.
        /// </summary>
        public static byte[] ToByteArray(this string hex)
        {
            if (hex == null)
            {
                throw new ArgumentNullException(nameof(hex));
            }
            hex = hex.Replace(" ", string.Empty).Replace("-", string.Empty);
            if (hex.Length % 2 != 0)
            {
                throw new FormatException("Odd number of hex digits: " + hex);
            }
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Two hex digits per byte, no separators.
        /// </summary>
        public static string ToHexString(this byte[] data, bool upperCase)
        {
            var builder = new StringBuilder(data.Length * 2);
            string format = upperCase ? "X2" : "x2";
            foreach (byte b in data)
            {
                builder.Append(b.ToString(format));
            }
            return builder.ToString();
        }
    }
}
