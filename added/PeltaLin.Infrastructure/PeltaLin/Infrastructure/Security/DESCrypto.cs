using System;
using System.Security.Cryptography;

namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// DES over raw bytes, as the card readers keep their numbers (SNMCardDevice decrypts the
    /// number block it reads from the card).
    /// </summary>
    public static class DESCrypto
    {
        /// <summary>
        /// The bytes decrypted with the 8-byte key (the iv is used in the chaining modes only);
        /// null when the data cannot be decrypted with them.
        /// </summary>
        public static byte[] DecryptCommon(byte[] data, byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            if (data == null || key == null)
            {
                return null;
            }
            try
            {
                using (var des = DES.Create())
                {
                    des.Key = key;
                    des.IV = iv ?? new byte[8];
                    des.Mode = mode;
                    des.Padding = padding;
                    using (var decryptor = des.CreateDecryptor())
                    {
                        return decryptor.TransformFinalBlock(data, 0, data.Length);
                    }
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
