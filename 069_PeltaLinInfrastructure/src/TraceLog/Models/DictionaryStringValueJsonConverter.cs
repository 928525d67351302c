/*
 * Read-only Newtonsoft converter that turns a JSON object into a Dictionary<string, string>,
 * flattening every property value to a string. String values are kept as they are, null and
 * undefined become null, and numbers, booleans, arrays and nested objects become compact JSON
 * text. A JSON null gives null, a non-object token gives an empty dictionary, and an existing
 * dictionary instance is cleared and reused.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PeltaLin.Infrastructure.TraceLog.Models
{
    internal sealed class DictionaryStringValueJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(System.Collections.Generic.Dictionary<string, string>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null)
                return existingValue;

            if (reader.TokenType == JsonToken.Null)
                return null;

            // Date parsing is switched off while loading so that date-like strings keep their
            // original text instead of becoming DateTime values that would be reformatted. The
            // finally block restores the reader's setting even if loading throws.
            DateParseHandling previousDateParseHandling = reader.DateParseHandling;
            reader.DateParseHandling = DateParseHandling.None;
            JToken token;
            try
            {
                token = JToken.Load(reader);
            }
            finally
            {
                reader.DateParseHandling = previousDateParseHandling;
            }
            if (token == null || token.Type == JTokenType.Null)
                return null;

            var dict = existingValue as System.Collections.Generic.Dictionary<string, string>
                       ?? new System.Collections.Generic.Dictionary<string, string>();
            dict.Clear();

            JObject obj = token as JObject;
            if (obj == null)
                return dict;

            foreach (JProperty p in obj.Properties())
            {
                dict[p.Name] = ConvertTokenToString(p.Value);
            }

            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("DictionaryStringValueJsonConverter 仅支持读取。");
        }

        private static string ConvertTokenToString(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return null;

            if (token.Type == JTokenType.String)
                return token.Value<string>();

            // Example: for {"a":1,"b":[1,2],"c":true} the values become "1", "[1,2]" and "true".
            return token.ToString(Formatting.None);
        }
    }
}
