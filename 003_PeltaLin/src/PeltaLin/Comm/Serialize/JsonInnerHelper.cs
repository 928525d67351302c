/*
 * Conversion and type-check helpers for the serializer. ConvertNonObjectValue turns a scalar into
 * a requested primitive type. A value already assignable to the target passes through unchanged,
 * and an empty string becomes the target's zero. Other IConvertible values go through the matching
 * To* call, with int or long headed for DateTime decoded as packed digits by ConvertDateTime. A
 * value that is not IConvertible becomes its ToString text only when string is asked for.
 * CheckDefaultValue relies on the table of boxed defaults that the static constructor fills before
 * any member runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>一些内部的帮朱方法，纯属Helper，
    /// 一般的开发者不需要关注
    /// </summary>
    static class JsonInnerHelper
    {
        /// <summary>
        /// 判断是否是可空类型
        /// </summary>
        static readonly Type NullableType = typeof(Nullable<int>).GetGenericTypeDefinition();

        /// <summary>
        /// 发射的所有默认值
        /// </summary>
        static readonly Dictionary<Type, object> defaultTypeValues;

        /// <summary>
        /// Boxed defaults for the value types that CheckDefaultValue accepts with a null default.
        /// Enums and other structs are not listed.
        /// </summary>
        static JsonInnerHelper()
        {
            // Keys are exact types, so TryGetValue in CheckDefaultValue finds boxed 0 for int or
            // false for bool, but finds nothing for Nullable<int>.
            defaultTypeValues = new Dictionary<Type, object>();
            defaultTypeValues.Add(typeof(bool), default(bool));
            defaultTypeValues.Add(typeof(byte), default(byte));
            defaultTypeValues.Add(typeof(sbyte), default(sbyte));
            defaultTypeValues.Add(typeof(char), default(char));
            defaultTypeValues.Add(typeof(short), default(short));
            defaultTypeValues.Add(typeof(ushort), default(ushort));
            defaultTypeValues.Add(typeof(int), default(int));
            defaultTypeValues.Add(typeof(uint), default(uint));
            defaultTypeValues.Add(typeof(long), default(long));
            defaultTypeValues.Add(typeof(ulong), default(ulong));
            defaultTypeValues.Add(typeof(decimal), default(decimal));
            defaultTypeValues.Add(typeof(double), default(double));
            defaultTypeValues.Add(typeof(float), default(float));
            defaultTypeValues.Add(typeof(DateTime), default(DateTime));
        }

        /// <summary>判断父子类型关系
        /// </summary>
        /// <param name="childType"></param>
        /// <param name="parentType"></param>
        /// <returns></returns>
        public static bool Extends(Type childType, Type parentType)
        {
            // True for the same type, a base class or an implemented interface; for example,
            // Extends(typeof(List<object>), typeof(IList)) is true.
            return parentType.IsAssignableFrom(childType);
        }

        /// <summary>
        /// 将数字类型的所有类型转换为数字
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toType"></param>
        /// <returns></returns>
        public static object ConvertNonObjectValue(object value, Type toType)
        {
            // value must not be null, because GetType is called on it before anything else.
            Type srcType = value.GetType();
            // No conversion happens when the target equals the source type or is a base or
            // interface of it; for example, an int asked for as object comes back unchanged.
            if (toType != srcType && !Extends(srcType, toType))
            {
                // An empty string is mapped to the target's zero here instead of being passed to
                // the IConvertible calls, which cannot parse "" as a number.
                if (srcType == typeof(string) && ((string)value).Length == 0)
                {
                    TypeCode tc = Type.GetTypeCode(toType);
                    switch (tc)
                    {
                        case TypeCode.Boolean:
                            value = false;
                            break;

                        case TypeCode.Byte:
                            value = (byte)0;
                            break;

                        case TypeCode.Char:
                            value = (char)0;
                            break;

                        case TypeCode.DateTime:
                            // An empty string gives DateTime.MinValue.
                            value = DateTime.MinValue;
                            break;

                        case TypeCode.Decimal:
                            value = decimal.Zero;
                            break;

                        case TypeCode.Double:
                            value = (double)0;
                            break;

                        case TypeCode.Int16:
                            value = (Int16)0;
                            break;

                        case TypeCode.Int32:
                            value = (Int32)0;
                            break;

                        case TypeCode.Int64:
                            value = (Int64)0;
                            break;

                        case TypeCode.SByte:
                            value = (sbyte)0;
                            break;

                        case TypeCode.Single:
                            value = (float)0;
                            break;

                        case TypeCode.UInt16:
                            value = (UInt16)0;
                            break;

                        case TypeCode.UInt32:
                            value = (UInt32)0;
                            break;

                        case TypeCode.UInt64:
                            value = (UInt64)0;
                            break;
                        // Targets whose type code is not listed get the empty string back
                        // unchanged.
                        default:
                            break;
                    }
                }
                else
                {

                    // Values that are not IConvertible skip the switch and can only reach the
                    // string branch below.
                    IConvertible convert = value as IConvertible;
                    if (convert != null)
                    {
                        TypeCode tc = Type.GetTypeCode(toType);
                        switch (tc)
                        {
                            case TypeCode.Boolean:
                                // A one-character digit string is read as a number, so "1" gives
                                // true and "0" gives false. Longer text such as "True" goes to
                                // ToBoolean, which parses the words and throws FormatException on
                                // text like "12".
                                string sv = value as string;
                                if (sv != null && sv.Length == 1)
                                {
                                    int iv;
                                    if (int.TryParse(sv, out iv))
                                    {
                                        value = (iv != 0);
                                        break;
                                    }
                                }
                                // A null IFormatProvider makes string sources parse with the
                                // current culture.
                                value = convert.ToBoolean(null);
                                break;

                            case TypeCode.Byte:
                                value = convert.ToByte(null);
                                break;

                            case TypeCode.Char:
                                value = convert.ToChar(null);
                                break;
                            case TypeCode.DateTime:
                                // Integer sources are read as packed digits rather than ticks; see
                                // ConvertDateTime.
                                if (srcType == typeof(long) || srcType == typeof(int))
                                    value = ConvertDateTime(convert.ToInt64(null));
                                else
                                    value = convert.ToDateTime(null);
                                break;

                            case TypeCode.Decimal:
                                value = convert.ToDecimal(null);
                                break;

                            case TypeCode.Double:
                                value = convert.ToDouble(null);
                                break;

                            case TypeCode.Int16:
                                value = convert.ToInt16(null);
                                break;

                            case TypeCode.Int32:
                                value = convert.ToInt32(null);
                                break;

                            case TypeCode.Int64:
                                value = convert.ToInt64(null);
                                break;

                            case TypeCode.SByte:
                                value = convert.ToSByte(null);
                                break;

                            case TypeCode.Single:
                                value = convert.ToSingle(null);
                                break;

                            case TypeCode.UInt16:
                                value = convert.ToUInt16(null);
                                break;

                            case TypeCode.UInt32:
                                value = convert.ToUInt32(null);
                                break;

                            case TypeCode.UInt64:
                                value = convert.ToUInt64(null);
                                break;
                            // Target codes not listed here leave the value unconverted.
                            default:
                                break;
                        }
                    }
                    else if (toType == typeof(string))
                    {
                        // Only a string target turns a non-convertible object into text; any other
                        // target gets the original object back.
                        value = value.ToString();
                    }

                }
            }
            return value;
        }

        /// <summary>
        /// Decodes decimal digits into a DateTime. Values up to eight digits are read as yyyyMMdd,
        /// values up to fourteen as yyyyMMddHHmmss, and larger values throw. new DateTime throws
        /// ArgumentOutOfRangeException for impossible parts, such as a month of 13 or the year 0
        /// that any value below 10000 yields.
        /// </summary>
        static DateTime ConvertDateTime(long value)
        {
            if (value <= 99999999L)
            {
                // The int casts keep every digit because the value is at most 99999999. For
                // example, 1020304 gives year 102, month 3 and day 4.
                int year = (int)value / 10000;
                int month = ((int)value % 10000) / 100;
                int day = ((int)value) % 100;
                return new DateTime(year, month, day);
            }
            else if (value <= 99999999999999L)
            {
                // Two digits are peeled from the right for each field. For example, 1020304050607
                // gives second 7, minute 6, hour 5, day 4, month 3 and year 102.
                int second = (int)(value % 100);
                value = value / 100;
                int minute = (int)(value % 100);
                value = value / 100;
                int hour = (int)(value % 100);
                value = value / 100;
                int day = (int)(value % 100);
                value = value / 100;
                int month = (int)(value % 100);
                value = value / 100;
                int year = (int)(value % 10000);

                return new DateTime(year, month, day, hour, minute, second);
            }
            // More than fourteen digits matches neither layout and raises a plain Exception.
            throw new Exception();
        }

        /// <summary>
        /// 检测是否有类型，并判断是否有默认值
        /// </summary>
        /// <param name="defValue"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool CheckDefaultValue(ref object defValue, Type type)
        {
            bool hasValue;
            if (defValue == null)
            {
                // For a null default, reference types accept null as is. Listed value types get
                // their boxed default written back through the ref parameter. Any other value
                // type, such as an enum or Nullable<T>, returns false and leaves defValue null.
                hasValue = type.IsClass || defaultTypeValues.TryGetValue(type, out defValue);
            }
            else
            {
                // A non-null default must be assignable to the type itself; for example, a boxed
                // int offered for a long property returns false.
                hasValue = type.IsAssignableFrom(defValue.GetType());
            }
            return hasValue;
        }

        /// <summary>
        /// 客户化的字符串是否相同比较方法
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        public static bool EqualsString(string str1, string str2)
        {
            // Ordinal comparison that ignores case; two nulls count as equal, while null against
            // any string does not.
            return string.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
