/*
 * Turns Base64 text into raw Deflate bytes, inflates them and reads the result as UTF-8 text. The
 * string overload loads the bytes into a memory stream and hands it to the stream overload.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace PosTouch
{
   internal class DeflateHelper
    {
        internal static string DeflateDecompress(string strSource)
        {
            Byte[] inputBytes = Convert.FromBase64String(strSource);
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(inputBytes, 0, inputBytes.Length);
                // Rewinds after writing so the inflater reads from the first byte.
                ms.Position = 0;
                return DeflateDecompress(ms);
            }
        }

        internal static string DeflateDecompress(Stream streamSource)
        {
            // DeflateStream expects raw Deflate data with no zlib or gzip header.
            using (DeflateStream inflater = new DeflateStream(streamSource, CompressionMode.Decompress))
            {
                inflater.Flush();
                using (StreamReader streamInflated = new StreamReader(inflater, System.Text.Encoding.UTF8))
                {
                    return streamInflated.ReadToEnd();
                }
            }

        }
    }
}
