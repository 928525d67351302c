/*
 * Makes reversible scrambled strings from values and reads them back. MD5Encrypt pairs each
 * character of the value's string form with a character from the hex MD5 of a random number and
 * writes both the mask character and the character XORed with it. It then XORs the whole result
 * with the hex MD5 of the fixed key and Base64-encodes it. MD5Decrypt runs the same steps
 * backwards, so both sides rely on MD5EncryptKey and Md5EncryptString. CustomEncrypt is separate:
 * it wraps data between random padding with no key at all. Every text-to-byte step uses
 * Encoding.Default in both directions.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace PosTouch
{
    /// <summary>
    /// 加密解密类
    /// </summary>
     class CryptographyHelper
    {
        /// <summary>
        /// 固定密钥
        /// </summary>
        private const string SECRETKEY = "YOUR_SECRET_KEY";
        /// <summary>
        /// 加密方法
        /// MD5加密 + 异或加密
        /// 对方加密方法 MD5 +异或  的加密结果再做 异或加密
        /// </summary>
        /// <param name="value">加密的字符串</param>
        /// <returns>加密字符串</returns>
        public static string MD5Encrypt(object value)
        {
            // Public entry point; always uses the class's fixed key, so only MD5Decrypt of this
            // class can undo the key layer.
            return MD5Encrypt(value, SECRETKEY);
        }
        /// <summary>
        /// 解密方法
        /// MD5解密- 异或解密
        /// </summary>
        /// <param name="value">解密的字符串</param>
        /// <returns>解密字符串</returns>
        public static string MD5Decrypt(string value)
        {
            return MD5Decrypt(value, SECRETKEY);
        }
        /// <summary>
        ///   加密 MD5+异或
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string MD5Encrypt(object value, string key)
        {
            string str = Convert.ToString(value);
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // The mask is the 32-character lowercase hex MD5 of a random number from 0 to 31999.
            // Each mask character is written into the output next to the character it masks, so
            // decryption never needs to know the random number.
            string md5str = Md5EncryptString(Convert.ToString(new Random((int)DateTime.Now.Ticks).Next(0, 32000)));
            int i = 0;
            StringBuilder builder = new StringBuilder();
            for (int j = 0; j < str.Length; j++)
            {
                // Wraps the mask index after 32 characters; a 40-character input uses mask
                // characters 0 to 31 and then 0 to 7.
                i = i == md5str.Length ? 0 : i;
                // Each input character becomes two output characters, so the length doubles. For
                // example, 'a' (0x61) with mask '3' (0x33) gives "3" followed by 0x52 ('R').
                builder.Append(Convert.ToString(md5str[i].ToString() + Convert.ToChar(str[j] ^ md5str[i++]))); 
            }
            return Convert.ToBase64String(Encoding.Default.GetBytes(MD5EncryptKey(builder.ToString(),key))); ;
        }


     


        /// <summary>
        /// 解密 异或+MD5
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string MD5Decrypt(string value, string key)
        {
            // Null or empty input yields an empty string before any Base64 decoding.
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            // XORing with the same key digest again removes the key layer, because x ^ k ^ k == x.
            // This leaves the mask/masked character pairs.
            value = MD5EncryptKey (Encoding.Default.GetString(Convert.FromBase64String(value)),key);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                // value[i] is the mask character, and ++i moves to its masked partner; the loop's
                // own i++ then skips to the next pair. XORing the two gives back the original
                // character.
                builder.Append(Convert.ToString(Convert.ToChar(value[i] ^ value[++i]))); 
            }
            return builder.ToString();
        }


        /// <summary>
        /// 同步
        /// 异或加密
        /// 密钥固定用
        /// </summary>
        /// <param name="input">input字符数组</param>
        /// <param name="key">key 密钥</param>
        /// <returns></returns>
        private static string MD5EncryptKey(string input, string key)
        {
            // The key digest is cycled over the input exactly as in MD5Encrypt, so calling this
            // twice with the same key returns the input unchanged.
            string  md5str = Md5EncryptString(key);
            int i = 0;
            StringBuilder builder = new StringBuilder();
            for (int j = 0; j < input.Length; j++)
            {
                i = i == md5str.Length ? 0 : i;
                builder.Append( Convert.ToString(Convert.ToChar(input[j] ^ md5str[i++])));
            }
            return builder.ToString();
        }
      
        /// <summary>
        /// MD5方法
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string Md5EncryptString(string input)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                // An MD5 hash is always 16 bytes, so after padding the returned digest is always
                // 32 hex characters.
                byte[] bytes = Encoding.Default.GetBytes(input);
                foreach (byte item in md5.ComputeHash(bytes))
                {
                    string str = item.ToString("x", CultureInfo.CurrentCulture);
                    // The "x" format drops the leading zero, so 0x0A becomes "a"; padding turns it
                    // into "0a" and keeps two characters per byte.
                    if (str.Length == 1)
                    {
                        str = str.PadLeft(2, '0');
                    }
                    sb.Append(str);
                }
            }
            return sb.ToString();
        }

        public static string CustomEncrypt(string Data)
        {
            //【md5混淆串10】+【base_64(【md5混淆串10】+【加密token】)】
            string randomStr = GenerateRandom(10);
            string randomStr2 = GenerateRandom(10);


            // The result is 10 random characters followed by Base64 of another 10 random
            // characters plus Data. A reader strips the first 10 characters, decodes the rest and
            // drops 10 more.
            return $"{randomStr}{Convert.ToBase64String(Encoding.Default.GetBytes($"{randomStr2}{Data}"))}";
        }

        /// <summary>
        /// The 36-symbol alphabet: digits followed by uppercase letters.
        /// </summary>
        private static char[] constant ={
       '0', '1', '2', '3', '4', '5', '6', '7', '8', '9','A','B','C','D','E','F','G','H','I','J','K','L','M','N','O','P','Q','R','S','T','U','V','W','X','Y','Z'};

        private static string GenerateRandom(int Length)
        {
            StringBuilder newRandom = new StringBuilder(62);
            Random rd = new Random();
            for (int i = 0; i < Length; i++)
            {
                // Next(36) returns 0 to 35, which always indexes inside the constant table.
                newRandom.Append(constant[rd.Next(36)]);
            }
            return newRandom.ToString();
        }
    }
}
