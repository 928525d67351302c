/*
 * Reads EnumDescriptionAttribute and EnumOpenWayAttribute entries from enum fields. Each attribute
 * carries a Key and a Description, and an entry is selected when its Key equals the requested key.
 * Descriptions are passed through Localize before they are returned. The dictionary builders loop
 * over Enum.GetNames, look up each value's descriptions, and key the result through
 * DescriptionsKey. The parse helpers wrap Enum.Parse; the Try variant logs failures and returns a
 * fallback value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Infrastructure.Extensions
{
    /// <summary>
    /// 枚举扩展方法
    /// </summary>
    [Serializable]
    public static class EnumExtensions
    {
        /// <summary>
        /// Keys are compared exactly. Unlike GetDescription, an empty-string key is not turned into
        /// null, so "" matches only attributes whose Key is "". Because the result is a list, a
        /// value with two names appears twice.
        /// </summary>
        public static IEnumerable<KeyValuePair<TEnum, IEnumerable<EnumDescriptionAttribute>>> GetDescriptionsExtend<TEnum>(string key = null) where TEnum : struct
        {
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException("TEum 类型必须是枚举！".Localize());
            }
            var result = new List<KeyValuePair<TEnum, IEnumerable<EnumDescriptionAttribute>>>();
            var names = Enum.GetNames(type);
            foreach (var name in names)
            {
                var v = (TEnum)Enum.Parse(type, name);
                var attr = (v as Enum).GetDescriptionAttributes();
                if (attr != null)
                {
                    // Values with no matching attribute are left out by the Any check below.
                    attr = attr.Where(o => o.Key == key).ToList();
                }
                if (attr != null && attr.Any())
                   result.Add(new KeyValuePair<TEnum, IEnumerable<EnumDescriptionAttribute>>(v, attr));
            }
            return result;
        }

        /// <summary>
        /// 返回指定属性类型的枚举与显示文本的字典
        /// 注意：如果多key情况下只返回第一条记录显示文本
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="key">为空时，取只有一个value值的enum，否则取匹配key的值</param>
        /// <param name="defaultValue">取到的值为Null时赋值</param>
        /// <returns></returns>
        public static IDictionary<TEnum, string> GetDescriptions<TEnum>(string key = null, string defaultValue = null) where TEnum : struct
        {
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException("TEum 类型必须是枚举！".Localize());
            }
            // DescriptionsKey compares values by their name text; result[v] overwrites rather than
            // throwing on a repeated value.
            var result = new Dictionary<TEnum, string>(new DescriptionsKey<TEnum>());
            var names = Enum.GetNames(type);
            foreach (var name in names)
            {
                var v = (TEnum)Enum.Parse(type, name);
                // When several attributes share the key, only the first matching description is
                // kept.
                var desc = (v as Enum).GetDescription(key, defaultValue);
                // Values whose description is null or empty are left out. A non-empty defaultValue
                // makes every value appear.
                // A value with two names (IndustryVersion.ChinaeseFood and ChineseFood) is listed once.
                if (!string.IsNullOrEmpty(desc))
                    result[v] = desc;
            }
            return result;
        }


        /// <summary>
        /// 返回指定属性类型的枚举与显示文本的字典
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="key">为空时，取只有一个value值的enum，否则取匹配key的值</param>
        /// <param name="defaultValue">取到的值为Null时赋值</param>
        /// <returns></returns>
        public static IDictionary<TEnum, List<string>> GetMoreDescriptions<TEnum>(string key = null, string defaultValue = null) where TEnum : struct
        {
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException("TEum 类型必须是枚举！".Localize());
            }
            var result = new Dictionary<TEnum, List<string>>(new DescriptionsKey<TEnum>());
            var names = Enum.GetNames(type);
            foreach (var name in names)
            {
                var v = (TEnum)Enum.Parse(type, name);
                // Collects every matching description, not only the first one, and values with
                // none are left out.
                var listDesc = (v as Enum).GetListDescription(key, defaultValue);
                List<string> listResult = new List<string>(); //返回结果
                if (listDesc != null)
                {
                    for (int i = 0; i < listDesc.Count; i++)
                    {
                        listResult.Add(listDesc[i]);
                    }
                }
                if (listResult.Count > 0)
                    result.Add(v, listResult);
            }
            return result;
        }

        /// <summary>
        /// 获取具体key值的描述
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue">取到的值为Null时赋值</param>
        /// <returns></returns>
        public static List<string> GetListDescription(this Enum enumValue, string key = null, string defaultValue = null)
        {
            var result = defaultValue;
            // Always returns a list. It is empty when the field has no attributes, when none match
            // the key, or when there is no such field.
            List<string> resultList = new List<string> { };
            var type = enumValue.GetType();
            // A value with no named field, such as (SomeEnum)99 whose ToString is "99", makes
            // GetField return null, and the result is empty.
            var field = type.GetField(enumValue.ToString());
            var attr = field?.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
            if (attr == null || attr.Length <= 0) return resultList;
            else
            {   //对枚举说明的每个ID进行取值

                foreach (EnumDescriptionAttribute e in attr)
                {
                    var dKey = key;
                    // An empty key is turned into null, so both "" and null select only attributes
                    // whose Key is null.
                    if (string.IsNullOrEmpty(key))
                    {
                        dKey = null;
                    }
                    if (e.Key == dKey)
                    {
                        resultList.Add(e.Description.Localize());
                    }
                }
                return resultList;
            }

        }

        /// <summary>
        /// 获取指定枚举属性的描述特性信息，如果没有返回null
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static IEnumerable<EnumDescriptionAttribute> GetDescriptionAttributes(this Enum enumValue)
        {
            // Never returns null; a value with no attributes gives an empty list.
            var result = new List<EnumDescriptionAttribute>();
            var key = enumValue.ToString();
            var type = enumValue.GetType();
            var field = type.GetField(key);
            var attr = field?.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
            if (attr == null || attr.Length <= 0) return result;
            foreach (EnumDescriptionAttribute o in attr)
            {
                result.Add(o);
            }
            return result;
        }

        /// <summary>
        /// 获取指定属性类型的枚举与显示文本的字典
        /// 注意：如果多key情况下只返回第一条记录显示文本
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="key">为空时，取只有一个value值的enum，否则取匹配key的值</param>
        /// <param name="defaultValue">取到的值为Null时赋值</param>
        /// <returns></returns>
        public static IDictionary<TEnum, string> GetDescriptions<TEnum>(this TEnum enumValue, string key = null, string defaultValue = null) where TEnum : struct
        {
            // The receiver is used only for type inference. The dictionary covers every value of
            // TEnum, not just enumValue.
            return GetDescriptions<TEnum>(key, defaultValue);
        }

        public static string GetDescription(this Enum enumValue, string key = null, string defaultValue = null)
        {
            // defaultValue is returned when the field has no attributes or none match. Otherwise
            // the first match, in GetCustomAttributes order, is localized and returned.
            var result = defaultValue;
            var type = enumValue.GetType();
            var field = type.GetField(enumValue.ToString());
            var attr = field?.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
            if (attr == null || attr.Length <= 0)
                return result;
            else
            {
                foreach (EnumDescriptionAttribute e in attr)
                {
                    var dKey = key;
                    if (string.IsNullOrEmpty(key))
                    {
                        dKey = null;
                    }
                    if (e.Key == dKey)
                    {
                        return e.Description.Localize();
                    }
                }
                return result;

            }
        }

        /// <summary>
        /// Follows the same key-matching rules as GetDescription, but reads EnumOpenWayAttribute.
        /// </summary>
        public static string GetOpenWayDescription(this Enum enumValue, string key = null, string defaultValue = null)
        {
            var result = defaultValue;
            var type = enumValue.GetType();
            var field = type.GetField(enumValue.ToString());

            var attr = field?.GetCustomAttributes(typeof(EnumOpenWayAttribute), false);
            if (attr == null || attr.Length <= 0)
                return result;
            else
            {
                foreach (EnumOpenWayAttribute e in attr)
                {
                    var dKey = key;
                    if (string.IsNullOrEmpty(key))
                    {
                        dKey = null;
                    }
                    if (e.Key == dKey)
                    {
                        return e.Description.Localize();
                    }
                }
                return result;
            }
        }

        public static TEnum Prase<TEnum>(this int enumValue) where TEnum : struct
        {
            // The int is parsed from its text, and Enum.Parse accepts undefined numbers: 99 gives
            // (TEnum)99 without an error.
            return Prase<TEnum>(enumValue.ToString());
        }

        public static TEnum Prase<TEnum>(this string enumValue) where TEnum : struct
        {
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException("TEum 类型必须是枚举！".Localize());
            }
            // Case-sensitive; unknown or empty text throws.
            return (TEnum)Enum.Parse(type, enumValue);
        }

        /// <summary>
        /// 判断是否可以字符创解析为对应枚举类型-字符大小写不敏感
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="enumText"></param>
        /// <param name="enumObj"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool TryEnumPrase<TEnum>(this string enumText, out TEnum enumObj, TEnum? defaultValue = null) where TEnum : struct
        {
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException("TEum 类型必须是枚举！".Localize());
            }
            if (string.IsNullOrEmpty(enumText))
            {
                // With no defaultValue, the fallback is new TEnum(), the zero value of the enum.
                enumObj = defaultValue ?? new TEnum();
                return false;
            }
            try
            {
                // Parsing ignores case here, so "red" matches a member named Red.
                enumObj = (TEnum)Enum.Parse(type, enumText, true);
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged and then turned into the fallback value, so the caller gets
                // false instead of an exception.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                enumObj = defaultValue ?? new TEnum();
                return false;
            }
        }

        /// <summary>
        /// Compares enum values by their name text and hashes them by value, so a value reached
        /// through two names is treated as one key.
        /// </summary>
        public class DescriptionsKey<TKey> : EqualityComparer<TKey>
        {
            public override bool Equals(TKey x, TKey y)
            {
                return x.ToString().Equals(y.ToString());
            }

            public override int GetHashCode(TKey obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
