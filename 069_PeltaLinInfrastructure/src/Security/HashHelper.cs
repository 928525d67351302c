/*
 * Computes the SHA-1 digest of a whole file, read as a stream from disk, and returns it as the
 * text produced by HexConverter.ToHex.
 */
using System.IO;
using System.Security.Cryptography;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Infrastructure.Security
{
    public class HashHelper
    {
        public static string GetFileHash(string path)
        {
            using (var sha1 = SHA1.Create())
            using (var stream = File.OpenRead(path))
            {
                var hash = sha1.ComputeHash(stream);
                var result = HexConverter.ToHex(hash);
                return result;
            }
        }
    }
}
