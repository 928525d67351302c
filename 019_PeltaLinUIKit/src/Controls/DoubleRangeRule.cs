/*
 * Supplies the string-to-number step of ValueRangeRule<T> for each built-in numeric type. Each
 * override hands the text straight to that type's own TryParse, using the current culture and that
 * type's default number styles.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class DoubleRangeRule : ValueRangeRule<double>
    {
        /// <summary>
        /// Double and float parse with the Float and AllowThousands styles, so both "1,000" and
        /// "1e3" give 1000 in a culture that uses a comma for thousands.
        /// </summary>
        protected override bool TryParse(string s, out double result)
        {
            return double.TryParse(s, out result);
        }
    }

    public class FloatRangeRule : ValueRangeRule<float>
    {
        protected override bool TryParse(string s, out float result)
        {
            return float.TryParse(s, out result);
        }
    }

    public class DecimalRangeRule : ValueRangeRule<decimal>
    {
        /// <summary>
        /// Decimal parses with the Number style, which allows thousands separators but no exponent,
        /// so "1,000" succeeds here while "1e3" fails.
        /// </summary>
        protected override bool TryParse(string s, out decimal result)
        {
            return decimal.TryParse(s, out result);
        }
    }

    public class SbyteRangeRule : ValueRangeRule<sbyte>
    {
        /// <summary>
        /// The integer overrides accept only digits, an optional sign and surrounding spaces. Text
        /// outside the type's range fails instead of wrapping, for example "-129" for sbyte, "300"
        /// for byte or "-1" for any unsigned type. "1,000" also fails for every integer type.
        /// </summary>
        protected override bool TryParse(string s, out sbyte result)
        {
            return sbyte.TryParse(s, out result);
        }
    }

    public class ByteRangeRule : ValueRangeRule<byte>
    {
        protected override bool TryParse(string s, out byte result)
        {
            return byte.TryParse(s, out result);
        }
    }

    public class ShortRangeRule : ValueRangeRule<short>
    {
        protected override bool TryParse(string s, out short result)
        {
            return short.TryParse(s, out result);
        }
    }

    public class UshortRangeRule : ValueRangeRule<ushort>
    {
        protected override bool TryParse(string s, out ushort result)
        {
            return ushort.TryParse(s, out result);
        }
    }

    public class IntRangeRule : ValueRangeRule<int>
    {
        protected override bool TryParse(string s, out int result)
        {
            return int.TryParse(s, out result);
        }
    }

    public class UintRangeRule : ValueRangeRule<uint>
    {
        protected override bool TryParse(string s, out uint result)
        {
            return uint.TryParse(s, out result);
        }
    }

    public class LongRangeRule : ValueRangeRule<long>
    {
        protected override bool TryParse(string s, out long result)
        {
            return long.TryParse(s, out result);
        }
    }

    public class UlongRangeRule : ValueRangeRule<ulong>
    {
        protected override bool TryParse(string s, out ulong result)
        {
            return ulong.TryParse(s, out result);
        }
    }
}
