/*
 * Decimal formatting for template fields. AppInstanceFormatter passes only decimal values to one
 * shared AppConvertFormatter. That formatter reads a format code, where a trailing "?" means a
 * null value prints as null. It then applies the first matching rule: percent, plain price,
 * quantity, English price with thousands separators, an integer digit count, "0.###", or otherwise
 * AppConvert.ToString.
 */
using System;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    class AppInstanceFormatter : ITemplateFieldFormatter
    {
        private static AppConvertFormatter decimalFormatter = new AppConvertFormatter();

        public string FormatFieldValue(string field, object fieldValue, string format)
        {
            // A null value fails both type tests and returns null here, whereas
            // AppConvertFormatter called directly would format a null as zero.
            if (fieldValue is decimal || fieldValue is decimal?)
            {
                return decimalFormatter.FormatFieldValue(field, fieldValue, format);
            }

            return null;
        }
    }

    class AppConvertFormatter : ITemplateFieldFormatter
    {
        public const string FM_Percent = "%";
        public const string FM_Price = "$";
        public const string FM_PriceAllowNull = "$?";
        public const string FM_Quantity = "@";

        public const string RESX_Price = "$en";
        public const string RESX_PriceeAllowNull = "@en?";

        public string FormatFieldValue(string field, object fieldValue, string format)
        {
            return InnerFormatDecimalValue(fieldValue, format);
        }

        /// <summary>
        /// Inserts commas every three digits leftward from the decimal point. For -1234567.5, the
        /// string "-1234567.5" has its dot at index 8 and start 1; commas go in at 5 and then at 2,
        /// giving "$-1,234,567.5", with the sign after "$".
        /// </summary>
        private static string FormatPriceEn(decimal value)
        {
            string v = value.ToString("0.##");
            int index = v.LastIndexOf(".");
            int start = v.StartsWith("-") ? 1 : 0;

            for (int i = index > 0 ? index : v.Length; i > start + 3; i -= 3)
            {
                v = v.Substring(0, i - 3) + "," + v.Substring(i - 3);
            }

            return "$" + v;
        }

        public static string FormatDecimalValue(decimal value, string format)
        {
            return InnerFormatDecimalValue(value, format);
        }
     
        public static string FormatDecimalValue(decimal? value, string format)
        {
            return InnerFormatDecimalValue(value, format);
        }

        private static string InnerFormatDecimalValue(object fieldValue, string format)
        {
            // "$?" becomes "$" with allowNull set, so a null gives null and 2.50 gives "2.5".
            bool allowNull = format != null && format.EndsWith("?");

            if (allowNull)
            {
                format = format.Substring(0, format.Length - 1);
            }

            decimal value;

            if (fieldValue == null || fieldValue is decimal?)
            {
                decimal? v = (decimal?)fieldValue;

                // Without a "?" suffix, a null value carries on as zero.
                if (allowNull && v == null)
                {
                    return null;
                }

                value = v.GetValueOrDefault();
            }
            else if (fieldValue is decimal)
            {
                value = (decimal)fieldValue;
            }
            else
            {
                // Any type other than a decimal yields null.
                return null;
            }

            if (format == FM_Percent)
            {
                return AppConvert.ToString(value) + "%";
            }

            if (format == FM_Price)
            {
                return value.ToString("0.##");
            }

            if (format == FM_Quantity)
            {
                return value.ToString("0.###");
            }

            if (string.Equals(format, RESX_Price, StringComparison.OrdinalIgnoreCase))
            {
                return FormatPriceEn(value);
            }

            int intValue;

            // A numeric format such as "3" is passed to AppConvert.ToString as an integer
            // argument.
            if (format != null && int.TryParse(format, out intValue))
            {
                return AppConvert.ToString(value, intValue);
            }

            if (format == "0.###")
            {
                return value.ToString(format);
            }
            // Formats that match no rule, including "0.##" from field attributes, end up here and
            // ignore the format string.
            return AppConvert.ToString(value);
        }
    }
}
