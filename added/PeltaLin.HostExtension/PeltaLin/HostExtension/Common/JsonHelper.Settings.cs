using Newtonsoft.Json;

namespace PeltaLin.HostExtension.Common
{
    public static partial class JsonHelper
    {
        /// <summary>
        /// The object of the JSON read with the given settings (the shared settings when null).
        /// </summary>
        public static T ToObject<T>(string value, JsonSerializerSettings settings)
        {
            return PeltaLin.Core.Json.JsonHelper.ToObject<T>(value, settings);
        }
    }
}
