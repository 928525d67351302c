/*
 * Holds a customer's name, phone, table and optional member UID. Equality and hashing rest only on
 * the phone number, so consumers can be deduplicated by phone.
 */
using System;

namespace PeltaLin.BeverageDepositModule.Models
{
    public class Consumer : IEquatable<Consumer>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        public string Tel { get; set; }
        public string TableNo { get; set; }

        /// <summary>
        /// 会员UID (只读)
        /// </summary>
        public long? CustomerUid { get; set; }

        public bool Equals(Consumer other)
        {
            if (other == null)
            {
                return false;
            }
            // Names are ignored: two consumers with the same phone are equal, and so are two with
            // a null phone.
            if (this.Tel == other.Tel) return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Consumer);
        }

        public override int GetHashCode()
        {
            // A null phone hashes like an empty string, which keeps the hash consistent with
            // Equals.
            return (this.Tel ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// 获取手机号的后四位
        /// </summary>
        /// <returns></returns>
        public string Get4Tel()
        {
            var tel = Tel;
            // A phone shorter than four characters, or null or empty, is returned unchanged.
            // "13800001234" gives "1234".
            if (string.IsNullOrEmpty(tel) || tel.Length < 4)
            {
                return tel;
            }

            return tel.Substring(tel.Length - 4, 4);
        }

        public override string ToString()
        {
            return $"{Name} {Tel}";
        }
    }
}
