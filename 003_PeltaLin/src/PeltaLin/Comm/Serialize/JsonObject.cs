/*
 * A string-keyed dictionary that ignores case and serves as the generic JSON object. The
 * serializer reads its pairs through GetPropValues and fills it through SetPropValues. The typed
 * GetValue helpers read entries back, converting each through JsonSerializer.ConvertValue.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>json对象
    /// </summary>
    [JsonSerializable("Object")]
    class JsonObject : Dictionary<string, object>, IJsonObject
    {
        #region IJsonObjectProperty Members

        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so "Name" and "name" are one entry.
        /// </summary>
        public JsonObject()
            : base(StringComparer.OrdinalIgnoreCase)
        {

        }

        /// <summary>
        /// 取得所有属性的值，来序列化
        /// </summary>
        /// <param name="info"></param>
        void IJsonObject.GetPropValues(IJsonObjectInfo info)
        {
            foreach (KeyValuePair<string, object> item in this)
            {
                info.AddValue(item.Key, item.Value);
            }
        }

        /// <summary>
        /// 取得单个属性的类型，来反序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        Type IJsonObject.GetPropType(IJsonObjectInfo info, string name)
        {
            return null;
        }

        void IJsonObject.SetPropValues(IJsonObjectInfo info)
        {
            foreach (KeyValuePair<string, object> item in info)
            {
                // Add throws ArgumentException when the key already exists, including a key that
                // differs only in case, whether it came from a repeated name in the input or from
                // an existing entry.
                this.Add(item.Key, item.Value);
            }
        }
        #endregion

        /// <summary>
        /// 转化为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }


        #region typed methods
        public JsonObject SetValue(string key, object value)
        {
            // The indexer overwrites any existing entry; returning this allows chained calls.
            this[key] = value;
            return this;
        }

        /// <summary>
        /// 取得指定的值,如果值不存在，则返回null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            object value;
            // A key stored with a null value and a missing key both give null.
            return this.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// 取得指定的值,通过defaultValue设置转换后的类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public T GetValue<T>(string key, T defaultValue)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            object value;
            // defaultValue is returned only when the key is missing. A present key is converted
            // even if its value is null, and conversion errors propagate to the caller.
            return this.TryGetValue(key, out value) ? JsonSerializer.ConvertValue<T>(value) : defaultValue;
        }

        /// <summary>
        /// 取得指定的值,不存在时返回类型的默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T GetValue<T>(string key)
        {
            // For example, GetValue<int>("n") with no "n" entry gives 0.
            return GetValue(key, default(T));
        }
        #endregion
    }
}
