/*
 * A Newtonsoft.Json converter that reads a bool or numeric token as an Int32 and passes null
 * through.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Core.Json
{
    /// <summary>
    /// bool 转 int。 true<-->1 false<-->0
    /// </summary>
    public class BoolToInt32JsonConverter : JsonConverter
    {
        /// <summary>
        /// Accepts any type, so which members use it depends on where the converter is attached.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = reader.Value;
            if (value == null)
            {
                return null;
            }
            else
            {
                // Convert.ToInt32 maps true to 1 and false to 0; numeric tokens come back as ints.
                return Convert.ToInt32(value);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
