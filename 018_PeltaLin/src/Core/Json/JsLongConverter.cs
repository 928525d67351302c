/*
 * Converts 64-bit integers to and from JSON. Values are written as strings and read back
 * leniently, with zero or null in place of a failure.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace PeltaLin.Core.Json
{
    public class JsLongConverter : JsonConverter
    {
        /// <summary>
        /// 是否可以转换
        /// </summary>
        /// <param name="objectType">对象类型</param>
        /// <returns>true/false</returns>
        public override bool CanConvert(Type objectType)
        {
            // Unwraps Nullable, so long? and ulong? match as well as long and ulong.
            var underlyingType = Nullable.GetUnderlyingType(objectType);
            if (underlyingType == null)
                underlyingType = objectType;
            return new[] { "System.UInt64", "System.Int64" }.Contains(underlyingType.FullName);
        }

        /// <summary>
        /// 重写转换
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="objectType">objectType</param>
        /// <param name="existingValue">existingValue</param>
        /// <param name="serializer">serializer</param>
        /// <returns>转换值</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            bool nullable = true;
            try
            {
                // Reads the token's text, so both JSON numbers and quoted strings parse: "123"
                // gives 123L.
                string value = reader?.Value?.ToString();
                var type = Nullable.GetUnderlyingType(objectType);
                if (type == null)
                {
                    // A missing or empty value for a non-nullable target becomes zero of the
                    // matching type.
                    if (string.IsNullOrEmpty(value))
                        return objectType == typeof(ulong) ? (object)0UL : 0L;
                    type = objectType;
                    nullable = false;
                }
                // For a nullable target a null token makes ChangeType throw, which lands in catch
                // and yields null.
                return Convert.ChangeType(value, type);
            }
            catch
            {
                // Unparsable text such as "abc" gives null for nullable targets and 0 otherwise.
                if (nullable)
                    return null;
                return objectType == typeof(ulong) ? (object)0UL : 0L;
            }
        }

        /// <summary>
        /// 重写转换
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="value">value</param>
        /// <param name="serializer">serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Written as a JSON string, so readers that parse numbers as doubles still get values
            // above 2^53 exactly.
            writer.WriteValue(value.ToString());
        }
    }
}
