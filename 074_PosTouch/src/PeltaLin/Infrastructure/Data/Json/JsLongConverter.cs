/*
 * Serializes long and long? values as JSON strings and parses them back with Convert.ChangeType,
 * returning null for an unparsable nullable value and 0 for a non-nullable one.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace PeltaLin.Infrastructure.Data.Json
{
    public class JsLongConverter : JsonConverter
    {
        public JsLongConverter() : base() { }

        public override bool CanConvert(Type objectType)
        {
            // Unwrapping first lets long? match on the full name of long.
            Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;

            return new[] { typeof(long).FullName, typeof(long?).FullName }.Contains(t.FullName);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Stays true for long?, so a failed parse such as "" or a null token returns null.
            bool isNullable = true;

            try
            {
                string value = reader?.Value?.ToString();

                Type t = Nullable.GetUnderlyingType(objectType);

                if (t == null)
                {
                    if (string.IsNullOrEmpty(value))
                        return 0L;

                    t = objectType;
                    isNullable = false;
                }
                // Both "12" and the number token 12 pass through ToString and come back as 12L.
                return Convert.ChangeType(value, t);
            }
            catch
            {
                if (isNullable)
                    return null;

                return 0L;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // jsVal.js.Long (javascript numerical limits)
            // 2^53 − 1 = 9007199254740991
            // long.MaxValue 9223372036854775807

            writer.WriteValue(value.ToString());
        }
    }
}
