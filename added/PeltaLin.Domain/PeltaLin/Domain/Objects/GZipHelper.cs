/*
 * Compresses a byte array to gzip format in memory. Unlike EncryptUtil.GZipCompress it has no null
 * check and no catch, so a null buffer or a stream error throws to the caller.
 */
using System.IO;
using System.IO.Compression;

namespace PeltaLin.Domain.Objects
{
    internal static class GZipHelper
    {
        /// <summary>
        /// The bytes compressed in gzip format.
        /// </summary>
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
    }
}
