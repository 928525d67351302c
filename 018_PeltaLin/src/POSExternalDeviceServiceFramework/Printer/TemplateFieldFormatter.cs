/*
 * Turns one property value into template text. Decimal values, whether boxed from decimal or
 * decimal?, are rounded away from zero to a number of places taken from the format, with special
 * cases for "%" and "$". Other values use their own IFormattable formatting when a format is
 * given; otherwise DateTime gets a fixed pattern and everything else uses ToString().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 用于格式化模版里的值类型
    /// </summary>
    internal class TemplateFieldFormatter
    {
        private static readonly Type NullableType = typeof(int?).GetGenericTypeDefinition();

        private static bool IsNullable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == NullableType;
        }

        private static object ToRealValue(object nullableValue)
        {
            var pi = nullableValue.GetType().GetProperty("Value");
            if (pi != null)
            {
                return pi.GetValue(null, null);
            }
            return nullableValue;
        }

        /// <summary>
        /// 针对格式化中小数位场景。会截取format中"0"数量来保留小数
        /// </summary>
        /// <param name="value">数字值</param>
        /// <param name="format">整数，其中"0"的个数即保留的小数位数，如100保留两位小数</param>
        /// <returns></returns>
        private static String ConvertToString(decimal value, int format)
        {
            // Counts the '0' characters in the number's text, not its value: 100 gives 2 places,
            // 1000 gives 3, 101 gives 1 and 5 gives 0. decimal.Round keeps a shorter scale as it
            // is, so 12.5m with 2 places stays "12.5", while 12.00m stays "12.00".
            int decimalPlace = format.ToString().Count(o => o == '0');
            return decimal.Round(value, decimalPlace, MidpointRounding.AwayFromZero).ToString();
        }

        /// <summary>
        /// 针对金额
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static String ConvertToString(decimal value)
        {
            return ConvertToString(value, 100);
        }

        public static string FormatValue(object value, string formatInfo)
        {
            string str = null;
            decimal d = default(decimal);
            bool format = false;
            if (value is decimal?)
            {
                d = ((decimal?)value).GetValueOrDefault();
                format = true;
            }
            else
            {
                if (value is decimal)
                {
                    d = (decimal)value; format = true;
                }
            }

            if (format)
            {
                // "%" appends the sign to the two-place value without scaling it, so 0.125m gives
                // "0.13%". "$" drops trailing zeros, so 12.50m gives "12.5" and 12.00m gives "12".
                // No format, or any format that is not an integer such as "N2", falls back to two
                // places.
                if (formatInfo == "%") return ConvertToString(d) + "%";
                else if (formatInfo == "$") return d.ToString("0.##");
                else if (formatInfo != null && int.TryParse(formatInfo, out var decimalNumber))
                {
                    return ConvertToString(d, decimalNumber);
                }
                else return ConvertToString(d);
            }
            else
            {
                if (!string.IsNullOrEmpty(formatInfo))
                {
                    if (IsNullable(value.GetType()))
                    {
                        value = ToRealValue(value);
                    }

                    var formatval = value as IFormattable;
                    if (formatval != null)
                    {
                        // A null provider means the current culture is used; for example, 5 with
                        // "D3" gives "005".
                        str = formatval.ToString(formatInfo, null);
                    }
                }
            }

            // Reached when no format was applied or the value is not IFormattable. value must be
            // non-null here, which PrintProperty<T>.FormatValue ensures by returning DefaultText
            // first.
            if (str == null)
            {
                if (value is DateTime)
                {
                    str = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    str = value.ToString();
                }
            }
            return str;
        }
    }
}
