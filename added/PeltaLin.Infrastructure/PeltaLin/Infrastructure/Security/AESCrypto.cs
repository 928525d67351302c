using System;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// AES decryption of base64 text with a text key (and IV), as 061 MemberFaceServices reads the
    /// stored face-service credentials and 053 InventoryViewModel its stocktaking data: CBC with
    /// PKCS7 padding, key and IV as UTF-8 bytes (a two-argument call uses a zero IV).
    /// </summary>
    public static partial class AESCrypto
    {
        public static string AESDecryptBase64String(string cipherText, string key)
        {
            return AESDecryptBase64String(cipherText, key, null);
        }

        public static string AESDecryptBase64String(string cipherText, string key, string iv)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }
            byte[] cipher = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = string.IsNullOrEmpty(iv) ? new byte[16] : Encoding.UTF8.GetBytes(iv);
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
