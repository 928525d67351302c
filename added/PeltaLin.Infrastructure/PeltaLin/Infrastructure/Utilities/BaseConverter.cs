using System;
using System.Numerics;
using System.Text;

namespace PeltaLin.Infrastructure.Utilities
{
    public partial class BaseConverter
    {
        /// <summary>
        /// The digits of a number base: Bas10 is decimal; Z35, baseEn and RFID36Keys are base 36
        /// with digits 0-9 then A-Z (Z is 35).
        /// </summary>
        private static string GetDigits(keysEnum keys)
        {
            return keys == keysEnum.Bas10 ? "0123456789" : "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        }

        /// <summary>
        /// Reads value as a number written in the digits of keys; throws FormatException on a
        /// character that is not one of them.
        /// </summary>
        public static BigInteger ToBigInteger(string value, keysEnum keys)
        {
            string digits = GetDigits(keys);
            BigInteger result = BigInteger.Zero;
            foreach (char c in value)
            {
                int digit = digits.IndexOf(c);
                if (digit < 0)
                {
                    throw new FormatException($"'{c}' is not a digit of {keys}.");
                }
                result = result * digits.Length + digit;
            }
            return result;
        }

        /// <summary>
        /// Writes the whole part of a non-negative value in the digits of keys ("0" for zero).
        /// </summary>
        public static string ToString(decimal value, keysEnum keys)
        {
            return ToString(new BigInteger(decimal.Truncate(value)), keys);
        }

        public static string ToStringFromDouble(double value, keysEnum keys)
        {
            return ToString(new BigInteger(Math.Truncate(value)), keys);
        }

        private static string ToString(BigInteger value, keysEnum keys)
        {
            string digits = GetDigits(keys);
            if (value.Sign < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
            var builder = new StringBuilder();
            do
            {
                builder.Insert(0, digits[(int)(value % digits.Length)]);
                value /= digits.Length;
            }
            while (value > 0);
            return builder.ToString();
        }
    }
}
