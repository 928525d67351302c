/*
 * Type inspection for generic and Nullable<T> types, plus TypeConvert. TypeConvert converts an
 * IConvertible value to a target type, choosing a branch by the FullName of the target's
 * underlying type. Several failure cases return null instead of throwing, and DataTableExtensions
 * treats null as "could not convert". Numeric strings are checked against a pattern before
 * conversion, and that conversion uses the invariant culture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class TypeExtensions
    {
        public static bool IsNullableType(this Type theType)
        {
            Type genericArgument;
            return IsNullableType(theType, out genericArgument);
        }

        /// <summary>
        /// typeof(int?) returns true with int. typeof(List&lt;int&gt;) is generic but not Nullable,
        /// so it returns false and genericArgument stays null.
        /// </summary>
        public static bool IsNullableType(this Type theType, out Type genericArgument)
        {
            genericArgument = null;
            Type[] genericArguments;
            if (IsGenericType(theType, out genericArguments))
            {
                if (theType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                {
                    genericArgument = genericArguments.FirstOrDefault();
                    return true;
                }
            }
            return false;
        }

        public static bool IsGenericType(this Type theType, out Type[] genericArguments)
        {
            // Never null: a non-generic type gives an empty array.
            genericArguments = new Type[] { };
            if (theType.IsGenericType)
            {
                genericArguments = theType.GetGenericArguments();
                return true;
            }
            return false;
        }

        public static TOutput TypeConvertOrDefault<T, TOutput>(T source) where T : IConvertible
        {
            // useDefualt is true, so types outside the switch go through Convert.ChangeType. A
            // null result, such as "abc" to int failing the pattern, becomes default(TOutput),
            // here 0.
            var result = TypeConvert<T>(typeof(TOutput), source, true);
            if (result == null)
            {
                return default(TOutput);
            }
            else
            {
                return (TOutput)result;
            }
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="targetType"></param>
        /// <param name="source"></param>
        /// <param name="useDefualt"></param>
        /// <returns></returns>
        public static object TypeConvert<T>(this Type targetType, T source, bool useDefualt = true) where T : IConvertible
        {
            // A null source, or a source already of the exact target type, is returned unchanged.
            // An int source with target int? goes on, because GetType reports int.
            if (source == null || targetType == source.GetType())
                return source;

            // DBNull is IConvertible too, so it is caught here and mapped to null.
            if (source is DBNull)
            {
                return null;
            }

            // A Nullable target is unwrapped, so int? follows the Int32 branch.
            var tType = Nullable.GetUnderlyingType(targetType);
            if (tType == null)
            {
                tType = targetType;
            }
            string realType = tType.FullName;

            switch (realType)
            {
                case "System.DateTime":
                    DateTime dt;
                    // Parsing uses the current culture; text that does not parse gives null
                    // instead of an exception.
                    if (DateTime.TryParse(source.ToString(), out dt))
                    {
                        return dt;
                    }
                    else
                    {
                        return null;
                    }
                case "System.Boolean":
                    // Convert.ChangeType accepts the text "true" or "False", but the text "1"
                    // throws FormatException.
                    return Convert.ChangeType(source, tType);
                case "System.Byte":
                case "System.Decimal":
                case "System.Double":
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.SByte":
                case "System.Single":
                case "System.UInt16":
                case "System.UInt32":
                case "System.UInt64":
                    // Only strings are checked against a pattern. Other sources go straight to
                    // ChangeType, which can throw, for example OverflowException for 300 to Byte.
                    if (source is string)
                    {
                        // The default pattern allows an optional minus sign, digits and an
                        // optional fractional part. It allows no exponent, separators or
                        // whitespace, so " 5" gives null.
                        var pattern = @"^[-]?[0-9]+([\.][0-9]+)?$";

                        if (realType.StartsWith("System.UInt"))
                        {
                            // Unsigned targets accept digits only, so "-1" to UInt32 gives null.
                            pattern = @"^[0-9]+$";
                        }
                        else if (realType.StartsWith("System.Int"))
                        {
                            // Signed integer targets refuse fractions, so "3.0" to Int32 gives
                            // null.
                            pattern = @"^[-]?[0-9]+$";
                        }
                        var c = source.ToString();
                        if (Regex.IsMatch(c, pattern))
                        {
                            // The invariant culture makes "." the decimal separator whatever the
                            // thread culture is. Text that passes the pattern but overflows, such
                            // as "300" to Byte, still throws.
                            return Convert.ChangeType(source, tType, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return Convert.ChangeType(source, tType);
                    }
                case "System.Char":
                    return Convert.ChangeType(source, tType);
                case "System.String":
                    return Convert.ToString(source);
                default:
                    if (tType.IsEnum)
                    {
                        // Enum names are matched case-insensitively, and numeric text is accepted
                        // as the value.
                        return Enum.Parse(tType, source.ToString(), true);
                    }
                    else if (useDefualt)
                        return Convert.ChangeType(source, tType);
                    else
                        return null;
            }
        }
    }
}
