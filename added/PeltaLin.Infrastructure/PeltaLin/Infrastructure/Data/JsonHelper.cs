using Newtonsoft.Json;

namespace PeltaLin.Infrastructure.Data
{
    /// <summary>
    /// JSON with the shared settings of PeltaLin.Core.Json.JsonHelper, also as extension methods
    /// (value.ToJson(), text.ToObject&lt;T&gt;()).
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// "" when the value cannot be serialized.
        /// </summary>
        public static string ToJson<T>(this T t, JsonSerializerSettings settings = null)
        {
            return Core.Json.JsonHelper.ToJson(t, settings);
        }

        public static JsonSerializerSettings GetDefualtJsonSerializerSettings()
        {
            return Core.Json.JsonHelper.GetDefualtJsonSerializerSettings();
        }

        /// <summary>
        /// default(T) for "" and "null"; members that fail to convert are skipped.
        /// </summary>
        public static T ToObject<T>(this string value, JsonSerializerSettings settings = null)
        {
            return Core.Json.JsonHelper.ToObject<T>(value, settings);
        }

        /// <summary>
        /// Like ToObject, but default(T) on any error.
        /// </summary>
        public static T ToObjectOrDefault<T>(this string value, JsonSerializerSettings settings = null)
        {
            return Core.Json.JsonHelper.ToObjectOrDefault<T>(value, settings);
        }
    }
}
