using System.IO;
using System.IO.Compression;
using System.Text;

namespace PosTouch
{
    /// <summary>
    /// Packs the notification socket's (SycSocket) request bodies in gzip, and unpacks the gzip
    /// bodies it receives into their UTF-8 text.
    /// </summary>
    internal static class GZipHelper
    {
        public static byte[] Compress(byte[] buffer)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(buffer, 0, buffer.Length);
                }
                return output.ToArray();
            }
        }

        public static string Decompress(byte[] buffer)
        {
            using (var input = new GZipStream(new MemoryStream(buffer), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
