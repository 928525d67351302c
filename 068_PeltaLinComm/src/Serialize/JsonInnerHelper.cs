/*
 * Converts loosely typed values read from JSON into a requested .NET target type and supplies
 * per-type default values. ConvertNonObjectValue is the entry point: null or empty-string input
 * falls back to GetDefaultValue, values already assignable to the target pass through, and other
 * IConvertible values are converted according to the target's TypeCode. Integer input for a
 * DateTime target is handed to ConvertDateTime. CheckDefaultValue separately checks a
 * caller-supplied default against a type and fills it from the defaultTypeValues table, which the
 * static constructor builds once.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    internal static class JsonInnerHelper
    {
        /// <summary>
        /// Maps exact primitive types and DateTime to boxed zero-like defaults. Lookups are by
        /// exact Type, so only these listed types are found, and the table is filled once and only
        /// read afterwards.
        /// </summary>
        private static readonly Dictionary<Type, object> defaultTypeValues;

        static JsonInnerHelper()
        {
            defaultTypeValues = new Dictionary<Type, object>();
            defaultTypeValues.Add(typeof(bool), false);
            defaultTypeValues.Add(typeof(byte), (byte)0);
            defaultTypeValues.Add(typeof(sbyte), (sbyte)0);
            defaultTypeValues.Add(typeof(char), '\0');
            defaultTypeValues.Add(typeof(short), (short)0);
            defaultTypeValues.Add(typeof(ushort), (ushort)0);
            defaultTypeValues.Add(typeof(int), 0);
            defaultTypeValues.Add(typeof(uint), (uint)0);
            defaultTypeValues.Add(typeof(long), 0L);
            defaultTypeValues.Add(typeof(ulong), (ulong)0);
            defaultTypeValues.Add(typeof(decimal), Decimal.Zero);
            defaultTypeValues.Add(typeof(double), 0d);
            defaultTypeValues.Add(typeof(float), 0f);
            defaultTypeValues.Add(typeof(DateTime), DateTime.MinValue);
        }

        /// <summary>
        /// True when a value of childType can be stored in a parentType slot, including when both
        /// are the same type. The argument order is the reverse of IsAssignableFrom.
        /// </summary>
        public static Boolean Extends(Type childType, Type parentType)
        {
            return parentType.IsAssignableFrom(childType);
        }

        /// <summary>
        /// Picks the default by TypeCode rather than by exact Type. Any code not listed, such as
        /// String or Object, yields null.
        /// </summary>
        private static object GetDefaultValue(Type type)
        {
            TypeCode tt = Type.GetTypeCode(type);
            object obj = null;
            switch (tt)
            {
                case TypeCode.Boolean:
                    obj = false;
                    break;
                case TypeCode.Byte:
                    obj = (Byte)0;
                    break;
                case TypeCode.Char:
                    obj = '\0';
                    break;
                // Like the defaultTypeValues table, this returns DateTime.MinValue.
                case TypeCode.DateTime:
                    obj = DateTime.MinValue;
                    break;
                case TypeCode.Decimal:
                    obj = 0M;
                    break;
                case TypeCode.Double:
                    obj = 0d;
                    break;
                case TypeCode.Int16:
                    obj = (Int16)0;
                    break;
                case TypeCode.Int32:
                    obj = (Int32)0;
                    break;
                case TypeCode.Int64:
                    obj = (Int64)0;
                    break;
                case TypeCode.SByte:
                    obj = (SByte)0;
                    break;
                case TypeCode.Single:
                    obj = (Single)0f;
                    break;
                case TypeCode.UInt16:
                    obj = (UInt16)0;
                    break;
                case TypeCode.UInt32:
                    obj = (UInt32)0;
                    break;
                case TypeCode.UInt64:
                    obj = (UInt64)0;
                    break;
            }
            return obj;
        }

        public static object ConvertNonObjectValue(object value, Type toType)
        {
            if (value == null)
            {
                // A null source becomes the target's zero value, or null for reference targets
                // such as string.
                return GetDefaultValue(toType);
            }
            Type orientType = value.GetType();
            // Values that already have the target type, or a type assignable to it, are returned
            // unchanged.
            if ((toType != orientType) && !Extends(orientType, toType))
            {
                // An empty string carries no value, so it maps to the target's default instead of
                // being parsed.
                if (orientType == typeof(string) && ((string)value).Length == 0)
                {
                    return GetDefaultValue(toType);
                }
                IConvertible convertible = value as IConvertible;
                if (convertible != null)
                {
                    // Conversions pass a null format provider, so string sources are parsed with
                    // the current culture. Out-of-range numbers raise OverflowException, for
                    // example 300 converted to Byte. Target codes not in this switch leave value
                    // as it came in.
                    TypeCode tt = Type.GetTypeCode(toType);
                    switch (tt)
                    {
                        case TypeCode.Boolean:
                            //根据经验来看，"False","false","FALSE"改成0或1更靠谱
                            string s = value as string;
                            int result;
                            // Only a one-character numeric string takes this path: "0" gives
                            // false, while "1" or "7" gives true. Strings like "10" or "-1" are
                            // two characters long and go to ToBoolean instead.
                            if (s != null && s.Length == 1 && Int32.TryParse(s, out result))
                            {
                                value = (result != 0);
                            }
                            else
                            {
                                value = convertible.ToBoolean(null);
                            }
                            break;
                        case TypeCode.Byte:
                            value = convertible.ToByte(null);
                            break;
                        case TypeCode.Char:
                            value = convertible.ToChar(null);
                            break;
                        case TypeCode.DateTime:
                            // Only int or long sources are read as packed digit dates. Strings and
                            // other types go through IConvertible.ToDateTime.
                            if (orientType == typeof(long) || orientType == typeof(int))
                            {
                                long l = convertible.ToInt64(null);
                                value = ConvertDateTime(l);
                            }
                            else
                            {
                                value = convertible.ToDateTime(null);
                            }
                            break;
                        case TypeCode.Decimal:
                            value = convertible.ToDecimal(null);
                            break;
                        case TypeCode.Double:
                            value = convertible.ToDouble(null);
                            break;
                        case TypeCode.Int16:
                            value = convertible.ToInt16(null);
                            break;
                        case TypeCode.Int32:
                            value = convertible.ToInt32(null);
                            break;
                        case TypeCode.Int64:
                            value = convertible.ToInt64(null);
                            break;
                        case TypeCode.SByte:
                            value = convertible.ToSByte(null);
                            break;
                        case TypeCode.Single:
                            value = convertible.ToSingle(null);
                            break;
                        case TypeCode.UInt16:
                            value = convertible.ToUInt16(null);
                            break;
                        case TypeCode.UInt32:
                            value = convertible.ToUInt32(null);
                            break;
                        case TypeCode.UInt64:
                            value = convertible.ToUInt64(null);
                            break;
                    }
                }
                else if (toType == typeof(string))
                {
                    // Reached only for sources that do not implement IConvertible when the target
                    // is string.
                    value = value.ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// Splits a decimal number into date fields by digit position. Up to eight digits is read
        /// as yyyyMMdd, and up to fourteen as yyyyMMddHHmmss.
        /// </summary>
        private static DateTime ConvertDateTime(long value)
        {
            if (value <= 99999999)
            {
                // Year is everything above the last four digits, month the two digits before the
                // last two, and day the last two. Fields the DateTime constructor rejects, such as
                // month 13 or year 0, throw.
                int year = (int)value / 10000;
                int month = (int)value % 10000 / 100;
                int day = (int)value % 100;
                return new DateTime(year, month, day);
            }
            else if (value <= 99999999999999)
            {
                // Peels two digits at a time from the right in the order seconds, minutes, hours,
                // day, month. What remains is the year, taken modulo 10000.
                int sec = (int)(value % 100);
                value /= 100;
                int min = (int)(value % 100);
                value /= 100;
                int hour = (int)(value % 100);
                value /= 100;
                int day = (int)(value % 100);
                value /= 100;
                int mon = (int)(value % 100);
                value /= 100;
                return new DateTime((int)(value % 10000), mon, day, hour, min, sec);
            }
            // Numbers longer than fourteen digits have no matching layout.
            throw new Exception();
        }

        /// <summary>
        /// Returns whether defValue is usable as a default for type. A null default is accepted for
        /// classes and left null. For a type in defaultTypeValues it is replaced with the table's
        /// boxed zero. Other structs, such as nullable or enum types, return false.
        /// </summary>
        public static bool CheckDefaultValue(ref object defValue,Type type)
        {
            if (defValue == null)
            {
                return (type.IsClass || defaultTypeValues.TryGetValue(type, out defValue));
            }
            // A non-null default must be an instance of type, or of a type derived from or
            // implementing it. defValue is not changed on this path.
            return type.IsAssignableFrom(defValue.GetType());
        }
        public static bool EqualsString(string str1,string str2)
        {
            // Ordinal comparison ignoring case. Two null strings compare equal, and null never
            // equals a non-null string.
            return String.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
