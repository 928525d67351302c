/*
 * Keeps the Newtonsoft.Json names JsonConvert.SerializeObject, DeserializeObject and JsonProperty
 * available, while every call goes to PeltaLin.Comm.Serialize.JsonSerializer and every renamed
 * property is handled as a JsonFieldAttribute.
 */
using Newtonsoft.Json;
using System;

namespace Newtonsoft.Json
{
    public static class JsonConvert
    {
        public static string SerializeObject(Object value)
        {
            return PeltaLin.Comm.Serialize.JsonSerializer.Serialize(value);
        }

        public static T DeserializeObject<T>(string content)
        {
            return PeltaLin.Comm.Serialize.JsonSerializer.Deserialize<T>(content);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class JsonPropertyAttribute : PeltaLin.Comm.Serialize.JsonFieldAttribute
    {
        public JsonPropertyAttribute(string name)
            : base(name)
        {
        }
    }
}
