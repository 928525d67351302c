using System.Text;

namespace PeltaLin.Infrastructure.Helpers
{
    public static class HexConverter
    {
        /// <summary>
        /// Two uppercase hex digits per byte, no separators; null gives "".
        /// </summary>
        public static string ToHex(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
