using System;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// The encrypting half of AESCrypto (the goods-received draft, 053 InventoryViewModel.SaveTempFile):
    /// the same scheme AESDecryptBase64String reads, CBC with PKCS7 padding, a UTF-8 key and a zero IV.
    /// </summary>
    public static partial class AESCrypto
    {
        public static string AESEncryptBase64String(string plainText, string key)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = new byte[16];
                using (var encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }
    }
}
