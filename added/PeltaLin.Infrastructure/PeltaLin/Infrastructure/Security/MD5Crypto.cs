using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// MD5 of a text, as a hex string.
    /// </summary>
    public static class MD5Crypto
    {
        /// <summary>
        /// The 32-digit hex MD5 of input's bytes in encoding (UTF-8 when null); lowercase digits
        /// unless lowerCase is false.
        /// </summary>
        public static string EncryptOutputHex(string input, Encoding encoding = null, bool lowerCase = true)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash((encoding ?? Encoding.UTF8).GetBytes(input));
            }
            var hex = new StringBuilder(hash.Length * 2);
            string format = lowerCase ? "x2" : "X2";
            foreach (byte b in hash)
            {
                hex.Append(b.ToString(format));
            }
            return hex.ToString();
        }
    }
}
