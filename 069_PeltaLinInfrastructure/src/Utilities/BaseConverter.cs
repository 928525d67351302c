/*
 * Converts a digit string to a decimal in base 36 or base 62: ToDecimal picks the alphabet from
 * keysEnum, then adds each character's alphabet index times the base raised to its distance from
 * the rightmost digit. Pow computes that power by repeated multiplication.
 */
using System;

namespace PeltaLin.Infrastructure.Utilities
{
    public partial class BaseConverter
    {
        public static decimal ToDecimal(string value, keysEnum keysEnum)
        {
            string baseKeyStr = keysEnum == keysEnum.RFID36Keys ? "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ" : "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

            decimal result = 0;

            for (int i = 0; i < value.Length; i++)
            {
                var c = value[i];

                var idx = value.Length - i - 1;

                // For "1Z" with RFID36Keys: 1*36 + 35*1 = 71.
                result += (decimal)baseKeyStr.IndexOf(c) * Pow(baseKeyStr.Length, idx);
            }

            return result;
        }


        private static decimal Pow(decimal baseNo, decimal x)
        {
            decimal pow = decimal.One;

            while (x > decimal.Zero)
            {
                pow *= baseNo;

                x--;
            }

            return pow;
        }
    }
}
