/*
 * Keys for format strings that are localized through the Localize extension using this assembly's
 * name. Each Format method looks up its key on every call and then applies the resulting pattern,
 * either through AppConvertFormatter or through DateTime.ToString.
 */
using System;
using System.Reflection;
using PosTouch.P;
using PeltaLin;

namespace PosTouch.P
{
    class PrintResx
    {
		public const string DateTime = "PrintFormat_DateTime";
		
		public const string Date = "PrintFormat_Date";

        public const string Currency = "PrintFormat_Currency";
        public const string CurrencyAllowNull = "PrintFormat_CurrencyAllowNull";

        private static string GetFormatInfo(string formatResx)
        {
			string assemblyName = typeof(PrintResx).Assembly.GetName().Name;
			
			return formatResx.Localize(assemblyName);
        }

        public static string FormatCurrency(decimal value)
        {
			string format = GetFormatInfo(Currency);
			
			return AppConvertFormatter.FormatDecimalValue(value, format);
        }

        /// <summary>
        /// The key selects the localized pattern. AppConvertFormatter returns null for a null value
        /// only when that pattern ends with "?", and otherwise formats the null as zero.
        /// </summary>
        public static string FormatCurrency(decimal? value, bool allowNull)
        {
			string format = GetFormatInfo(allowNull ? CurrencyAllowNull : Currency);
			
			return AppConvertFormatter.FormatDecimalValue(value, format);
        }

        /// <summary>
        /// The parameter is written as System.DateTime because the DateTime constant above hides
        /// the type name inside this class.
        /// </summary>
        public static string FormatDateTime(System.DateTime time)
        {
            string format = GetFormatInfo(DateTime);

            return time.ToString(format);
        }

        public static string FormatDate(System.DateTime time)
        {
            string format = GetFormatInfo(Date);

            return time.ToString(format);
        }
    }
}
