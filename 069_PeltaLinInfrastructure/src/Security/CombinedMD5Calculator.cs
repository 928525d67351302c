/*
 * Hashes several inputs as one continuous MD5 stream and returns the digest as uppercase hex. Each
 * overload feeds its parts in argument order through TransformBlock and then closes the hash with
 * an empty TransformFinalBlock. Because parts are joined with no separator, hashing "ab","c" gives
 * the same result as "a","bc". Strings are encoded as UTF-8, and null or empty strings add
 * nothing. The Stream overload reads a seekable stream from its start and then puts its position
 * back.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace PeltaLin.Infrastructure.Security
{
    public static class CombinedMD5Calculator
    {
        /// <summary>
        /// Only byte arrays and strings contribute to the hash. A null element fails the byte[]
        /// test, and so does any other type such as an int; for both, the string cast gives null
        /// and the element is skipped. An empty list, or one where every element is skipped, still
        /// yields the MD5 of zero bytes.
        /// </summary>
        public static string ComputeMD5(params object[] datas)
        {
            if (datas == null) throw new ArgumentNullException("datas");

            using (MD5 md5 = MD5.Create())
            {
                foreach (var data in datas)
                {
                    if (data is byte[] bytes)
                    {
                        md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
                    }
                    else
                    {
                        string s = data as string;
                        if (string.IsNullOrEmpty(s)) continue;
                        byte[] utf8 = Encoding.UTF8.GetBytes(s);
                        if (utf8.Length > 0)
                            md5.TransformBlock(utf8, 0, utf8.Length, null, 0);
                    }
                }

                // The digest becomes available in Hash only after the final block, and an empty
                // final block closes the hash without adding data.
                md5.TransformFinalBlock(new byte[0], 0, 0);
                return md5.Hash != null ? BytesToHex(md5.Hash) : string.Empty;
            }
        }

        public static string ComputeMD5(byte[] bytes, params string[] strings)
        {
            if (bytes == null) throw new ArgumentNullException("bytes");
            if (strings == null) throw new ArgumentNullException("strings");

            using (MD5 md5 = MD5.Create())
            {
                // The byte array always goes in first, so the result equals hashing the bytes
                // followed by the UTF-8 of each non-empty string in order.
                md5.TransformBlock(bytes, 0, bytes.Length, null, 0);

                foreach (var s in strings)
                {
                    if (string.IsNullOrEmpty(s)) continue;
                    byte[] utf8 = Encoding.UTF8.GetBytes(s);
                    if (utf8.Length > 0)
                        md5.TransformBlock(utf8, 0, utf8.Length, null, 0);
                }

                md5.TransformFinalBlock(new byte[0], 0, 0);
                return md5.Hash != null ? BytesToHex(md5.Hash) : string.Empty;
            }
        }

        public static string ComputeMD5(Stream stream, params string[] strings)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            if (strings == null) throw new ArgumentNullException("strings");

            using (MD5 md5 = MD5.Create())
            {
                // Records where the caller left the stream so the finally block can restore that
                // position, even if reading throws.
                long initialPosition = stream.CanSeek ? stream.Position : 0L;

                try
                {
                    if (stream.CanSeek)
                    {
                        // A seekable stream is hashed from offset 0 whatever its current position,
                        // while a non-seekable stream is read from wherever it stands.
                        stream.Position = 0L;
                    }

                    byte[] buffer = new byte[8192];
                    int bytesRead;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        md5.TransformBlock(buffer, 0, bytesRead, null, 0);
                    }

                    foreach (var s in strings)
                    {
                        if (string.IsNullOrEmpty(s)) continue;
                        byte[] utf8 = Encoding.UTF8.GetBytes(s);
                        if (utf8.Length > 0)
                            md5.TransformBlock(utf8, 0, utf8.Length, null, 0);
                    }

                    md5.TransformFinalBlock(new byte[0], 0, 0);
                    return md5.Hash != null ? BytesToHex(md5.Hash) : string.Empty;
                }
                finally
                {
                    if (stream.CanSeek)
                    {
                        stream.Position = initialPosition;
                    }
                }
            }
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte, so the 16-byte MD5 digest becomes 32
        /// characters; for example, 0x0A appends "0A".
        /// </summary>
        private static string BytesToHex(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
