/*
 * Wraps gzip, AES and RSA for packet bodies and turns version strings into comparable numbers.
 * Each transform returns null on null input and also catches every exception and returns null. A
 * caller therefore sees one failure value for a bad key, corrupt data or a wrong format and cannot
 * tell these apart. No state is kept between calls.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace FenlaTra.Util
{
    /// <summary>
    /// Compression and encryption of packet bodies. Each method returns null when it fails.
    /// </summary>
    public static class EncryptUtil
    {
        public static byte[] GZipCompress(byte[] data)
        {
            if (data == null) return null;
            try
            {
                using (var output = new MemoryStream())
                {
                    using (var gzip = new GZipStream(output, CompressionMode.Compress))
                    {
                        gzip.Write(data, 0, data.Length);
                    }
                    // ToArray runs after the GZipStream is disposed because disposal writes the
                    // last compressed block. The MemoryStream is closed by then, but ToArray still
                    // works on it.
                    return output.ToArray();
                }
            }
            catch
            {
                return null;
            }
        }

        public static byte[] GZipUncompress(byte[] data)
        {
            if (data == null) return null;
            try
            {
                // Data that is not valid gzip throws during CopyTo and so comes back as null.
                using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    input.CopyTo(output);
                    return output.ToArray();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// AES-CBC with the session key as key and IV.
        /// </summary>
        public static byte[] AesEncrypt(byte[] data, byte[] key)
        {
            return AesTransform(data, key, true);
        }

        public static byte[] AesDecrypt(byte[] data, byte[] key)
        {
            return AesTransform(data, key, false);
        }

        private static byte[] AesTransform(byte[] data, byte[] key, bool encrypt)
        {
            if (data == null || key == null) return null;
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = key;
                    // The IV must be 16 bytes, the AES block size, so only a 16-byte key gets past
                    // this line. Any other length throws here and the method returns null.
                    aes.IV = key;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (var transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                    {
                        // When decrypting, a wrong key or damaged data usually fails the PKCS7
                        // padding check, which also ends as null.
                        return transform.TransformFinalBlock(data, 0, data.Length);
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// RSA (PKCS#1 v1.5) in blocks, so data longer than one key block can be sent; the key is
        /// the XML form of the public key.
        /// </summary>
        public static byte[] RSAEncrypt(byte[] data, string publicKeyXml)
        {
            return RsaBlocks(data, publicKeyXml, true);
        }

        public static byte[] RSADecrypt(byte[] data, string privateKeyXml)
        {
            return RsaBlocks(data, privateKeyXml, false);
        }

        private static byte[] RsaBlocks(byte[] data, string keyXml, bool encrypt)
        {
            if (data == null || string.IsNullOrEmpty(keyXml)) return null;
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    // Decryption needs the private parts in the XML; with a public-only key
                    // Decrypt throws and the result is null.
                    rsa.FromXmlString(keyXml);
                    int keyBytes = rsa.KeySize / 8;
                    // PKCS#1 v1.5 padding takes 11 bytes, so each plaintext chunk holds at most
                    // keyBytes − 11 bytes while each ciphertext chunk is exactly keyBytes. With a
                    // 1024-bit key, a 300-byte body splits into 117, 117 and 66 bytes and encrypts
                    // to 384 bytes, which decrypting reads back in 128-byte blocks.
                    int block = encrypt ? keyBytes - 11 : keyBytes;
                    using (var output = new MemoryStream())
                    {
                        // Empty data skips the loop and returns an empty array, not null.
                        for (int offset = 0; offset < data.Length; offset += block)
                        {
                            byte[] chunk = new byte[Math.Min(block, data.Length - offset)];
                            Buffer.BlockCopy(data, offset, chunk, 0, chunk.Length);
                            byte[] done = encrypt ? rsa.Encrypt(chunk, false) : rsa.Decrypt(chunk, false);
                            output.Write(done, 0, done.Length);
                        }
                        return output.ToArray();
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A version "a.b.c.d" as one number, 16 bits a part from the highest ("3.2.1" is
        /// 3&lt;&lt;48 | 2&lt;&lt;32 | 1&lt;&lt;16); parts that are missing or not numbers count 0.
        /// </summary>
        public static ulong ConvertVersion(string version)
        {
            ulong value = 0;
            // Null becomes an empty string, whose single empty part fails to parse, so null gives
            // 0.
            string[] parts = (version ?? "").Split('.');
            for (int i = 0; i < 4; i++)
            {
                ushort part = 0;
                if (i < parts.Length)
                {
                    // A part that fails to parse, including one above 65535, stays 0. Parts after
                    // the fourth are never read.
                    ushort.TryParse(parts[i].Trim(), out part);
                }
                // Each pass shifts the earlier parts up 16 bits, so the first part ends in the top
                // bits and plain numeric comparison orders versions: 3.2.1 is greater than 3.1.9.
                value = (value << 16) | part;
            }
            return value;
        }
    }
}
