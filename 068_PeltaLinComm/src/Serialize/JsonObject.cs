/*
 * Provides loosely typed JSON containers. JsonObject is a string-keyed dictionary whose keys
 * ignore case, and JsonArray is a list of objects. Each exposes its contents to the serializer
 * through explicit IJsonObject or IJsonArray members. Neither declares types for its entries, so
 * GetPropType and GetElementType return null. Typed reads on JsonObject go through
 * JsonSerializer.ConvertValue<T>.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    [JsonSerializable("Object")]
    public class JsonObject : Dictionary<string, object>, IJsonObject
    {
        public JsonObject()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        void IJsonObject.GetPropValues(IJsonObjectInfo info)
        {
            foreach (KeyValuePair<string, object> kv in this)
                info.AddValue(kv.Key, kv.Value);
        }

        Type IJsonObject.GetPropType(IJsonObjectInfo info, string name)
        {
            return null;
        }

        void IJsonObject.SetPropValues(IJsonObjectInfo info)
        {
            // Add throws on a key that is already present, including one that differs only in
            // case. So filling an object that already holds that name fails.
            foreach (KeyValuePair<string, object> kv in info)
                Add(kv.Key, kv.Value);
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public JsonObject SetValue(string key, object value)
        {
            // Indexer assignment overwrites an existing key instead of throwing. Returning this
            // allows SetValue calls to be chained.
            this[key] = value;

            return this;
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            object value;
            if (this.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <typeparam name="T">属性值的类型</typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public T GetValue<T>(string key, T defaultValue)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            object value;
            // A missing key yields defaultValue, while a key that holds null is still passed
            // through ConvertValue. Each call builds a new serialize info inside
            // JsonSerializer.ConvertValue<T>.
            if (this.TryGetValue(key, out value))
            {
                return JsonSerializer.ConvertValue<T>(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <typeparam name="T">属性值的类型</typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T GetValue<T>(string key)
        {
            return this.GetValue<T>(key, default(T));
        }
    }

    public class JsonArray : List<object>, IJsonArray
    {
        Type IJsonArray.GetElementType(IJsonArrayInfo info, int index)
        {
            return null;
        }

        void IJsonArray.GetElementValues(IJsonArrayInfo info)
        {
            info.Values = this.ToArray();
        }

        void IJsonArray.SetElementValues(IJsonArrayInfo info)
        {
            // Appends to the existing contents. info.Values must not be null, because
            // List.AddRange rejects null.
            this.AddRange(info.Values);
        }
    }
}
